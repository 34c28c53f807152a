/*
 * Treats the tree's top-level collection as the start of a sibling chain and visits nodes in
 * preorder, following each node's FirstChild link before its Next link.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace DRAVEVIO.DataStructures
{
    public class Tree<T> : TreeNodeCollection<T>
    {
        public Tree() : base(null) {}

        public void TraversePreorder(Action<TreeNode<T>> action)
        {
            TreeNode<T> rootNode = InnerList.FirstOrDefault();
            if (rootNode != null)
            {
                TraversePreorderInternal(rootNode, action);
            }
        }

        public static void TraversePreorderInternal(TreeNode<T> tNode, Action<TreeNode<T>> action)
        {
            action(tNode);

            if (tNode.FirstChild != null)
            {
                TraversePreorderInternal(tNode.FirstChild, action);
            }

            // Siblings are reached by recursing through Next, so stack depth grows with the number
            // of siblings as well as with tree depth.
            if (tNode.Next != null)
            {
                TraversePreorderInternal(tNode.Next, action);
            }
        }
    }
}
