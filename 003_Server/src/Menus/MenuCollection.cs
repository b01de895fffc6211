/*
 * Typed list of IMenu built on CollectionBase, with a matching enumerator that foreach picks up
 * from the public GetEnumerator. The enumerator keeps only the collection and a position and reads
 * the element through the indexer on each MoveNext. Because of that, it does not detect changes
 * made during iteration.
 */
using System;
using System.Collections;

namespace Server.Menus
{
	public class MenuCollection : CollectionBase
	{
		public MenuCollection()
		{
		}

		public IMenu this[int index]
		{
			get
			{
				return((IMenu) List[index]);
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(IMenu value)
		{
			return(List.Add(value));
		}

		public bool Contains(IMenu value)
		{
			return(List.Contains(value));
		}

		public int IndexOf(IMenu value)
		{
			return(List.IndexOf(value));
		}

		public void Remove(IMenu value)
		{
			List.Remove(value);
		}

		public MenuCollectionEnumerator GetEnumerator()
		{
			return new MenuCollectionEnumerator(this);
		}

		public void Insert(int index, IMenu value)
		{
			List.Insert(index, value);
		}

		public class MenuCollectionEnumerator : System.Collections.IEnumerator
		{
			private int _index;
			private IMenu _currentElement;
			private MenuCollection _collection;

			internal MenuCollectionEnumerator(MenuCollection collection)
			{
				_index = -1;
				_collection = collection;
			}

			public IMenu Current
			{
				get
				{
					// Throws before the first MoveNext, after Reset, and once MoveNext has
					// returned false, since that last case parks the index at Count.
					if (_index == -1 || _index >= _collection.Count)
					{
						throw new System.IndexOutOfRangeException("Enumerator not started.");
					}
					return _currentElement;
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					if (_index == -1 || _index >= _collection.Count)
					{
						throw new System.IndexOutOfRangeException("Enumerator not started.");
					}
					return _currentElement;
				}
			}

			public void Reset()
			{
				_index = -1;
				_currentElement = null;
			}

			public bool MoveNext()
			{
				// For a two-item list the index goes -1, 0, 1, and the next call sets it to 2 and
				// returns false.
				if (_index < _collection.Count - 1)
				{
					_index++;
					_currentElement = ((IMenu)_collection[_index]);
					return (true);
				}
				else
				{
					_index = _collection.Count;
					return (false);
				}
			}
		}
	}
}
