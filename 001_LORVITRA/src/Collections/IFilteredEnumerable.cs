using System;
using System.Collections;

namespace LORVITRA.Collections
{
	/// <summary>
	/// A collection that can hand out the values matching a filter.
	/// </summary>
	public interface IFilteredEnumerable
	{
		IEnumerable Filter(IFilter filter);
	}
}
