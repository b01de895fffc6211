using System;

namespace LORVITRA.Collections
{
	/// <summary>
	/// Filter callback of DelegateFilter: sets result to true when value matches.
	/// </summary>
	public delegate void FilterDelegate(object value, out bool result);
}
