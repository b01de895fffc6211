using System;
using System.Runtime.Serialization;

namespace LORVITRA.Text
{
	/// <summary>
	/// <see cref="ArgumentException" /> thrown when SimpleEncryption.Decrypt fails because the string is not encrypted.
	/// </summary>
	[Serializable] // FxCop: public non sealed serializable types must implement 2 additional constructors
	public class StringNotEncryptedException : ArgumentException, ISerializable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StringNotEncryptedException"/> class.
		/// </summary>
		public StringNotEncryptedException()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="StringNotEncryptedException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public StringNotEncryptedException(string message)
			: base(message)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="StringNotEncryptedException"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected StringNotEncryptedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="StringNotEncryptedException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public StringNotEncryptedException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="StringNotEncryptedException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="paramName">Name of the param.</param>
		public StringNotEncryptedException(string message, string paramName)
			: base(message, paramName)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="StringNotEncryptedException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="paramName">Name of the param.</param>
		/// <param name="innerException">The inner exception.</param>
		public StringNotEncryptedException(string message, string paramName, Exception innerException)
			: base(message, paramName, innerException)
		{ }
	}
}
