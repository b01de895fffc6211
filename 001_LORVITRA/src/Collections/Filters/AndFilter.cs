/*
 * Combines two or more filters so that a value matches only when every one of them matches. The
 * filters are checked in array order, and checking stops at the first one that fails.
 */
using System;

namespace LORVITRA.Collections.Filters
{
	public class	AndFilter
		:	CollectionFilter
	{
		private IFilter[]	_Filters;
		
		public AndFilter(params IFilter[] filters)
		{
			if (null == filters)
			{
				throw new ArgumentNullException("filters");
			}
			
			if (2 > filters.Length)
			{
				throw new ArgumentException("Too few filters specified, AndFilter requires at least two");
			}
			
			foreach (IFilter filter in filters)
			{
				if (null == filter)
				{
					throw new ArgumentNullException("filters[]");
				}
			}
			
			// The caller's array is stored by reference, so later changes to its elements change
			// what Match checks.
			_Filters = filters;
		}
		
		public override bool Match(object value)
		{
			foreach (IFilter filter in _Filters)
			{
				if (!filter.Match(value))
				{
					return false;
				}
			}
			
			return true;
		}
	}

}
