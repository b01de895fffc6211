using System;
using System.Runtime.Serialization;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	/// Summary description for ZlibDataException.
	/// </summary>
	[Serializable]
	public class ZlibDataException : ZlibException, ISerializable
	{
		#region Constructors / Destructor
		/// <summary>
		/// Constructor for deserializing the class from an info stream.
		/// </summary>
		protected ZlibDataException(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibDataException class with the specified detail
		/// message and inner exception.
		/// </summary>
		public ZlibDataException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibDataException class with the specified detail message
		/// </summary>
		public ZlibDataException(string message) : base(message)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibDataException class.
		/// </summary>
		public ZlibDataException() : base()
		{
		}
		#endregion
	}
}
