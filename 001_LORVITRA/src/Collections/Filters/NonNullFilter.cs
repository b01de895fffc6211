/*
 * Matches every value that is not a null reference.
 */
namespace LORVITRA.Collections.Filters
{
	public class	NonNullFilter
		:	CollectionFilter
	{
		public NonNullFilter()
		{
		}
		
		public override bool Match(object value)
		{
			return (null != value);
		}
	}

}
