using System;
using System.Runtime.Serialization;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	/// Summary description for ZlibVersionException.
	/// </summary>
	[Serializable]
	public class ZlibVersionException : ZlibException, ISerializable
	{
		#region Constructors / Destructor
		/// <summary>
		/// Constructor for deserializing the class from an info stream.
		/// </summary>
		protected ZlibVersionException(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibVersionException class with the specified detail
		/// message and inner exception.
		/// </summary>
		public ZlibVersionException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibVersionException class with the specified detail message
		/// </summary>
		public ZlibVersionException(string message) : base(message)
		{
		}

		/// <summary>
		/// Creates an instance of the ZlibVersionException class.
		/// </summary>
		public ZlibVersionException() : base()
		{
		}
		#endregion
	}
}
