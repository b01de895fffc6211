/*
 * Stores non-null values under non-null keys in an unbalanced binary search tree ordered by an
 * IComparer, exposed as an IDictionary whose plain enumerator yields keys in ascending order.
 * Nodes keep parent links, which the Left and Right setters maintain and which GetNext and
 * GetPrevious rely on for in-order stepping. Add, Remove and key reads call virtual hooks around
 * each structural change or access; the base hooks keep Count, and derived trees use them for
 * extra bookkeeping such as rebalancing. A version number, raised by Add, Remove and BalanceTree,
 * lets enumerators detect later changes.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Serialization;

namespace LORVITRA.Collections
{
	[Serializable]
	public class BinaryTree: IDeserializationCallback, IDictionary, ICloneable, IFilteredEnumerable
	{
		// Member variables
		private IComparer _KeyComparer = null;
		private Node _Root = null;
		/// <summary>
		/// The add and remove hooks keep this count rather than Add and Remove directly, so
		/// overrides of those hooks must call the base.
		/// </summary>
		private int _Count = 0;
		/// <summary>
		/// Each enumerator takes a snapshot of this value; a later change makes that enumerator's
		/// next access throw.
		/// </summary>
		private long _Version = 0;
		// Public constructors
		public BinaryTree(IComparer keyComparer)
		{
			if (keyComparer == null)
			{
				throw new ArgumentNullException("keyComparer");
			}
			_KeyComparer = keyComparer;
		}
		public BinaryTree(CultureInfo culture) : this(new Comparer(culture))
		{
		}
		public BinaryTree() : this(CultureInfo.CurrentCulture)
		{
		}
		// Protected properties
		protected IComparer KeyComparer
		{
			get
			{
				return _KeyComparer;
			}
		}
		protected Node Root
		{
			get
			{
				return _Root;
			}
			set
			{
				_Root = value;
			}
		}
		protected long Version
		{
			get
			{
				return _Version;
			}
		}
		// Public properties
		public virtual object this[object key]
		{
			get
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				if (Root != null)
				{
					Node node = Root.LocateInSubtree(key, KeyComparer);
					if (node != null)
					{
						OnBeforeAccessNode(node);
						object data = node.Data;
						OnAfterAccessNode(node);
						return data;
					}
				}
				// A missing key gives null. Because stored values can never be null, null
				// unambiguously means absent, which ContainsKey relies on.
				return null;
			}
			set
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				// Assigning null deletes the entry instead of storing it, since nodes refuse null
				// data.
				if (value == null)
				{
					Remove(key);
					return;
				}
				Add(key, value);
			}
		}
		public int Count
		{
			get
			{
				return _Count;
			}
		}
		public override int GetHashCode()
		{
			// Combines entries with XOR, so the result does not depend on traversal order; every
			// entry is visited on each call.
			int hash = ((object)KeyComparer).GetHashCode() ^ Count.GetHashCode();
			IDictionaryEnumerator dictionaryEnumerator = ((IDictionary)this).GetEnumerator();
			while (dictionaryEnumerator.MoveNext())
			{
				hash ^= dictionaryEnumerator.Key.GetHashCode();
				hash ^= dictionaryEnumerator.Value.GetHashCode();
			}
			return hash;
		}
		// Public methods
		public void BalanceTree()
		{
			// Rebuilds the tree into a balanced shape from its in-order node sequence, reusing the
			// existing nodes. The array is sized from _Count, so the count must match the real
			// node total. Trees with zero or one node are left as they are.
			IncreaseVersion();
			if (_Count > 1)
			{
				Node[] nodes = new Node[_Count];
				Node node = Root.GetFirstInSubtree();
				for (int j = 0; node != null; node = node.GetNext())
				{
					nodes[j++] = node;
				}
				// The root is cleared and each node unlinked so the recursive rebuild starts from
				// nodes with no stale child or parent links.
				Root = null;
				foreach (Node sorted in nodes)
				{
					sorted.Unlink();
				}
				_Root = BalanceTreeAdd(nodes, 0, nodes.Length - 1);
			}
		}
		/// <summary>
		/// An equal key gets its data replaced in place, with no add hooks and no change to Count.
		/// Otherwise the key descends left when smaller and right when larger, until an empty slot
		/// takes a new leaf.
		/// </summary>
		public virtual void Add(object key, object data)
		{
			IncreaseVersion();
			if (Root == null)
			{
				BinaryTree.Node node = CreateNode(key, data);
				// OnBeforeNodeAdded runs before the node is linked and OnAfterNodeAdded after it;
				// the latter is where Count rises and a derived tree can rebalance.
				OnBeforeNodeAdded(node);
				Root = node;
				OnAfterNodeAdded(node);
				return;
			}
			BinaryTree.Node current = Root;
			while (true)
			{
				int comparison = KeyComparer.Compare(key, current.Key);
				if (comparison == 0)
				{
					OnBeforeAccessNode(current);
					current.Data = data;
					OnAfterAccessNode(current);
					break;
				}
				if (comparison < 0)
				{
					if (current.Left == null)
					{
						BinaryTree.Node added = CreateNode(key, data);
						OnBeforeNodeAdded(added);
						current.Left = added;
						OnAfterNodeAdded(added);
						break;
					}
					current = current.Left;
				}
				else
				{
					if (current.Right == null)
					{
						BinaryTree.Node added = CreateNode(key, data);
						OnBeforeNodeAdded(added);
						current.Right = added;
						OnAfterNodeAdded(added);
						break;
					}
					current = current.Right;
				}
			}
		}
		/// <summary>
		/// Does nothing for an absent key. A node with one child is replaced by that child. With
		/// two children, its left subtree takes its place and its right subtree hangs under the
		/// largest node of the left subtree, which keeps the order. For example, removing 5 with
		/// left child 3 (whose right child is 4) and right child 8: 3 takes 5's place and 8 becomes
		/// 4's right child.
		/// </summary>
		public virtual void Remove(object key)
		{
			if (Root != null)
			{
				BinaryTree.Node node = Root.LocateInSubtree(key, KeyComparer);
				if (node != null)
				{
					// The children are captured before relinking so the repositioned hooks below
					// can be called on them afterwards.
					Node left = node.Left;
					BinaryTree.Node right = node.Right;
					OnBeforeRemoveNode(node);
					IncreaseVersion();
					// A leaf under a parent is cut loose later by Unlink, which clears the
					// parent's slot.
					if (node.Left == null && node.Right == null)
					{
						if (Root == node)
						{
							Root = null;
						}
					}
					else if (node.Left != null && node.Right == null)
					{
						if (Root == node)
						{
							Root = node.Left;
						}
						else
						{
							node.Parent.Replace(node, node.Left);
						}
					}
					else if (node.Left == null && node.Right != null)
					{
						if (Root == node)
						{
							Root = node.Right;
						}
						else
						{
							node.Parent.Replace(node, node.Right);
						}
					}
					else
					{
						if (Root == node)
						{
							Root = left;
						}
						else
						{
							node.Parent.Replace(node, left);
						}
						BinaryTree.Node lastInSubtree = left.GetLastInSubtree();
						lastInSubtree.Right = right;
					}
					// The parent is read before Unlink clears it. Unlink also drops a child's
					// back-link to the removed node when it still points there, as with a child
					// promoted to root.
					BinaryTree.Node parent = node.Parent;
					node.Unlink();
					// Count drops here through the base hook. The former parent and each former
					// child are then reported so a derived tree can recompute heights along both
					// paths.
					OnAfterRemoveNode(node);
					if (parent != null)
					{
						OnChildRemoved(parent);
					}
					if (left != null)
					{
						OnAfterRepositioned(left);
					}
					if (right != null)
					{
						OnAfterRepositioned(right);
					}
				}
			}
		}
		public virtual bool ContainsKey(object key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			return this[key] != null;
		}
		/// <summary>
		/// Returns the stored key instance that the comparer treats as equal, or the argument
		/// itself when nothing matches or it is null. For example, with a comparer that equates "a"
		/// and "A", MapKey("A") returns the stored "a".
		/// </summary>
		public virtual object MapKey(object key)
		{
			if (key != null)
			{
				if (Root != null)
				{
					Node node = Root.LocateInSubtree(key, _KeyComparer);
					if (node != null)
					{
						return node.Key;
					}
				}
				return key;
			}
			return key;
		}
		/// <summary>
		/// In-order walk, so keys come out ascending; the array is sized from Count.
		/// </summary>
		public virtual object[] GetKeys()
		{
			object[] array = new object[_Count];
			if (Root != null)
			{
				Node node = Root.GetFirstInSubtree();
				for (int j = 0; node != null; node = node.GetNext())
				{
					array[j++] = node.Key;
				}
			}
			return array;
		}
		public virtual object GetFirstKey()
		{
			if (Root == null)
			{
				return null;
			}
			Node firstInSubtree = Root.GetFirstInSubtree();
			OnBeforeAccessNode(firstInSubtree);
			object key = firstInSubtree.Key;
			OnAfterAccessNode(firstInSubtree);
			return key;
		}
		public virtual object GetLastKey()
		{
			if (Root == null)
			{
				return null;
			}
			Node lastInSubtree = Root.GetLastInSubtree();
			OnBeforeAccessNode(lastInSubtree);
			object key = lastInSubtree.Key;
			OnAfterAccessNode(lastInSubtree);
			return key;
		}
		/// <summary>
		/// The key itself must be stored; an absent key or the last key gives null rather than the
		/// nearest larger key.
		/// </summary>
		public virtual object GetNextKey(object key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (Root != null)
			{
				BinaryTree.Node node = Root.LocateInSubtree(key, KeyComparer);
				if (node != null)
				{
					node = node.GetNext();
					if (node != null)
					{
						OnBeforeAccessNode(node);
						key = node.Key;
						OnAfterAccessNode(node);
						return key;
					}
				}
			}
			return null;
		}
		public virtual object GetPreviousKey(object key)
		{
			if (Root != null)
			{
				BinaryTree.Node node = Root.LocateInSubtree(key, KeyComparer);
				if (node != null)
				{
					node = node.GetPrevious();
					if (node != null)
					{
						OnBeforeAccessNode(node);
						key = node.Key;
						OnAfterAccessNode(node);
						return key;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Drops all nodes at once without calling the remove hooks.
		/// </summary>
		public void Clear()
		{
			_Count = 0;
			Root = null;
		}
		/// <summary>
		/// Add uses this factory for each new node; derived trees override it to supply their own
		/// node type.
		/// </summary>
		protected virtual Node CreateNode(object key, object data)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			return new Node(key, data);
		}
		protected void IncreaseVersion()
		{
			_Version++;
		}
		protected virtual void OnBeforeNodeAdded(Node node)
		{
		}
		/// <summary>
		/// Overrides must call the base, or Count drifts from the real number of nodes.
		/// </summary>
		protected virtual void OnAfterNodeAdded(Node node)
		{
			_Count++;
		}
		protected virtual void OnBeforeRemoveNode(Node node)
		{
		}
		protected virtual void OnAfterRemoveNode(Node node)
		{
			_Count--;
		}
		protected virtual void OnBeforeAccessNode(Node node)
		{
		}
		protected virtual void OnAfterAccessNode(Node node)
		{
		}
		/// <summary>
		/// Remove calls this with the removed node's former parent.
		/// </summary>
		protected virtual void OnChildRemoved(Node node)
		{
		}
		/// <summary>
		/// Remove calls this for each former child of the removed node after that child has been
		/// relinked.
		/// </summary>
		protected virtual void OnAfterRepositioned(Node node)
		{
		}
		/// <summary>
		/// Makes the middle of nodes[lower..upper] the subtree root and builds each half the same
		/// way. For five nodes, index 2 is the root, 0..1 gives 0 with right child 1, and 3..4
		/// gives 3 with right child 4.
		/// </summary>
		private Node BalanceTreeAdd(Node[] nodes, int lower, int upper)
		{
			int middle = (lower + upper) / 2;
			Node node = nodes[middle];
			if (middle > lower)
			{
				node.Left = BalanceTreeAdd(nodes, lower, middle - 1);
			}
			if (middle < upper)
			{
				node.Right = BalanceTreeAdd(nodes, middle + 1, upper);
			}
			return node;
		}
		/// <summary>
		/// Enumerates keys, not entries, in ascending order; the IDictionary enumerator is the same
		/// kind of object and also exposes Value and Entry.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new BinaryTreeEnumerator(this);
		}
		/// <summary>
		/// Counts the nodes by an in-order walk, which depends on the parent links that each Node
		/// restores in its own callback.
		/// </summary>
		public virtual void OnDeserialization(object sender)
		{
			_Count = 0;
			if (Root != null)
			{
				for (Node node = Root.GetFirstInSubtree(); node != null; node = node.GetNext())
				{
					_Count++;
				}
			}
		}
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// Each key from the enumerator is looked up again to fetch its value, then written as a
		/// DictionaryEntry starting at index.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			foreach (object current in this)
			{
				object value = this[current];
				array.SetValue(new DictionaryEntry(current, value), index);
				index++;
			}
		}
		public object SyncRoot
		{
			get
			{
				return this;
			}
		}
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}
		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return new BinaryTreeEnumerator(this);
		}
		public bool Contains(object key)
		{
			return ContainsKey(key);
		}
		/// <summary>
		/// Built by looking up each key in turn, so values appear in ascending key order.
		/// </summary>
		public ICollection Values
		{
			get
			{
				ArrayList arrayList = new ArrayList();
				foreach (object current in this)
				{
					arrayList.Add(this[current]);
				}
				return arrayList;
			}
		}
		/// <summary>
		/// A snapshot in ascending order; later changes to the tree do not affect it.
		/// </summary>
		public ICollection Keys
		{
			get
			{
				ArrayList arrayList = new ArrayList();
				foreach (object current in this)
				{
					arrayList.Add(current);
				}
				return arrayList;
			}
		}
		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}
		object ICloneable.Clone()
		{
			return Clone(false);
		}
		public BinaryTree Clone()
		{
			return Clone(false);
		}
		/// <summary>
		/// An empty tree yields a fresh tree with the same comparer because CloneTo reads the root.
		/// Otherwise CloneTo overwrites the new tree's default comparer. The clone's version starts
		/// at zero.
		/// </summary>
		public BinaryTree Clone(bool deepClone)
		{
			if (this._Root != null)
			{
				BinaryTree binaryTree = new BinaryTree();
				CloneTo(binaryTree, deepClone);
				return binaryTree;
			}
			return new BinaryTree(this._KeyComparer);
		}
		/// <summary>
		/// Shares the comparer and copies nodes through the virtual Node.Clone, so derived node
		/// types and their state carry over.
		/// </summary>
		protected virtual void CloneTo(BinaryTree clone, bool deepClone)
		{
			if (clone == null)
			{
				throw new ArgumentNullException("clone");
			}
			clone._Count = _Count;
			clone._KeyComparer = _KeyComparer;
			clone._Root = _Root.Clone(deepClone);
		}
		/// <summary>
		/// Yields only keys the filter matches, skipping the rest as MoveNext advances.
		/// </summary>
		public System.Collections.IEnumerable Filter(IFilter filter)
		{
			if (filter == null)
			{
				throw new ArgumentNullException("filter");
			}
			return new EnumeratorWrapper(new BinaryTreeEnumerator(this, filter));
		}
		/// <summary>
		/// Holds key, data and child links, plus a parent link kept by the Left and Right setters.
		/// Serialization writes only the downward links; OnDeserialization restores parent links.
		/// </summary>
		[Serializable]
		protected class Node: ISerializable, IDeserializationCallback, ICloneable
		{
			// Member variables
			private object _Key;
			private object _Data;
			private Node _Left = null;
			private Node _Right = null;
			private Node _Parent = null;
			// Protected constructors
			protected Node(SerializationInfo info, StreamingContext context)
			{
				// Children deserialize with the object graph; the parent stays null until the
				// parent's OnDeserialization sets it.
				this._Key = info.GetValue("key", typeof(object));
				this._Data = info.GetValue("data", typeof(object));
				this._Left = (Node)info.GetValue("left", typeof(Node));
				this._Right = (Node)info.GetValue("right", typeof(Node));
				this._Parent = null;
			}
			/// <summary>
			/// Used by Clone, which fills the fields through CloneTo.
			/// </summary>
			protected Node()
			{
			}
			// Public constructors
			public Node(object key, object data)
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				if (data == null)
				{
					throw new ArgumentNullException("data");
				}
				this._Parent = null;
				this._Key = key;
				this._Data = data;
				this._Left = null;
				this._Right = null;
			}
			// Public Methods
			public void Unlink()
			{
				// The setters clear a child's back-link only if it still points here; the parent's
				// slot is emptied through Replace.
				Left = (null);
				Right = null;
				if (Parent != null)
				{
					Parent.Replace(this, null);
					this._Parent = null;
				}
			}
			/// <summary>
			/// Places childNode on the side its key dictates and refuses an occupied slot or an
			/// equal key, so callers must empty the slot first, as the rotations do with Unlink.
			/// </summary>
			public void Attach(Node childNode, IComparer keyComparer)
			{
				if (childNode == null)
				{
					throw new ArgumentNullException("childNode");
				}
				if (childNode == this)
				{
					throw new ArgumentException("childNode", "Node cannot be attached to itself");
				}
				if (keyComparer == null)
				{
					throw new ArgumentNullException("keyComparer");
				}
				int comparison = keyComparer.Compare(childNode.Key, this._Key);
				if (comparison == 0)
				{
					throw new ArgumentException("childNode", "Child node has same key as parent");
				}
				if (comparison < 0)
				{
					if (Left != null)
					{
						throw new InvalidOperationException("There is already a left node here");
					}
					Left = childNode;
				}
				else
				{
					if (Right != null)
					{
						throw new InvalidOperationException("There is already a right node here");
					}
					Right = childNode;
				}
			}
			/// <summary>
			/// Swaps a direct child for replacementNode, which may be null; if node is neither
			/// child, nothing changes.
			/// </summary>
			public void Replace(Node node, Node replacementNode)
			{
				if (Left == node)
				{
					Left = replacementNode;
					return;
				}
				if (Right == node)
				{
					Right = replacementNode;
				}
			}
			public Node GetFirstInSubtree()
			{
				Node node = this;
				while (node.Left != null)
				{
					node = node.Left;
				}
				return node;
			}
			public Node GetLastInSubtree()
			{
				Node node = this;
				while (node.Right != null)
				{
					node = node.Right;
				}
				return node;
			}
			/// <summary>
			/// In-order successor: the leftmost node of the right subtree if there is one,
			/// otherwise the nearest ancestor reached from its left side. For example, with root 2
			/// and children 1 and 3, 1 is followed by 2; from 3 the climb reaches the root, which
			/// has no parent, so the result is null.
			/// </summary>
			public Node GetNext()
			{
				if (_Right != null)
				{
					Node node = _Right;
					for (BinaryTree.Node child = node.Left; child != null; child = child.Left)
					{
						node = child;
					}
					return node;
				}
				if (_Parent == null)
				{
					return null;
				}
				if (_Parent.Left == this)
				{
					return _Parent;
				}
				// Climbs past ancestors reached from their right side; the first ancestor entered
				// from the left is the successor.
				Node ancestor = this;
				while (ancestor.Parent != null && ancestor.Parent.Right == ancestor)
				{
					ancestor = ancestor.Parent;
				}
				if (ancestor.Parent != null && ancestor.Parent.Left == ancestor)
				{
					return ancestor.Parent;
				}
				return null;
			}
			/// <summary>
			/// Mirror of GetNext: the rightmost node of the left subtree, otherwise the nearest
			/// ancestor reached from its right side.
			/// </summary>
			public Node GetPrevious()
			{
				if (_Left != null)
				{
					Node node = _Left;
					for (BinaryTree.Node child = node.Right; child != null; child = child.Right)
					{
						node = child;
					}
					return node;
				}
				if (_Parent == null)
				{
					return null;
				}
				if (_Parent.Right == this)
				{
					return _Parent;
				}
				Node ancestor = this;
				while (ancestor.Parent != null && ancestor.Parent.Left == ancestor)
				{
					ancestor = ancestor.Parent;
				}
				if (ancestor.Parent != null && ancestor.Parent.Right == ancestor)
				{
					return ancestor.Parent;
				}
				return null;
			}
			/// <summary>
			/// Binary search down from this node, taking O(height) comparisons; returns null when
			/// no key compares equal.
			/// </summary>
			public Node LocateInSubtree(object key, IComparer keyComparer)
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				if (keyComparer == null)
				{
					throw new ArgumentNullException("keyComparer");
				}
				Node node = this;
				while (node != null)
				{
					int comparison = keyComparer.Compare(key, node.Key);
					if (comparison == 0)
					{
						return node;
					}
					if (comparison < 0)
					{
						node = node.Left;
					}
					else
					{
						node = node.Right;
					}
				}
				return null;
			}
			// Public Properties
			public object Key
			{
				get
				{
					return this._Key;
				}
			}
			public object Data
			{
				get
				{
					return this._Data;
				}
				// Null is refused, which keeps null free to mean a missing key in the tree's
				// indexer.
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException("Data");
					}
					this._Data = value;
				}
			}
			public Node Parent
			{
				get
				{
					return this._Parent;
				}
			}
			public Node Left
			{
				get
				{
					return this._Left;
				}
				// Clears the old child's parent only if it still points here, then makes this node
				// the new child's parent. It does not remove the new child from a former parent's
				// slot, so callers unlink it first.
				set
				{
					if (this._Left != null && this._Left.Parent == this)
					{
						this._Left._Parent = null;
					}
					this._Left = value;
					if (this._Left != null)
					{
						this._Left._Parent = this;
					}
				}
			}
			public Node Right
			{
				get
				{
					return this._Right;
				}
				set
				{
					if (_Right != null && _Right.Parent == this)
					{
						_Right._Parent = null;
					}
					_Right = value;
					if (_Right != null)
					{
						_Right._Parent = this;
					}
				}
			}
			#region ISerializable Members
			public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.AddValue("key", this._Key);
				info.AddValue("data", this._Data);
				info.AddValue("left", this._Left);
				info.AddValue("right", this._Right);
			}
			#endregion
			#region IDeserializationCallback Members
			/// <summary>
			/// Each node points its children back at itself, so once every node's callback has run,
			/// all parent links are restored.
			/// </summary>
			public void OnDeserialization(Object sender)
			{
				if (Left != null)
				{
					Left._Parent = this;
				}
				if (Right != null)
				{
					Right._Parent = this;
				}
			}
			#endregion
			#region ICloneable Members
			object ICloneable.Clone()
			{
				return Clone(false);
			}
			public Node Clone()
			{
				return Clone(false);
			}
			public virtual Node Clone(bool deepClone)
			{
				Node clone = new Node();
				CloneTo(clone, deepClone);
				return clone;
			}
			/// <summary>
			/// Key and data are cloned only when deepClone is set and they implement ICloneable.
			/// Children are cloned recursively and assigned through the setters, which set their
			/// parents to the clone.
			/// </summary>
			protected virtual void CloneTo(Node clone, bool deepClone)
			{
				object key = _Key;
				object data = _Data;
				if (deepClone)
				{
					if (key is ICloneable)
					{
						key = ((ICloneable)key).Clone();
					}
					if (data is ICloneable)
					{
						data = ((ICloneable)data).Clone();
					}
				}
				clone._Key = key;
				clone._Data = data;
				if (_Left != null)
				{
					clone.Left = _Left.Clone(deepClone);
				}
				if (_Right != null)
				{
					clone.Right = _Right.Clone(deepClone);
				}
			}
			#endregion
		}
		/// <summary>
		/// Walks keys in order through GetNext and keeps the tree's version from construction; each
		/// member throws once the tree's version differs.
		/// </summary>
		protected class BinaryTreeEnumerator: IDictionaryEnumerator
		{
			// Member variables
			private BinaryTree _Tree;
			private IFilter _Filter;
			private long _Version;
			private bool _IsReset;
			private BinaryTree.Node _Node;
			// Public constructors
			public BinaryTreeEnumerator(BinaryTree tree)
			{
				if (tree == null)
				{
					throw new ArgumentNullException("tree");
				}
				this._Tree = tree;
				this._Version = tree.Version;
				this._Filter = null;
				// Reset only marks the start; the first MoveNext positions on the leftmost node.
				Reset();
			}
			public BinaryTreeEnumerator(BinaryTree tree, IFilter filter): this(tree)
			{
				if (filter == null)
				{
					throw new ArgumentNullException("filter");
				}
				// Set after the chained constructor has already run Reset, which does not read the
				// filter.
				this._Filter = filter;
			}
			// Public methods from IEnumerator
			public void Reset()
			{
				if (this._Tree.Version != this._Version)
				{
					throw new InvalidOperationException("Binary tree that this enumerator works on has been changed");
				}
				this._Node = null;
				this._IsReset = true;
			}
			public object Current
			{
				get
				{
					if (this._Tree.Version != this._Version)
					{
						throw new InvalidOperationException("Binary tree that this enumerator works on has been changed");
					}
					return this._Node.Key;
				}
			}
			public bool MoveNext()
			{
				if (this._Tree.Version != this._Version)
				{
					throw new InvalidOperationException("Binary tree that this enumerator works on has been changed");
				}
				if (this._IsReset)
				{
					this._IsReset = false;
					this._Node = this._Tree.Root;
					if (this._Node != null)
					{
						this._Node = this._Node.GetFirstInSubtree();
					}
				}
				else
				{
					this._Node = this._Node.GetNext();
				}
				// Skips ahead until a node's key matches or the walk ends; the filter sees keys
				// only.
				if (this._Filter != null)
				{
					while (this._Node != null && !this._Filter.Match(this._Node.Key))
					{
						this._Node = this._Node.GetNext();
					}
				}
				return this._Node != null;
			}
			// Public methods from IDictionaryEnumerator
			public object Key
			{
				get
				{
					if (this._Tree.Version != this._Version)
					{
						throw new InvalidOperationException("Binary tree that this enumerator works on has been changed");
					}
					return this._Node.Key;
				}
			}
			public object Value
			{
				get
				{
					if (this._Tree.Version != this._Version)
					{
						throw new InvalidOperationException("Binary tree that this enumerator works on has been changed");
					}
					return this._Node.Data;
				}
			}
			public DictionaryEntry Entry
			{
				get
				{
					if (this._Tree.Version != this._Version)
					{
						throw new InvalidOperationException("Binary tree that this enumerator works on has been changed");
					}
					return new DictionaryEntry(this._Node.Key, this._Node.Data);
				}
			}
		}
	}
}
