/*
 * An ArgumentException subtype reporting a node that already exists, with the usual exception
 * constructors, including the protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace LORVITRA.Collections
{
	[Serializable]
	public class BinaryNodeExistsException: ArgumentException, ISerializable
	{
		public BinaryNodeExistsException()
		{
		}
		public BinaryNodeExistsException(String message): base(message)
		{
		}
		/// <summary>
		/// Required by the serialization pattern; ArgumentException restores the message and
		/// parameter name.
		/// </summary>
		protected BinaryNodeExistsException(SerializationInfo info, StreamingContext context): base(info, context)
		{
		}
		public BinaryNodeExistsException(string message, Exception innerException): base(message, innerException)
		{
		}
		public BinaryNodeExistsException(string message, string paramName): base(message, paramName)
		{
		}
		public BinaryNodeExistsException(string message, string paramName, Exception innerException): base(message, paramName, innerException)
		{
		}
	}
}
