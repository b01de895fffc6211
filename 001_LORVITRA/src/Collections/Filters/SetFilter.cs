/*
 * Matches the values that a Set holds, deciding membership through Set.Contains. The set is either
 * given directly or built here from values, an enumerator or an enumerable, optionally together
 * with a comparer. The enumerator and enumerable forms without a comparer use Comparer.Default.
 */
using System;
using System.Collections;


namespace LORVITRA.Collections.Filters
{
	public class	SetFilter
		:	CollectionFilter
	{
		private Set _Set;
		
		public SetFilter(Set set)
		{
			if (set == null)
			{
				throw new ArgumentNullException("set");
			}
			
			_Set = set;
		}
		
		public SetFilter(params object[] values)
		{
			// An empty values array is refused with ArgumentNullException, the same as a null
			// array, and each element must also be non-null before the set is built.
			if (null == values || 0 == values.Length)
			{
				throw new ArgumentNullException("values");
			}
			
			foreach (object value in values)
			{
				if (null == value)
				{
					throw new ArgumentNullException("values[]");
				}
			}
			
			_Set = new Set(values);
		}
		
		public SetFilter(IComparer comparer, params object[] values)
		{
			if (null == comparer)
			{
				throw new ArgumentNullException("comparer");
			}
			
			if (null == values || 0 == values.Length)
			{
				throw new ArgumentNullException("values");
			}
			
			foreach (object value in values)
			{
				if (null == value)
				{
					throw new ArgumentNullException("values[]");
				}
			}
			
			this._Set = new Set(new object[] { comparer, values });
		}
		
		public SetFilter(IComparer comparer, IEnumerator enumerator)
		{
			if (null == comparer)
			{
				throw new ArgumentNullException("comparer");
			}
			
			if (null == enumerator)
			{
				throw new ArgumentNullException("enumerator");
			}
			
			_Set = new Set(new object[] { comparer });
			
			// The enumerator is read from its current position to its end and is left exhausted,
			// because it is not reset first.
			while (enumerator.MoveNext())
			{
				_Set.Add(new object[] { enumerator.Current });
			}
		}
		
		public SetFilter(IEnumerator enumerator)
			: this(Comparer.Default, enumerator)
		{
		}
		
		public SetFilter(IComparer comparer, IEnumerable enumerable)
		{
			if (null == comparer)
			{
				throw new ArgumentNullException("comparer");
			}
			
			if (null == enumerable)
			{
				throw new ArgumentNullException("enumerable");
			}
			
			_Set = new Set(new object[] { comparer });
			
			// Each item of the enumerable is added in enumeration order through the same Add call
			// that the enumerator form uses.
			foreach (object value in enumerable)
			{
				_Set.Add(new object[] { value });
			}
		}
		
		public SetFilter(IEnumerable enumerable)
			: this(Comparer.Default, enumerable)
		{
		}
			
		/// <summary>
		/// Whether a value matches depends entirely on what Set.Contains decides for it.
		/// </summary>
		public override bool Match(object value)
		{
			return _Set.Contains(value);
		}
	}
}
