/*
 * Reverses another filter, matching just the values it rejects. Wrapping a NullFilter, for
 * example, gives the same answers as NonNullFilter.
 */
using System;

namespace LORVITRA.Collections.Filters
{
	public class	InvertFilter
		:	CollectionFilter
	{
		private IFilter	_Filter;
		
		public InvertFilter(IFilter filter)
		{
			if (null == filter)
			{
				throw new ArgumentNullException("filter");
			}
			
			_Filter = filter;
		}

		public override bool Match(object value)
		{
			return !(_Filter.Match(value));
		}
	}
}
