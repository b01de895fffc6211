/*
 * Tests the sorted trees and the filters: keys come out in order, removing or nulling entries
 * keeps that order, changes invalidate enumerators, and each filter, alone or combined, selects
 * the expected values.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using LORVITRA.Collections;
using LORVITRA.Collections.Filters;
using Xunit;

namespace LORVITRA.Tests
{
	public class CollectionTests
	{
		/// <summary>
		/// Copies any enumerable into an ArrayList so that results can be compared as arrays with
		/// Assert.Equal.
		/// </summary>
		private static ArrayList List(IEnumerable values)
		{
			ArrayList result = new ArrayList();
			foreach (object value in values)
				result.Add(value);
			return result;
		}

		[Fact]
		public void AVLTreeKeepsKeysSortedAndFiltersThem()
		{
			AVLBinaryTree tree = new AVLBinaryTree();
			foreach (int key in new int[] { 50, 10, 90, 30, 70 })
				tree.Add(key, "v" + key);

			Assert.Equal(new object[] { 10, 30, 50, 70, 90 }, List(tree.Keys).ToArray());
			Assert.Equal("v30", tree[30]);
			Assert.Null(tree[31]);
			Assert.True(tree.Contains(70));
			// RangeFilter(30, 70) includes both bounds, so 30 and 70 are kept.
			Assert.Equal(new object[] { 30, 50, 70 }, List(tree.Filter(new RangeFilter(30, 70))).ToArray());

			tree.Clear();
			Assert.Empty(tree);
		}

		[Fact]
		public void TreesStaySortedThroughRotationsAndRemovals()
		{
			foreach (BinaryTree tree in new BinaryTree[] { new AVLBinaryTree(), new BinaryTree() })
			{
				for (int i = 1; i <= 100; i++)
					tree.Add(i, i.ToString());
				for (int i = 2; i <= 100; i += 2)
					tree.Remove(i);
				// Assigning null removes key 7. Of the 100 keys, the 50 even ones are removed,
				// which leaves 50 odd keys; 7 goes as well, so 49 remain.
				tree[7] = null;

				ArrayList keys = List(tree.Keys);
				Assert.Equal(49, tree.Count);
				Assert.Equal(49, keys.Count);
				for (int i = 1; i < keys.Count; i++)
					Assert.True((int)keys[i - 1] < (int)keys[i]);
				Assert.False(tree.ContainsKey(7));
			}
		}

		[Fact]
		public void AddingAnExistingKeyReplacesItsValue()
		{
			AVLBinaryTree tree = new AVLBinaryTree();
			tree.Add(1, "a");
			tree.Add(1, "b");

			int count = tree.Count;
			Assert.Equal(1, count);
			Assert.Equal("b", tree[1]);
		}

		[Fact]
		public void ChangingTheTreeInvalidatesItsEnumerators()
		{
			AVLBinaryTree tree = new AVLBinaryTree();
			tree.Add(1, "a");
			// The enumerator is taken before the Add, so its first MoveNext after the Add throws.
			IEnumerator e = tree.Filter(new NonNullFilter()).GetEnumerator();
			tree.Add(2, "b");

			Assert.Throws<InvalidOperationException>(() => e.MoveNext());
		}

		[Fact]
		public void CombinedFiltersSelectFromACollection()
		{
			int[] values = { 1, 2, 3, 4, 5, 6, 7, 8 };
			// Traced over 1 to 8: greater than 2 and not 4 or 6 keeps 3, 5, 7 and 8, and
			// EqualFilter adds 1.
			IFilter filter = new OrFilter(
				new AndFilter(new GreaterThanFilter(2), new InvertFilter(new SetFilter(4, 6))),
				new EqualFilter(1));

			Assert.Equal(new object[] { 1, 3, 5, 7, 8 }, List(CollectionFilter.Filter(values, filter)).ToArray());
		}

		[Fact]
		public void FilteredViewIsLazyAndEnumeratedOnce()
		{
			ArrayList source = new ArrayList(new object[] { "a", "b" });
			IEnumerable view = CollectionFilter.Filter(source, new NonNullFilter());

			Assert.Equal(2, List(view).Count);
			// The view can be enumerated only once; a second pass yields nothing.
			Assert.Empty(List(view));
		}

		[Fact]
		public void SetFilterUsesTheGivenComparerAndSnapshots()
		{
			SetFilter caseless = new SetFilter(CaseInsensitiveComparer.DefaultInvariant, "Alpha", "beta");
			Assert.True(caseless.Match("ALPHA"));
			Assert.True(caseless.Match("Beta"));
			Assert.False(caseless.Match("gamma"));

			ArrayList source = new ArrayList(new object[] { 3, 1 });
			SetFilter snapshot = new SetFilter(source);
			// The filter copied its values when it was built, so 2, added afterwards, does not
			// match.
			source.Add(2);
			Assert.True(snapshot.Match(1));
			Assert.False(snapshot.Match(2));

			// A null among the values is rejected.
			Assert.Throws<ArgumentNullException>(() => new SetFilter(1, null));
		}

		[Fact]
		public void OtherFiltersMatchTheirRule()
		{
			object[] values = { "abc", null, 12, "xbz" };

			Assert.Equal(new object[] { null }, List(CollectionFilter.Filter(values, new NullFilter())).ToArray());
			// Strings are not value types, so only the boxed int passes.
			Assert.Equal(new object[] { 12 }, List(CollectionFilter.Filter(new object[] { "abc", 12 }, new InheritsFromFilter(typeof(ValueType)))).ToArray());
			Assert.Equal(new object[] { "abc", "xbz" }, List(CollectionFilter.Filter(values, new RegexFilter("b"))).ToArray());
			Assert.Equal(new object[] { 12 }, List(CollectionFilter.Filter(values, new DelegateFilter(delegate(object v, out bool r) { r = v is int; }))).ToArray());
			// With false the bounds are excluded, so 4 and 7 are dropped.
			Assert.Equal(new object[] { 5, 6 }, List(CollectionFilter.Filter(new int[] { 4, 5, 6, 7 }, new RangeFilter(4, 7, false))).ToArray());
		}
	}
}
