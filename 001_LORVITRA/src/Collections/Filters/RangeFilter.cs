/*
 * Matches values that lie between two bounds, each of which can be inclusive or exclusive. The
 * shorter constructors fill in Comparer.Default and inclusive bounds. Match tests the lower bound
 * first and compares against the upper bound only when the lower test passes.
 */
using System;
using System.Collections;


namespace LORVITRA.Collections.Filters
{
	public class	RangeFilter
		:	ComparerFilter
	{
		private object _ValueFrom;
		private object _ValueTo;
		private bool _InclusiveFrom;
		private bool _InclusiveTo;
		
		/// <summary>
		/// Both bounds must be non-null. Their order is not checked, so bounds given in reverse
		/// order leave no value able to pass both tests.
		/// </summary>
		public RangeFilter(IComparer comparer, object valueFrom, object valueTo, bool inclusiveFrom, bool inclusiveTo)
			: base(comparer)
		{
			if (null == valueFrom)
			{
				throw new ArgumentNullException("valueFrom");
			}
			
			if (null == valueTo)
			{
				throw new ArgumentNullException("valueTo");
			}
			
			_ValueFrom = valueFrom;
			_ValueTo = valueTo;
			_InclusiveFrom = inclusiveFrom;
			_InclusiveTo = inclusiveTo;
		}
		
		/// <summary>
		/// A single inclusive flag applies to both ends, and the constructors without a flag treat
		/// both ends as inclusive.
		/// </summary>
		public RangeFilter(IComparer comparer, object valueFrom, object valueTo, bool inclusive)
			: this(comparer, valueFrom, valueTo, inclusive, inclusive)
		{
		}
		
		public RangeFilter(IComparer comparer, object valueFrom, object valueTo)
			: this(comparer, valueFrom, valueTo, true, true)
		{
		}
		
		public RangeFilter(object valueFrom, object valueTo, bool inclusiveFrom, bool inclusiveTo)
			: this(System.Collections.Comparer.Default, valueFrom, valueTo, inclusiveFrom, inclusiveTo)
		{
		}
		
		public RangeFilter(object valueFrom, object valueTo, bool inclusive)
			: this(System.Collections.Comparer.Default, valueFrom, valueTo, inclusive, inclusive)
		{
		}
		
		public RangeFilter(object valueFrom, object valueTo)
			: this(System.Collections.Comparer.Default, valueFrom, valueTo, true, true)
		{
		}
		
		/// <summary>
		/// Take bounds 1 and 5 with inclusiveFrom true and inclusiveTo false. Then 1 matches, 5
		/// fails the upper test because Compare(5, 5) is 0, and 0 fails the lower test without a
		/// second comparison being made.
		/// </summary>
		public override bool Match(object value)
		{
			bool rangeFrom;
			bool rangeTo;
			
			if (_InclusiveFrom)
			{
				rangeFrom = (0 <= this.Comparer.Compare(value, _ValueFrom));
			}
			else
			{
				rangeFrom = (0 < this.Comparer.Compare(value, _ValueFrom));
			}
			
			if (rangeFrom)
			{
				if (_InclusiveTo)
				{
					rangeTo = (0 >= this.Comparer.Compare(value, _ValueTo));
				}
				else
				{
					rangeTo = (0 > this.Comparer.Compare(value, _ValueTo));
				}
			}
			else
			{
				// The upper comparison is skipped here because the result is false either way,
				// which saves one Compare call.
				rangeTo = false;
			}
			
			return (rangeFrom && rangeTo);
		}
	}
}
