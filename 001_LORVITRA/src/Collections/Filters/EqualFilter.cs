/*
 * Matches values that the comparer rates equal to the stored value, using Comparer.Default when no
 * comparer is given. Unlike the ordering filters, this constructor does not check the stored value
 * for null.
 */
using System.Collections;


namespace LORVITRA.Collections.Filters
{
	public class	EqualFilter
		:	ComparerFilter
	{
		private object _Value;
		
		public EqualFilter(IComparer comparer, object value)
			: base(comparer)
		{
			_Value = value;
		}

		public EqualFilter(object value)
			: this(System.Collections.Comparer.Default, value)
		{
		}
		
		public override bool Match(object value)
		{
			return (0 == this.Comparer.Compare(value, _Value));
		}

	}
}
