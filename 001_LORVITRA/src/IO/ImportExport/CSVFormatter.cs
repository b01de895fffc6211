using System;
using System.Text;

namespace LORVITRA.IO.ImportExport
{
	/// <summary>
	/// Summary description for CSVFormatter.
	/// </summary>
	public sealed class CSVFormatter
	{
		/// <summary>
		/// Static-only helper; the private constructor blocks instances.
		/// </summary>
		private CSVFormatter() 
		{}

		/// <summary>
		/// Formats the values into a CSV entry.
		/// If alwaysQuote is true, then all values will be quoted.  Otherwise, strings are quoted 
		/// and integer numbers are not.
		/// </summary>
		public static string Format(bool alwaysQuote, params object[] values)
		{
			return Format(alwaysQuote, '"', values);
		}

		/// <summary>
		/// Formats the values into a CSV entry using the quotes parameter as a mask to determine which values are quoted and what type of quotes to use.
		/// If the quote parameter is defined as space, the value will not be quoted.
		/// </summary>
		public static string Format(string quotes, params object[] values)
		{
			// A null quotes or values counts as length zero, so both null passes the length check.
			int quotesLength = 0;
			int valuesLength = 0;

			if (quotes != null)
				quotesLength = quotes.Length;
			if (values != null)
				valuesLength = values.Length;

			if (quotesLength != valuesLength)
				throw new ArgumentOutOfRangeException("quotes/values", "The quotes and values parameters must have the same length");

			StringBuilder result = new StringBuilder();

			// Each value gets its own quote character, or none when the mask holds a space; a null
			// value becomes an empty field.
			for (int index = 0; index < values.Length; index++)
			{
				object value = values[index];

				string stringValue = "";

				if (value != null)
					stringValue = value.ToString();

				// Embedded quote characters inside a value are doubled.
				if (quotes[index] != ' ')
				{
					result.Append(quotes[index]);
					stringValue = stringValue.Replace(quotes[index].ToString(), new string(quotes[index], 2));
				}
				result.Append(stringValue);
				if (quotes[index] != ' ')
					result.Append(quotes[index]);

				// The comma goes only between fields, so no trailing separator is emitted; e.g.
				// ("\" ", "a", 5) gives "a",5.
				if (index < values.Length - 1)
					result.Append(",");
			}

			return result.ToString();
		}

		/// <summary>
		/// Formats the values into a CSV entry.
		/// If alwaysQuote is true, then all values will be quotes with the given quote character.  Otherwise, strings will be quoted with the quoteCharacter, numbers are not quoted, and the rest are quote with the quote character.
		/// </summary>
		public static string Format(bool alwaysQuote, char quoteCharacter, params object[] values)
		{
			// Builds a one-character-per-value mask for the string overload.
			StringBuilder quotes = new StringBuilder();

			if (alwaysQuote)
			{
				if (values != null)
					quotes.Append(new string(quoteCharacter, values.Length));
			}
			else
			{
				// Integer types of any width and sign get a space (unquoted); strings and every
				// other type, including floating point, are quoted.
				for (int index = 0; index < values.Length; index++)
				{
					if (values[index] is string)
						quotes.Append(quoteCharacter);
					else if (values[index] is int || values[index] is long || values[index] is short || values[index] is sbyte)
						quotes.Append(' ');
					else if (values[index] is uint || values[index] is ulong || values[index] is ushort || values[index] is byte)
						quotes.Append(' ');
					else
						quotes.Append(quoteCharacter);
				}
			}

			return Format(quotes.ToString(), values);
		}
	}
}
