using System;

namespace LORVITRA.IO.Compression.Zlib
{
	/// <summary>
	///		The exception thrown when a zlib function invocation fails
	/// </summary>
    [Serializable()]
    public class ZlibException : SystemException
    {
		#region ISerializable methods for SerializableException
		/// <summary>
		///		Initializes an instance with serialized information
		/// </summary>
		/// <param name="info">
		///		<see cref="SerializationInfo"/> instance containing serialized exception
		/// </param>
		/// <param name="context">
		///		The source of the serialized stream
		/// </param>
		/// <remarks>
		///		Normally you shouldn't use this method explicitly - it is
		///		normally called by the runtime by deserialization logic
		/// </remarks>
        protected ZlibException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
		#endregion

		/// <summary>
		///		Initializes an instance from the message specified
		/// </summary>
		/// <param name="message">
		///		A <see cref="String"/> with information about the underlying cause
		/// </param>
		/// <param name="innerException">
		///		The original <see cref="Exception"/> that wrapped by this instance
		/// </param>
        public ZlibException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		///		Initializes an instance from the message specified
		/// </summary>
		/// <param name="message">
		///		A <see cref="String"/> with information about the underlying cause
		/// </param>
		public ZlibException(string message) : base(message)
		{
		}

		/// <summary>
		///		Initializes an instance
		/// </summary>
		public ZlibException() : base()
		{
		}
    }

	/// <summary>
	///		The exception thrown when a zlib function invocation fails because of insufficient buffer size
	/// </summary>
    [Serializable()]
    public class ZlibBufferException : ZlibException
    {
		#region ISerializable methods for SerializableException
		/// <summary>
		///		Initializes an instance with serialized information
		/// </summary>
		/// <param name="info">
		///		<see cref="SerializationInfo"/> instance containing serialized exception
		/// </param>
		/// <param name="context">
		///		The source of the serialized stream
		/// </param>
		/// <remarks>
		///		Normally you shouldn't use this method explicitly - it is
		///		normally called by the runtime by deserialization logic
		/// </remarks>
        protected ZlibBufferException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
		#endregion

		/// <summary>
		///		Initializes an instance from the message specified
		/// </summary>
		/// <param name="message">
		///		A <see cref="String"/> with information about the underlying cause
		/// </param>
		/// <param name="innerException">
		///		The original <see cref="Exception"/> that wrapped by this instance
		/// </param>
        public ZlibBufferException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		///		Initializes an instance from the message specified
		/// </summary>
		/// <param name="message">
		///		A <see cref="String"/> with information about the underlying cause
		/// </param>
		public ZlibBufferException(string message) : base(message)
		{
		}

		/// <summary>
		///		Initializes an instance
		/// </summary>
		public ZlibBufferException() : base()
		{
		}
    }
}
