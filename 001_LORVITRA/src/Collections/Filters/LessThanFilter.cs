/*
 * Matches values that the comparer ranks below the stored bound. With 5 stored, 4 matches and 5
 * does not. A null bound is refused.
 */
using System;
using System.Collections;


namespace LORVITRA.Collections.Filters
{
	public class	LessThanFilter
		:	ComparerFilter
	{
		private object _Value;
		
		public LessThanFilter(IComparer comparer, object value)
			: base(comparer)
		{
			if (null == value)
			{
				throw new ArgumentNullException("value");
			}
			
			_Value = value;
		}
		
		public LessThanFilter(object value)
			: this(System.Collections.Comparer.Default, value)
		{
		}
		
		public override bool Match(object value)
		{
			return (0 > this.Comparer.Compare(value, _Value));
		}
	}
}
