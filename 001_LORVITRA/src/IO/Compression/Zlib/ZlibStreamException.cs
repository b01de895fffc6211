using System;
using System.Runtime.Serialization;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	/// Summary description for ZlibStreamException.
	/// </summary>
	[Serializable]
	public class ZlibStreamException : ZlibException, ISerializable
	{
		#region Constructors / Destructor
		/// <summary>
		/// Constructor for deserializing the class from an info stream.
		/// </summary>
		protected ZlibStreamException(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibStreamException class with the specified detail
		/// message and inner exception.
		/// </summary>
		public ZlibStreamException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibStreamException class with the specified detail message
		/// </summary>
		public ZlibStreamException(string message) : base(message)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibStreamException class.
		/// </summary>
		public ZlibStreamException() : base()
		{
		}
		#endregion
	}
}
