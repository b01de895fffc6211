using System;
using System.Text;

namespace LORVITRA.Text
{
	/// <summary>
	/// Class used for performing simple encryption of small amounts of text.
	/// </summary>
	public class SimpleEncryption
	{
		// Only static functions, so prevent instantiation
		private SimpleEncryption()  {}

		/// <summary>
		/// Encrypts storage values using method1
		/// </summary>
		/// <param name="value">String to encrypt.</param>
		/// <returns>Encrypted string.</returns>
		public static string Encrypt(string value)
		{
			// Method1 is the only supported method, so every result starts with the method prefix.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			return Method1.Encrypt(value);
		}

		/// <summary>
		/// Decrypts storage values using method1
		/// </summary>
		/// <param name="value">String to decrypt.</param>
		/// <returns>Decrypted string.</returns>
		/// <exception cref="StringNotEncryptedException" />
		public static string Decrypt(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			else if (!Method1.IsEncrypted(value))
			{
				// A missing prefix, or a bare prefix with nothing after it, is rejected here.
				// StringNotEncryptedException derives from ArgumentException, so callers catching
				// ArgumentException also catch it.
				throw new StringNotEncryptedException("value");
			}

			return Method1.Decrypt(value);
		}

		/// <summary>
		/// Decrypts an encrypted string, or returns the string unchanged should it not be encrypted.
		/// If the string is null, null is returned.
		/// </summary>
		/// <param name="value">String to decrypt.</param>
		/// <returns>Decrypted string.</returns>
		public static string AutoDecrypt(string value)
		{
			return AutoDecrypt(value, false);
		}

		/// <summary>
		/// Decrypts an encrypted string, or returns the string unchanged should it not be encrypted.
		/// If the string is null, null is returned.
		/// </summary>
		/// <param name="value">String to decrypt.</param>
		/// <param name="recursiveDecrypt">Set to true to if the string is encrypted a second time after the
		/// first decryption, to decrypt the value recursively. Defaults to false.</param>
		/// <returns>Decrypted string.</returns>
		public static string AutoDecrypt(string value, bool recursiveDecrypt)
		{
			if (value == null)
			{
				// Null passes through instead of throwing, unlike Decrypt.
				return value;
			}
			else if (IsEncrypted(value))
			{
				// Check if recursive decryption should apply
				if (recursiveDecrypt)
				{
					// Decrypt value recursively out of precaution
					while (IsEncrypted(value))
					{
						// The loop ends once the result no longer starts with the prefix. A
						// decrypted text that begins with the prefix but is not valid base64 after
						// it makes Convert.FromBase64String throw FormatException here.
						value = Decrypt(value);
					}

					return value;
				}
				else
				{
					// Decrypt and return the value 
					return Decrypt(value);
				}
			}

			// Strings without the prefix, including the empty string, come back unchanged.
			return value;
		}

		/// <summary>
		/// Checks if the value is encrypted using any of the supported methods.
		/// </summary>
		/// <param name="value">String to test.</param>
		/// <returns>True if the string is encrypted, otherwise false.</returns>
		public static bool IsEncrypted(string value)
		{
			if (value == null)
			{
				// Returning false for null lets AutoDecrypt pass null straight through.
				return false;
			}
			else if (Method1.IsEncrypted(value))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Contains methods for encrypting and decrypting values using the Method1 algorithm.
		/// Method1 uses the XOR bitwise operator with a fixed value for changing the bits in each byte, and
		/// the byte position in the string. The resulting bytes are then converted to a base64 string and
		/// prefixed with the method identifier.
		/// </summary>
		private class Method1
		{
			/// <summary>Prefix added to a method1 encrypted string.</summary>
			private const string Prefix = "~N1~";
			/// <summary>Value to use with XOR bitwise operator for encrypting and decrypting.</summary>
			private const byte XORValue = 115;

			/// <summary>
			/// Encrypts value using method1.
			/// </summary>
			/// <param name="value">String to encrypt.</param>
			/// <returns>Encrypted string.</returns>
			public static string Encrypt(string value)
			{
				// XOR is its own inverse, so Decrypt runs the same loop. Only the low 8 bits of
				// the index are mixed in, so byte 300 uses 44 (300 & 0xFF). An empty string
				// encrypts to the bare prefix, which IsEncrypted rejects, so it cannot be passed
				// to Decrypt.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				// Convert string to byte array
				byte[] bytes = Encoding.UTF8.GetBytes(value);

				// Encrypt the bytes
				for (int i = 0; i < bytes.Length; i++)
				{
					// XOR with fixed value and byte index
					bytes[i] = (byte)(bytes[i] ^ XORValue ^ (i & 0x000000FF));
				}

				// Convert and return string with prefix
				return Prefix + Convert.ToBase64String(bytes);
			}

			/// <summary>
			/// Decrypts a string encrypted using method1.
			/// </summary>
			/// <param name="value">String to decrypt.</param>
			/// <returns>Decrypted string.</returns>
			/// <exception cref="StringNotEncryptedException" />
			public static string Decrypt(string value)
			{
				// Check if value is null or not encrypted
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				else if (!IsEncrypted(value))
				{
					// Checked before Substring so that a shorter string cannot reach it.
					throw new StringNotEncryptedException("value");
				}

				// Convert string and remove the prefix
				byte[] bytes = Convert.FromBase64String(value.Substring(Prefix.Length));

				// Decrypt the bytes
				for (int i = 0; i < bytes.Length; i++)
				{
					// XOR with fixed value and byte index
					bytes[i] = (byte)(bytes[i] ^ XORValue ^ (i & 0x000000FF));
				}

				//  Convert and return string
				return Encoding.UTF8.GetString(bytes);
			}

			/// <summary>
			/// Checks if a value is encrypted using method1.
			/// </summary>
			/// <returns>True if the value is encrypted using method1, otherwise false.</returns>
			public static bool IsEncrypted(string value)
			{
				// Test if value can contain prefix
				if (value == null || value.Length < Prefix.Length)
				{
					// Anything shorter than the prefix cannot carry it.
					return false;
				}

				// Test prefix
				if (value.StartsWith(Prefix) && value.Length > Prefix.Length)
				{
					// The length test rejects a string that is only the prefix, so Substring
					// always leaves at least one character to decode.
					return true;
				}

				// Value is not encrypted
				return false;
			}
		}
	}
}
