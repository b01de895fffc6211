/*
 * Converts between text and HP Roman-8 bytes one to one: each char becomes exactly one byte and
 * back, so every count method returns its input unchanged. Below 0xA0 the byte and char values are
 * equal; from 0xA0 up, the char is found by its position in Upper.
 */
using System;

namespace LORVITRA.Text
{
	/// <summary>
	/// HP Roman-8 (code page 1051): ASCII and the C1 controls below 0xA0, and the table below for
	/// 0xA0 to 0xFF. Characters it lacks are written as '?', the unassigned byte 0xFF is read as
	/// U+FFFD.
	/// </summary>
	public class HPRoman8Encoding : System.Text.Encoding
	{
		/// <summary>
		/// Holds 96 chars, one for each byte from 0xA0 to 0xFF in order, so byte b reads Upper[b -
		/// 0xA0], and byte 0xA5 reads Upper[5].
		/// </summary>
		private const string Upper =
			"\u00a0\u00c0\u00c2\u00c8\u00ca\u00cb\u00ce\u00cf" +
			"\u00b4\u02cb\u02c6\u00a8\u02dc\u00d9\u00db\u20a4" +
			"\u00af\u00dd\u00fd\u00b0\u00c7\u00e7\u00d1\u00f1" +
			"\u00a1\u00bf\u00a4\u00a3\u00a5\u00a7\u0192\u00a2" +
			"\u00e2\u00ea\u00f4\u00fb\u00e1\u00e9\u00f3\u00fa" +
			"\u00e0\u00e8\u00f2\u00f9\u00e4\u00eb\u00f6\u00fc" +
			"\u00c5\u00ee\u00d8\u00c6\u00e5\u00ed\u00f8\u00e6" +
			"\u00c4\u00ec\u00d6\u00dc\u00c9\u00ef\u00df\u00d4" +
			"\u00c1\u00c3\u00e3\u00d0\u00f0\u00cd\u00cc\u00d3" +
			"\u00d2\u00d5\u00f5\u0160\u0161\u00da\u0178\u00ff" +
			"\u00de\u00fe\u00b7\u00b5\u00b6\u00be\u2014\u00bc" +
			"\u00bd\u00aa\u00ba\u00ab\u25a0\u00bb\u00b1\ufffd";

		public HPRoman8Encoding() : base(1051)
		{
		}

		public override int GetByteCount(char[] chars, int index, int count)
		{
			return count;
		}

		public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
		{
			for (int i = 0; i < charCount; i++)
			{
				char c = chars[charIndex + i];
				// Looked up for every char, but used only when c is 0xA0 or above.
				int upper = Upper.IndexOf(c);

				if (c < 0xA0)
				{
					bytes[byteIndex + i] = (byte)c;
				}
				else if (upper >= 0 && c != '\ufffd')
				{
					bytes[byteIndex + i] = (byte)(0xA0 + upper);
				}
				else
				{
					bytes[byteIndex + i] = (byte)'?';
				}
			}

			return charCount;
		}

		public override int GetCharCount(byte[] bytes, int index, int count)
		{
			return count;
		}

		public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
		{
			for (int i = 0; i < byteCount; i++)
			{
				byte b = bytes[byteIndex + i];

				chars[charIndex + i] = b < 0xA0 ? (char)b : Upper[b - 0xA0];
			}

			return byteCount;
		}

		public override int GetMaxByteCount(int charCount)
		{
			return charCount;
		}

		public override int GetMaxCharCount(int byteCount)
		{
			return byteCount;
		}
	}
}
