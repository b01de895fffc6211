/*
 * Combines two or more filters so that a value matches when any one of them matches. The filters
 * run in array order, and the first match ends the check.
 */
using System;


namespace LORVITRA.Collections.Filters
{
	public class	OrFilter
		:	CollectionFilter
	{
		private IFilter[]	_Filters;
		
		public OrFilter(params IFilter[] filters)
		{
			if (null == filters)
			{
				throw new ArgumentNullException("filters");
			}
			
			if (2 > filters.Length)
			{
				throw new ArgumentException("Too few filters specified, OrFilter requires at least two");
			}
			
			foreach (IFilter filter in filters)
			{
				if (null == filter)
				{
					throw new ArgumentNullException("filters[]");
				}
			}
			
			// The caller's array is stored by reference, so later changes to its elements alter
			// what Match checks.
			_Filters = filters;
		}
		
		public override bool Match(object value)
		{
			foreach (IFilter filter in _Filters)
			{
				if (filter.Match(value))
				{
					return true;
				}
			}
			
			// Reached only when every filter has rejected the value.
			return false;
		}
	}

}
