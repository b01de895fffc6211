/*
 * Base class for the filters here, and the entry point that applies one. Filter wraps a source
 * enumerator in a CollectionFilterEnumerator, whose MoveNext skips the items the filter rejects,
 * and passes it to EnumeratorWrapper, which is returned as an IEnumerable. The IEnumerable
 * overload calls GetEnumerator once, at call time, and forwards the result to the enumerator
 * overload.
 */
using System;
using System.Collections;

namespace LORVITRA.Collections.Filters
{
	public abstract class CollectionFilter : IFilter
	{
		public abstract bool Match(object value);

		public static IEnumerable Filter(IEnumerator enumerator, IFilter filter)
		{
			if (null == enumerator)
			{
				throw new ArgumentNullException("enumerator");
			}
			
			if (null == filter)
			{
				throw new ArgumentNullException("filter");
			}
			
			return new EnumeratorWrapper(new CollectionFilterEnumerator(enumerator, filter));
		}
		
		public static IEnumerable Filter(IEnumerable collection, IFilter filter)
		{
			if (null == collection)
			{
				throw new ArgumentNullException("collection");
			}
			
			if (null == filter)
			{
				throw new ArgumentNullException("filter");
			}
			
			return Filter(collection.GetEnumerator(), filter);
		}

		protected CollectionFilter()
		{
		}
		
		protected class CollectionFilterEnumerator : IEnumerator
		{
			private IEnumerator _Enumerator;
			private IFilter _Filter;
			
			public CollectionFilterEnumerator(IEnumerator enumerator, IFilter filter)
			{
				_Enumerator = enumerator;
				_Filter = filter;
			}

			public void Reset()
			{
				// Reset goes straight to the source enumerator, because this wrapper keeps no
				// position of its own.
				_Enumerator.Reset();
			}

			public object Current
			{
				get
				{
					return _Enumerator.Current;
				}
			}

			/// <summary>
			/// Advances the source until an item matches, so that Current then points at it, and
			/// returns false once the source runs out. For example, with source 1, 2, 3 and a
			/// filter for 2, it skips 1 and stops on 2.
			/// </summary>
			public bool MoveNext()
			{
				bool result = false;
				while (_Enumerator.MoveNext())
				{
					if (_Filter.Match(_Enumerator.Current))
					{
						result = true;
						break;
					}
				}
				return result;
			}
		}
	}
	
}
