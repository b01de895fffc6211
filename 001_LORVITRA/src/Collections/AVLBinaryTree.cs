/*
 * Keeps a BinaryTree height-balanced as an AVL tree: each AVLNode caches the height of its
 * subtree, and the base class's add, child-removed and repositioned hooks pass the affected node
 * to AdjustDepth. AdjustDepth climbs toward the root, recomputing heights. Where a node's two
 * subtree heights differ by two, it picks a single or double rotation from the signs of the node's
 * Balance and its taller child's Balance. Rotations relink nodes through Unlink, the Left/Right
 * setters and Attach, then recompute cached heights from the bottom up. Heights are not
 * serialized, so they are rebuilt after deserialization.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Serialization;

namespace LORVITRA.Collections
{
	/// <summary>
	/// Shares the base tree's comparer and node storage; the casts in the hooks and rotations
	/// depend on every node being an AVLNode, which CreateNode guarantees.
	/// </summary>
	[Serializable]
	public class AVLBinaryTree: BinaryTree, IDeserializationCallback, ICloneable
	{
		// Public constructors
		public AVLBinaryTree(IComparer keyComparer): base(keyComparer)
		{
		}
		/// <summary>
		/// System.Collections.Comparer orders strings by the given culture's rules and other keys
		/// through IComparable.
		/// </summary>
		public AVLBinaryTree(CultureInfo culture): this(new Comparer(culture))
		{
		}
		public AVLBinaryTree(): this(CultureInfo.CurrentCulture)
		{
		}
		// Protected methods               
		protected override Node CreateNode(object key, object data)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			return new AVLNode(key, data);
		}
		/// <summary>
		/// Runs after the base hook has counted the node. A new leaf has depth 0 until AdjustDepth
		/// sets it to 1 and walks up, rotating the first ancestor whose subtrees differ in height
		/// by two.
		/// </summary>
		protected override void OnAfterNodeAdded(Node node)
		{
			base.OnAfterNodeAdded(node);
			AVLNode avlNode = (AVLNode)node;
			AdjustDepth(avlNode);
		}
		/// <summary>
		/// Remove calls this with the removed node's former parent, whose subtree may have shrunk.
		/// </summary>
		protected override void OnChildRemoved(Node node)
		{
			base.OnChildRemoved(node);
			AVLNode avlNode = (AVLNode)node;
			// Clear the stored depth so AdjustDepth recomputes it and continues up the path.
			avlNode.Depth = 0;
			AdjustDepth(avlNode);
		}
		/// <summary>
		/// Remove calls this for each former child of the removed node; the child now hangs
		/// elsewhere, so its height and its ancestors' heights must be checked.
		/// </summary>
		protected override void OnAfterRepositioned(Node node)
		{
			base.OnAfterRepositioned(node);
			AVLNode avlNode = (AVLNode)node;
			// Clear the stored depth so AdjustDepth recomputes it and continues up the path.
			avlNode.Depth = 0;
			AdjustDepth(avlNode);
		}
		/// <summary>
		/// Walks towards the root; it stops early once a node's stored depth already matches and
		/// the node is balanced, since no ancestor can then change.
		/// </summary>
		protected void AdjustDepth(AVLNode node)
		{
			while (node != null)
			{
				int leftDepth = DepthOf((AVLNode)node.Left);
				int rightDepth = DepthOf((AVLNode)node.Right);
				// Depth counts the nodes on the longest downward path, with an empty subtree at 0:
				// a leaf is 1, and a node whose children have depths 2 and 1 is 3.
				int depth = Math.Max(leftDepth, rightDepth) + 1;
				if (node.Depth == depth && Math.Abs(leftDepth - rightDepth) <= 1)
				{
					break;
				}
				node.Depth = depth;
				// A height difference of 2 triggers a rotation; the walk continues from the parent
				// of the new subtree root the rotation returns.
				if (Math.Abs(leftDepth - rightDepth) > 1)
				{
					// A taller left side means a negative Balance, which RotateRight handles; for
					// example, left 3 and right 1 give Balance -2.
					if (leftDepth > rightDepth)
					{
						node = RotateRight(node);
					}
					else
					{
						node = RotateLeft(node);
					}
				}
				node = (AVLNode)node.Parent;
			}
		}
		// Private methods
		private AVLNode RotateLeft(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// The right subtree is two taller here. If the right child leans right or is level
			// (Balance >= 0), one rotation suffices; if it leans left, its left child must be
			// lifted by a double rotation.
			if (node.Balance > 0 && ((AVLNode)node.Right).Balance >= 0)
			{
				return RotateLeftLeft(node);
			}
			if (node.Balance > 0 && ((AVLNode)node.Right).Balance < 0)
			{
				return RotateLeftRight(node);
			}
			throw new Exception("Invalid case");
		}
		private AVLNode RotateRight(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Mirror of RotateLeft for a left-heavy node: a left child with Balance <= 0 gets a
			// single rotation, and one with Balance > 0 gets a double rotation.
			if (node.Balance < 0 && ((AVLNode)node.Left).Balance <= 0)
			{
				return RotateRightRight(node);
			}
			if (node.Balance < 0 && ((AVLNode)node.Left).Balance > 0)
			{
				return RotateRightLeft(node);
			}
			throw new Exception("Invalid case");
		}
		private AVLNode RotateLeftLeft(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Single left rotation: the right child becomes the subtree root, and the node becomes
			// its left child, taking over the right child's former left subtree. Every link is
			// captured first because Unlink clears them.
			Node left = node.Left;
			Node right = node.Right;
			Node rightLeft = right.Left;
			Node rightRight = right.Right;
			Node parent = node.Parent;
			// Unlink empties the node's child slots and the parent's slot pointing at it. Clearing
			// node.Right also drops right's back-link, so the setters below leave no stale parent
			// pointers.
			node.Unlink();
			right.Unlink();
			node.Left = left;
			node.Right = rightLeft;
			right.Left = node;
			right.Right = rightRight;
			// Attach chooses the side by comparing keys and finds the slot free because
			// node.Unlink emptied it; with no parent, the new subtree root becomes the tree root.
			if (parent != null)
			{
				parent.Attach(right, KeyComparer);
			}
			else
			{
				Root = right;
			}
			// Order matters: node is now a child of right, so its height must be current before
			// right's height is derived from it.
			node.CalculateDepth();
			((AVLNode)right).CalculateDepth();
			return (AVLNode)right;
		}
		private AVLNode RotateLeftRight(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Double rotation for a right-heavy node whose right child leans left: that child's
			// left child rises to the top, with node on its left and right on its right, and its
			// two subtrees are shared out to them. For example, 1 with right child 3, which has
			// left child 2, ends as 2 with children 1 and 3.
			Node left = node.Left;
			Node right = node.Right;
			Node rightLeft = right.Left;
			Node rightRight = right.Right;
			Node rightLeftLeft = rightLeft.Left;
			Node rightLeftRight = rightLeft.Right;
			Node parent = node.Parent;
			node.Unlink();
			right.Unlink();
			rightLeft.Unlink();
			node.Left = left;
			node.Right = rightLeftLeft;
			right.Left = rightLeftRight;
			right.Right = rightRight;
			rightLeft.Left = node;
			rightLeft.Right = right;
			if (parent != null)
			{
				parent.Attach(rightLeft, KeyComparer);
			}
			else
			{
				Root = rightLeft;
			}
			// The two lowered nodes are recomputed first, then the new top, which reads their
			// heights.
			node.CalculateDepth();
			((AVLNode)right).CalculateDepth();
			((AVLNode)rightLeft).CalculateDepth();
			return (AVLNode)rightLeft;
		}
		private AVLNode RotateRightLeft(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Mirror double rotation for a left-heavy node whose left child leans right: the left
			// child's right child becomes the top, with left on its left and node on its right.
			Node left = node.Left;
			Node right = node.Right;
			Node leftLeft = left.Left;
			Node leftRight = left.Right;
			Node leftRightLeft = leftRight.Left;
			Node leftRightRight = leftRight.Right;
			Node parent = node.Parent;
			node.Unlink();
			left.Unlink();
			leftRight.Unlink();
			node.Left = leftRightRight;
			node.Right = right;
			left.Left = leftLeft;
			left.Right = leftRightLeft;
			leftRight.Left = left;
			leftRight.Right = node;
			if (parent != null)
			{
				parent.Attach(leftRight, KeyComparer);
			}
			else
			{
				Root = leftRight;
			}
			node.CalculateDepth();
			((AVLNode)left).CalculateDepth();
			((AVLNode)leftRight).CalculateDepth();
			return (AVLNode)leftRight;
		}
		private AVLNode RotateRightRight(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Single right rotation: the left child rises, and node becomes its right child,
			// adopting the left child's former right subtree.
			Node left = node.Left;
			Node right = node.Right;
			Node leftLeft = left.Left;
			Node leftRight = left.Right;
			Node parent = node.Parent;
			node.Unlink();
			left.Unlink();
			node.Left = leftRight;
			node.Right = right;
			left.Left = leftLeft;
			left.Right = node;
			if (parent != null)
			{
				parent.Attach(left, KeyComparer);
			}
			else
			{
				Root = left;
			}
			node.CalculateDepth();
			((AVLNode)left).CalculateDepth();
			return (AVLNode)left;
		}
		/// <summary>
		/// A missing child counts as height 0, which makes a leaf 1 and lets Balance and
		/// AdjustDepth treat empty sides the same way.
		/// </summary>
		private static int DepthOf(AVLNode node)
		{
			if (node != null)
			{
				return node.Depth;
			}
			return 0;
		}
		/// <summary>
		/// Post-order walk, so each node's height is computed from children already rebuilt. It
		/// reads only Left and Right, not parent links.
		/// </summary>
		private void RecalculateDepthRecursive(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (node.Left != null)
			{
				RecalculateDepthRecursive((AVLNode)node.Left);
			}
			if (node.Right != null)
			{
				RecalculateDepthRecursive((AVLNode)node.Right);
			}
			node.CalculateDepth();
		}
		/// <summary>
		/// AVLNode writes no depth through GetObjectData, so nodes come back with depth 0; all
		/// heights are rebuilt after the base class recounts the nodes.
		/// </summary>
		public override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);
			if (Root != null)
			{
				RecalculateDepthRecursive((AVLNode)Root);
			}
		}
		object ICloneable.Clone()
		{
			return Clone(false);
		}
		public new AVLBinaryTree Clone()
		{
			return Clone(false);
		}
		/// <summary>
		/// An empty tree yields a fresh tree because the base CloneTo reads the root. Otherwise the
		/// base copies count, comparer and a cloned node tree; the virtual Node.Clone makes those
		/// nodes AVLNode with their depths copied.
		/// </summary>
		public new AVLBinaryTree Clone(bool deepClone)
		{
			if (this.Root != null)
			{
				AVLBinaryTree aVLBinaryTree = new AVLBinaryTree(base.KeyComparer);
				base.CloneTo(aVLBinaryTree, deepClone);
				return aVLBinaryTree;
			}
			return new AVLBinaryTree(base.KeyComparer);
		}
		// Protected classes
		[Serializable]
		protected class AVLNode: Node, ICloneable
		{
			// Member variables
			private int _Depth = 0;
			protected AVLNode(SerializationInfo info, StreamingContext context): base(info, context)
			{
			}
			protected AVLNode() : base()
			{
			}
			public AVLNode(Object key, Object data): base(key, data)
			{
			}
			// Properties
			public int Depth
			{
				get
				{
					return _Depth;
				}
				set
				{
					_Depth = value;
				}
			}
			/// <summary>
			/// Positive when the right subtree is taller: right depth 3 and left depth 1 give +2.
			/// </summary>
			public int Balance
			{
				get
				{
					int leftDepth = DepthOf((AVLNode)Left);
					int rightDepth = DepthOf((AVLNode)Right);
					return rightDepth - leftDepth;
				}
			}
			/// <summary>
			/// Uses the children's cached heights, so those must already be up to date.
			/// </summary>
			public void CalculateDepth()
			{
				_Depth = Math.Max(DepthOf((AVLNode)Left), DepthOf((AVLNode)Right)) + 1;
			}
			#region ICloneable Members
			public override Node Clone(bool deepClone)
			{
				AVLNode clone = new AVLNode();
				CloneTo(clone, deepClone);
				return clone;
			}
			public new AVLNode Clone()
			{
				return (AVLNode)Clone(false);
			}
			/// <summary>
			/// The base copies key, data and cloned children; depth is then copied so the clone
			/// needs no recomputation.
			/// </summary>
			protected override void CloneTo(Node clone, bool deepClone)
			{
				base.CloneTo(clone, deepClone);
				((AVLNode)clone)._Depth = this._Depth;
			}
			#endregion
		}
	}
}
