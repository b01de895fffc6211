/*
 * Matches values that the comparer ranks at or above the stored bound. With 5 stored, both 5 and 6
 * match and 4 does not. A null bound is refused.
 */
using System;
using System.Collections;


namespace LORVITRA.Collections.Filters
{
	public class	GreaterThanOrEqualFilter
		:	ComparerFilter
	{
		private object _Value;
		
		public GreaterThanOrEqualFilter(IComparer comparer, object value)
			: base(comparer)
		{
			if (null == value)
			{
				throw new ArgumentNullException("value");
			}
			
			_Value = value;
		}
		
		public GreaterThanOrEqualFilter(object value)
			: this(System.Collections.Comparer.Default, value)
		{
		}
		
		public override bool Match(object value)
		{
			return (0 <= this.Comparer.Compare(value, _Value));
		}
	}
}
