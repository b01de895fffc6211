using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Serialization;

namespace LORVITRA.Collections
{
	/// <summary>
	/// AVL tree: after each insertion or removal, depths are updated up the path and rotations keep
	/// every node's subtree heights within 1 of each other.
	/// </summary>
	[Serializable]
	public class AVLBinaryTree: BinaryTree, IDeserializationCallback, ICloneable
	{
		// Public constructors
		public AVLBinaryTree(IComparer keyComparer): base(keyComparer)
		{
		}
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
		protected override void OnAfterNodeAdded(Node node)
		{
			base.OnAfterNodeAdded(node);
			AVLNode node2 = (AVLNode)node;
			// Depth is fixed up only after base has linked the node and counted it, so the parent
			// chain is in place.
			AdjustDepth(node2);
		}
		protected override void OnChildRemoved(Node node)
		{
			base.OnChildRemoved(node);
			AVLNode aVLNode = (AVLNode)node;
			// Clear the stored depth so AdjustDepth recomputes it and continues up the path.
			aVLNode.Depth = 0;
			AdjustDepth(aVLNode);
		}
		protected override void OnAfterRepositioned(Node node)
		{
			base.OnAfterRepositioned(node);
			AVLNode aVLNode = (AVLNode)node;
			// Clear the stored depth so AdjustDepth recomputes it and continues up the path.
			aVLNode.Depth = 0;
			AdjustDepth(aVLNode);
		}
		/// <summary>
		/// Walks towards the root; it stops early once a node's stored depth already matches and
		/// the node is balanced, since no ancestor can then change.
		/// </summary>
		protected void AdjustDepth(AVLNode node)
		{
			while (node != null)
			{
				int num = DepthOf((AVLNode)node.Left);
				int num2 = DepthOf((AVLNode)node.Right);
				int num3 = Math.Max(num, num2) + 1;
				if (node.Depth == num3 && Math.Abs(num - num2) <= 1)
				{
					break;
				}
				node.Depth = num3;
				// A height difference of 2 triggers a rotation; the walk continues from the parent
				// of the new subtree root the rotation returns.
				if (Math.Abs(num - num2) > 1)
				{
					if (num > num2)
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
			// Balance is right depth minus left depth; a right child leaning left needs the double
			// rotation.
			if (node.Balance > 0 && ((AVLNode)node.Right).Balance >= 0)
			{
				return RotateLeftLeft(node);
			}
			if (node.Balance > 0 && ((AVLNode)node.Right).Balance < 0)
			{
				return RotateLeftRight(node);
			}
			// Reached only if AdjustDepth asked for a rotation that the balances do not justify.
			throw new Exception("Invalid case");
		}
		private AVLNode RotateRight(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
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
			Node node2 = node;
			Node left = node2.Left;
			Node right = node2.Right;
			Node left2 = right.Left;
			Node right2 = right.Right;
			Node parent = node2.Parent;
			// Both nodes are unlinked first so that Attach finds an empty slot in the parent;
			// Attach throws on an occupied one.
			node2.Unlink();
			right.Unlink();
			node2.Left = left;
			node2.Right = left2;
			right.Left = node2;
			right.Right = right2;
			if (parent != null)
			{
				parent.Attach(right, KeyComparer);
			}
			else
			{
				Root = right;
			}
			((AVLNode)node2).CalculateDepth();
			((AVLNode)right).CalculateDepth();
			return (AVLNode)right;
		}
		private AVLNode RotateLeftRight(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			Node node2 = node;
			Node left = node2.Left;
			Node right = node2.Right;
			Node left2 = right.Left;
			Node right2 = right.Right;
			Node left3 = left2.Left;
			Node right3 = left2.Right;
			Node parent = node2.Parent;
			node2.Unlink();
			right.Unlink();
			left2.Unlink();
			node2.Left = left;
			node2.Right = left3;
			right.Left = right3;
			right.Right = right2;
			left2.Left = node2;
			left2.Right = right;
			if (parent != null)
			{
				parent.Attach(left2, KeyComparer);
			}
			else
			{
				Root = left2;
			}
			((AVLNode)node2).CalculateDepth();
			((AVLNode)right).CalculateDepth();
			((AVLNode)left2).CalculateDepth();
			return (AVLNode)left2;
		}
		private AVLNode RotateRightLeft(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			Node node2 = node;
			Node left = node2.Left;
			Node right = node2.Right;
			Node left2 = left.Left;
			Node right2 = left.Right;
			Node left3 = right2.Left;
			Node right3 = right2.Right;
			Node parent = node2.Parent;
			node2.Unlink();
			left.Unlink();
			right2.Unlink();
			node2.Left = right3;
			node2.Right = right;
			left.Left = left2;
			left.Right = left3;
			right2.Left = left;
			right2.Right = node2;
			if (parent != null)
			{
				parent.Attach(right2, KeyComparer);
			}
			else
			{
				Root = right2;
			}
			((AVLNode)node2).CalculateDepth();
			((AVLNode)left).CalculateDepth();
			((AVLNode)right2).CalculateDepth();
			return (AVLNode)right2;
		}
		private AVLNode RotateRightRight(AVLNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			Node node2 = node;
			Node left = node2.Left;
			Node right = node2.Right;
			Node left2 = left.Left;
			Node right2 = left.Right;
			Node parent = node2.Parent;
			node2.Unlink();
			left.Unlink();
			node2.Left = right2;
			node2.Right = right;
			left.Left = left2;
			left.Right = node2;
			if (parent != null)
			{
				parent.Attach(left, KeyComparer);
			}
			else
			{
				Root = left;
			}
			((AVLNode)node2).CalculateDepth();
			((AVLNode)left).CalculateDepth();
			return (AVLNode)left;
		}
		private static int DepthOf(AVLNode node)
		{
			if (node != null)
			{
				return node.Depth;
			}
			return 0;
		}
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
		public override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);
			if (Root != null)
			{
				// Depth is not part of the serialized node data, so it is rebuilt bottom-up after
				// loading.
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
			/// Positive when the right subtree is deeper; a missing child counts as depth 0.
			/// </summary>
			public int Balance
			{
				get
				{
					int num = DepthOf((AVLNode)Left);
					int num2 = DepthOf((AVLNode)Right);
					return num2 - num;
				}
			}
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
			protected override void CloneTo(Node clone, bool deepClone)
			{
				base.CloneTo(clone, deepClone);
				((AVLNode)clone)._Depth = this._Depth;
			}
			#endregion
		}
	}
}
