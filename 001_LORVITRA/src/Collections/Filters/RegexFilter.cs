/*
 * Matches values whose ToString text contains a match for a regular expression. The expression is
 * either given ready-made or built here from a pattern and optional RegexOptions.
 */
using System;
using System.Text.RegularExpressions;

namespace LORVITRA.Collections.Filters
{
	public class RegexFilter : CollectionFilter
	{
		private Regex _Regex;
		
		public RegexFilter(Regex regex)
		:	base()
		{
			if (null == regex)
			{
				throw new ArgumentNullException("regex");
			}
			
			_Regex = regex;
		}
		
		public RegexFilter(string pattern)
			:	base()
		{
			// An empty pattern is refused along with a null one, and both cases are reported as
			// ArgumentNullException.
			if (null == pattern || 0 == pattern.Length)
			{
				throw new ArgumentNullException("pattern");
			}
			
			_Regex = new Regex(pattern);
		}
		
		public RegexFilter(string pattern, RegexOptions options)
			:	base()
		{
			if (null == pattern || 0 == pattern.Length)
			{
				throw new ArgumentNullException("pattern");
			}
			
			_Regex = new Regex(pattern, options);
		}
		
		public override bool Match(object value)
		{
			// Null values never match, and ToString is never called on them.
			if (null == value)
			{
				return false;
			}
			
			return _Regex.Match(value.ToString()).Success;
		}
	}

}
