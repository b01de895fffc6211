/*
 * Matches only null references, the opposite of NonNullFilter.
 */
namespace LORVITRA.Collections.Filters
{
	public class	NullFilter
		:	CollectionFilter
	{
		public NullFilter()
		{
		}
		
		public override bool Match(object value)
		{
			return (null == value);
		}
	}
}
