/*
 * Keeps a list of ClickableRegion objects on top of CollectionBase and rejects null in Add,
 * Insert, Remove, Contains and IndexOf. As a result, code that walks the list for hit-testing
 * never meets a null entry. Insert also rejects an index equal to Count, so appending at the end
 * has to go through Add.
 */
#region Using statements

using System;
using System.Collections;

#endregion

namespace LORVITRA.UI
{
	public class ClickableRegionCollection : CollectionBase
	{
		/// <summary>
		/// Virtual hook called from the constructor, so an override runs before the body of any
		/// subclass constructor.
		/// </summary>
		protected virtual void Initialize()
		{
			// intentionally empty
		}
		
		public ClickableRegionCollection()
		{
			Initialize();
		}
		
		public int Add(ClickableRegion value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			
			return List.Add(value);
		}

		public void Insert(int index, ClickableRegion value)
		{
			if (index < 0 || index >= this.Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			
			List.Insert(index, value);
		}
		
		public void Remove(ClickableRegion value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			
			List.Remove(value);
		}

		public bool Contains(ClickableRegion value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			
			return List.Contains(value);
		}

		public int IndexOf(ClickableRegion value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			
			return List.IndexOf(value);
		}
	}
}
