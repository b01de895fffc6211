using System;
using System.Collections;

namespace LORVITRA.Collections
{
	/// <summary>
	/// A set of values kept sorted by an IComparer (Comparer.Default unless one is given).
	/// </summary>
	public class Set
	{
		private IComparer _Comparer = Comparer.Default;
		private ArrayList _Values = new ArrayList();

		/// <summary>
		/// A leading IComparer becomes the comparer of the set; every other value is added, and a
		/// nested object array adds its elements: new Set(comparer, new object[] {1, 2}) holds 1
		/// and 2.
		/// </summary>
		public Set(params object[] values)
		{
			int start = 0;

			if (values.Length > 0 && values[0] is IComparer)
			{
				_Comparer = (IComparer)values[0];
				start = 1;
			}

			for (int i = start; i < values.Length; i++)
			{
				if (values[i] is object[])
				{
					Add((object[])values[i]);
				}
				else
				{
					Add(values[i]);
				}
			}
		}

		/// <summary>
		/// Adds each value; a value the set already holds is not added twice.
		/// </summary>
		public void Add(params object[] values)
		{
			foreach (object value in values)
			{
				int index = _Values.BinarySearch(value, _Comparer);

				if (index < 0)
				{
					_Values.Insert(~index, value);
				}
			}
		}

		public bool Contains(object value)
		{
			return _Values.BinarySearch(value, _Comparer) >= 0;
		}
	}
}
