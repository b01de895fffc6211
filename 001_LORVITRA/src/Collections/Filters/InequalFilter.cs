/*
 * Matches values that the comparer does not rate equal to the stored value, the reverse of
 * EqualFilter, except that a null stored value is refused here.
 */
using System;
using System.Collections;

namespace LORVITRA.Collections.Filters
{
	public class	InequalFilter
		:	ComparerFilter
	{
		private object _Value;
		
		public InequalFilter(IComparer comparer, object value)
			: base(comparer)
		{
			if (null == value)
			{
				throw new ArgumentNullException("value");
			}
			
			_Value = value;
		}
		
		public InequalFilter(object value)
			: this(System.Collections.Comparer.Default, value)
		{
		}
		
		public override bool Match(object value)
		{
			return (0 != this.Comparer.Compare(value, _Value));
		}
	}
}
