using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace DRAVEVIO.DriveStartup.Controls.Common
{
    /// <summary>
    /// A collection of <see cref="TreeGridViewNode" />
    /// </summary>
    public class TreeGridViewNodeCollection : IList<TreeGridViewNode>
    {
        /// <summary>
        /// The owner
        /// </summary>
        protected TreeGridViewNode Owner;
        /// <summary>
        /// The collection
        /// </summary>
        protected IList<TreeGridViewNode> Collection;


        #region IList<TreeGridViewNode> members

        /// <summary>
        /// Gets the number of elements contained in the <see cref="TreeGridViewNodeCollection"/>.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public virtual int Count
        {
            get { return Collection.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="TreeGridViewNodeCollection"/> is read-only.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsReadOnly
        {
            get { return Collection.IsReadOnly; }
        }

        /// <summary>
        /// Only code inside this assembly can create the collection; it starts empty and stores its
        /// nodes in a List.
        /// </summary>
        internal TreeGridViewNodeCollection(TreeGridViewNode parent)
        {
            Collection = new List<TreeGridViewNode>();
            Owner = parent;
        }


        /// <summary>
        /// Inserts a node in the collection at the specified position.
        /// </summary>
        /// <example>
        /// <code lang="C#">
        /// // This piece of code inserts a node as the first child
        /// TreeGridViewNode root = new TreeGridViewNode("ROOT");
        /// root.Nodes.Insert(0, new TreeGridViewNode("ROOT2.0"));
        /// </code>
        /// </example>
        /// <param name="index">The node position.</param>
        /// <param name="node">The node.</param>
        public virtual void Insert(int index, TreeGridViewNode node)
        {
            Collection.Insert(index, node);
            OnNodeInserted(index, node);
        }

        /// <summary>
        /// Adds a node at the end of the collection.
        /// </summary>
        /// <example>
        /// <code lang="C#">
        /// // This piece of code adds 3 nodes as children
        /// TreeGridViewNode root = new TreeGridViewNode("ROOT");
        /// root.Nodes.Add(new TreeGridViewNode("Child1"));
        /// root.Nodes.Add(new TreeGridViewNode("Child2"));
        /// root.Nodes.Add(new TreeGridViewNode("Child3"));
        /// root.Nodes[0].Nodes.Add(new TreeGridViewNode("GRANDCHILD"));
        /// </code>
        /// </example>
        /// <param name="node">The node.</param>
        public virtual void Add(TreeGridViewNode node)
        {
            // Appending inserts at Count, so every added node goes through Insert and gets its
            // parent link set by OnNodeInserted.
            Insert(Count, node);
        }

        /// <summary>
        /// Removes the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        public virtual bool Remove(TreeGridViewNode node)
        {
            // Only the first matching occurrence is removed; when the node is not found nothing
            // changes and false is returned.
            int index = IndexOf(node);
            if (index >= 0)
            {
                RemoveAt(index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a new node having the specified data.
        /// </summary>
        /// <example>
        /// <code lang="C#">
        /// // This piece of code adds 3 nodes as children
        /// TreeGridViewNode root = new TreeGridViewNode("ROOT");
        /// root.Nodes.Add("Child1");
        /// root.Nodes.Add("Child2");
        /// root.Nodes.Add("Child3");
        /// root.Nodes[0].Nodes.Add("GRANDCHILD");
        /// </code>
        /// </example>
        /// <param name="text">The text.</param>
        /// <returns>The newly created node.</returns>
        public virtual TreeGridViewNode Add(string text)
        {
            TreeGridViewNode node = new TreeGridViewNode(text);
            Add(node);
            return node;
       }

        /// <summary>
        /// Adds the range specified nodes to the collection.
        /// </summary>
        /// <example>
        /// <code lang="C#">
        /// // This piece of code adds a list of nodes as children
        /// TreeGridViewNode[] items = { new TreeGridViewNode("CHILD1"), new TreeGridViewNode("CHILD2") };
        /// TreeGridViewNode root = new TreeGridViewNode("ROOT");
        /// root.Nodes.AddRange(items);
        /// </code>
        /// </example>
      /// <param name="collection">The collection which contains <see cref="TreeGridViewNode" />s to add.</param>
        public virtual void AddRange(IEnumerable collection)
        {
            // Every element is cast to TreeGridViewNode, so an element of any other type throws
            // InvalidCastException, and the nodes added before it remain in the collection.
            foreach (TreeGridViewNode node in collection)
                Add(node);
        }

        /// <summary>
        /// Determines whether the <see cref="TreeGridViewNodeCollection"/> contains a specific node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>
        /// <c>true</c> if the specified node is found; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool Contains(TreeGridViewNode node)
        {
            return Collection.Contains(node);
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns>
        /// The element at the specified index.
        /// </returns>
        public virtual TreeGridViewNode this[int index]
        {
            get { return Collection[index]; }
            // Assigning through the indexer replaces the stored node: the old node goes through
            // OnNodeRemoved and the new one through OnNodeInserted, so parent links are updated.
            set
            {
                TreeGridViewNode old = Collection[index];
                Collection[index] = value;
                OnNodeRemoved(old);
                OnNodeInserted(index, value);
            }
        }

        /// <summary>
        /// Determines the index of a specific node in the <see cref="TreeGridViewNodeCollection"/>.
        /// </summary>
        /// <param name="item">The node.</param>
        /// <returns>
        /// The index of node if found; otherwise, -1.
        /// </returns>
        public virtual int IndexOf(TreeGridViewNode item)
        {
            return Collection.IndexOf(item);
        }

        /// <summary>
        /// Removes the node at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the node to remove.</param>
        public virtual void RemoveAt(int index)
        {
            // The node is read before it leaves the list so OnNodeRemoved can still reach it and
            // clear its parent; an index out of range throws here and nothing is changed.
            TreeGridViewNode node = this[index];
            Collection.RemoveAt(index);
            OnNodeRemoved(node);
        }

        /// <summary>
        /// Removes all elements from the <see cref="TreeGridViewNodeCollection"/>.
        /// </summary>
        public virtual void Clear()
        {
            // Removal runs from the last index down so the indexes still to visit don't shift;
            // each node goes through RemoveAt, so every removed child has its parent link cleared.
            for (int i = Count - 1; i >= 0; i--)
                RemoveAt(i);
        }

        /// <summary>
        /// Copies the elements of the <see cref="TreeGridViewNodeCollection"/> to an <see cref="System.Array"/>, starting at a particular <see cref="System.Array"/> index.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public virtual void CopyTo(TreeGridViewNode [] array, int arrayIndex)
        {
            Collection.CopyTo(array, arrayIndex);
        }

        #endregion

        /// <summary>
        /// Hook run after every insert; overrides should keep setting the parent so that each node
        /// in this collection points back to the owning node.
        /// </summary>
        protected virtual void OnNodeInserted(int index, TreeGridViewNode node)
        {
            // The owner passed to the constructor becomes the parent; it can be null, in which
            // case the inserted node ends up with no parent.
            node.Parent = Owner;
        }

        protected virtual void OnNodeRemoved(TreeGridViewNode node)
        {
            // A node that has been removed no longer refers to this collection's owner.
            node.Parent = null;
        }

        #region IEnumerable<TreeGridViewNode> Members

        public virtual IEnumerator<TreeGridViewNode> GetEnumerator()
        {
            return Collection.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
