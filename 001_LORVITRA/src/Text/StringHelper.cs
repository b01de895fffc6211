using System;
using System.Collections.Specialized;

namespace LORVITRA.Text
{
	/// <summary>
	/// Class containing helpful methods to work with strings and string manipulation.
	/// </summary>
	public sealed class StringHelper
	{
		// Only static methods, so prevent instantiation
		private StringHelper()
		{ }

		/// <summary>
		/// Splits on \n, \r, or a single mixed pair "\r\n" or "\n\r". Two equal breaks such as
		/// "\n\n" give an empty line between them. A trailing break gives a final empty entry, so
		/// "a\r\nb\n" yields "a", "b", "".
		/// </summary>
		public static StringCollection SplitLines(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			StringCollection col =  new StringCollection();
			if (text.Length == 0)
			{
				// Empty input gives no lines, not one empty line.
				return col;
			}

			int lineStart = 0;
			int pos = 0;
			int len = text.Length;
			while (pos < len)
			{
				if (text[pos] == '\n' || text[pos] == '\r')
				{
					col.Add(text.Substring(lineStart, pos - lineStart));
					pos++;

					// Check for double line break
					if (pos < len && (text[pos] == '\n' || text[pos] == '\r') && (text[pos] != text[pos-1]))
					{
						pos++;
					}

					lineStart = pos;
				}
				else
				{
					pos++;
				}
			}
			col.Add(text.Substring(lineStart, pos - lineStart));

			return col;
		}
	}
}
