/*
 * Base class for the filters that test a value through an IComparer. The constructor refuses a
 * null comparer, so subclasses can use Comparer without checking it.
 */
using System;
using System.Collections;


namespace LORVITRA.Collections.Filters
{
	public abstract class	ComparerFilter
		:	CollectionFilter
	{
		private IComparer _Comparer;
		
		protected ComparerFilter(IComparer comparer)
		{
			if (null == comparer)
			{
				throw new ArgumentNullException("comparer");
			}
			
			_Comparer = comparer;
		}
		
		protected IComparer Comparer
		{
			get
			{
				return this._Comparer;
			}
		}
	}
}
