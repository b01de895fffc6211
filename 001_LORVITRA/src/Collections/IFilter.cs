using System;

namespace LORVITRA.Collections
{
	/// <summary>
	/// Decides whether a value belongs to a filtered sequence.
	/// </summary>
	public interface IFilter
	{
		bool Match(object value);
	}
}
