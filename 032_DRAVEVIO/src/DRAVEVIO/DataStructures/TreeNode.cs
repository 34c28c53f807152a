/*
 * Holds one value in a tree of nodes linked to their parent and siblings, with the children kept
 * in a collection created for this node. An explicit Dispose tears down the subtree: children are
 * disposed recursively and then cleared, a disposable Tag is disposed, and the links and value are
 * cleared. The finalizer only marks the node disposed.
 */
using System;
using System.Linq;

namespace DRAVEVIO.DataStructures
{
    public class TreeNode<T> : IDisposable
    {
        bool disposed;

        public TreeNode(T value)
        {
            this.Value = value;
            this.ChildNodes = new TreeNodeCollection<T>(this);
        }

        ~TreeNode()
        {
            Dispose(false);
        }

        public TreeNodeCollection<T> ChildNodes { get; internal set; }
        /// <summary>
        /// Read from ChildNodes on every access rather than stored.
        /// </summary>
        public TreeNode<T> FirstChild => ChildNodes.FirstOrDefault();
        public int Index { get; internal set; }
        public TreeNode<T> Next { get; internal set; }
        public TreeNode<T> Parent { get; internal set; }
        public TreeNode<T> Previous { get; internal set; }
        public object Tag { get; set; }
        public T Value { get; internal set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Each child disposes its own children first, so the whole subtree below this node
                // is torn down depth-first.
                foreach (TreeNode<T> node in ChildNodes)
                {
                    node.Dispose();
                }

                ChildNodes.Clear();

                if (Tag is IDisposable d)
                {
                    d.Dispose();
                }

                Tag = null;
                Next = null;
                Previous = null;
                Parent = null;
                Value = default(T);
            }

            // Set on the finalizer path as well, so any later Dispose call returns at once.
            disposed = true;
        }
    }
}
