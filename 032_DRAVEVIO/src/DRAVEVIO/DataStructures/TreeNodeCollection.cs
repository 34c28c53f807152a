/*
 * Holds the ordered children of one tree node. Adding a node appends it, links it after the
 * previous last child through Next and Previous, and sets its Parent to the owning node. Clear and
 * Remove dispose the nodes they take out, so the collection owns its children.
 */
using System.Collections;
using System.Collections.Generic;

namespace DRAVEVIO.DataStructures
{
    public class TreeNodeCollection<T> : ICollection<TreeNode<T>>
    {
        private List<TreeNode<T>> nodes;
        private TreeNode<T> owner;

        /// <summary>
        /// Takes the node whose children this holds; capacity 0 keeps leaf nodes from allocating a
        /// backing array.
        /// </summary>
        internal TreeNodeCollection(TreeNode<T> parent)
        {
            nodes = new List<TreeNode<T>>(0);
            owner = parent;
        }
        
        protected internal ICollection<TreeNode<T>> InnerList => nodes;
        public TreeNode<T> this[int index] => nodes[index];

        /// <summary>
        /// Wraps the value in a new node, links it through the other Add and returns it.
        /// </summary>
        public TreeNode<T> Add(T item)
        {
            TreeNode<T> treeNode = new TreeNode<T>(item);
            this.Add(treeNode);
            return treeNode;
        }

        public int Count => nodes.Count;
        public bool IsReadOnly => false;

        public void Add(TreeNode<T> item)
        {
            // Sibling links and Index are set only when an earlier child exists; e.g. a third node
            // gets Index 2 and follows nodes[1].
            if (nodes.Count > 0)
            {
                nodes[nodes.Count - 1].Next = item;
                item.Previous = nodes[nodes.Count - 1];
                item.Index = nodes.Count;
            }

            item.Parent = owner;
            nodes.Add(item);
        }

        public void Clear()
        {
            foreach (TreeNode<T> node in nodes)
                node.Dispose();
            nodes.Clear();
        }

        public bool Contains(TreeNode<T> item)
        {
            return nodes.Contains(item);
        }

        public void CopyTo(TreeNode<T>[] array, int arrayIndex)
        {
            nodes.CopyTo(array, arrayIndex);
        }

        public bool Remove(TreeNode<T> item)
        {
            bool removed = nodes.Remove(item);
            if (removed)
                item.Dispose();
            return removed;
        }

        public IEnumerator<TreeNode<T>> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator) nodes.GetEnumerator();
        }
    }
}
