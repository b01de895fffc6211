/*
 * Lets a FilterDelegate decide each match.
 */
using System;


namespace LORVITRA.Collections.Filters
{
	public class DelegateFilter : CollectionFilter
	{
		private FilterDelegate _Delegate;
		
		public DelegateFilter(FilterDelegate filterDelegate)
		{
			if (null == filterDelegate)
			{
				throw new ArgumentNullException("filterDelegate");
			}
			
			_Delegate = filterDelegate;
		}
		
		public override bool Match(object value)
		{
			bool result = false;

			// The delegate gives its answer through the out argument rather than through a return
			// value.
			_Delegate(value, out result);
			
			return result;
		}
	}

}
