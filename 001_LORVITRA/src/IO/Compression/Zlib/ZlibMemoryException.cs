using System;
using System.Runtime.Serialization;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	/// Summary description for ZlibMemoryException.
	/// </summary>
	[Serializable]
	public class ZlibMemoryException : ZlibException, ISerializable
	{
		#region Constructors / Destructor
		/// <summary>
		/// Constructor for deserializing the class from an info stream.
		/// </summary>
		protected ZlibMemoryException(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibMemoryException class with the specified detail
		/// message and inner exception.
		/// </summary>
		public ZlibMemoryException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibMemoryException class with the specified detail message
		/// </summary>
		public ZlibMemoryException(string message) : base(message)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibMemoryException class.
		/// </summary>
		public ZlibMemoryException() : base()
		{
		}
		#endregion
	}
}
