/*
 * Matches values that the comparer ranks at or below the stored bound. With 5 stored, 4 and 5
 * match and 6 does not. A null bound is refused.
 */
using System;
using System.Collections;

namespace LORVITRA.Collections.Filters
{
	public class	LessThanOrEqualFilter
		:	ComparerFilter
	{
		private object _Value;
		
		public LessThanOrEqualFilter(IComparer comparer, object value)
			: base(comparer)
		{
			if (null == value)
			{
				throw new ArgumentNullException("value");
			}
			
			_Value = value;
		}
		
		public LessThanOrEqualFilter(object value)
			: this(System.Collections.Comparer.Default, value)
		{
		}
		
		public override bool Match(object value)
		{
			return (0 >= this.Comparer.Compare(value, _Value));
		}
	}
}
