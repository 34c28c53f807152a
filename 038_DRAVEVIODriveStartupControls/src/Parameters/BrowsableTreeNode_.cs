using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Common;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// Defines the base class for <see cref="IBrowsableTreeNode"/>s.
    /// </summary>
    public abstract class BrowsableTreeNode<T> : ValueTreeGridViewNode<T>, IBrowsableTreeNode
    {
        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="value">The value to associate with this node.</param>
        protected BrowsableTreeNode(T value)
            : base(value)
        { }

        /// <inheritdoc />
        public new virtual IBrowsableTreeNode Parent
        {
            // A root node, or one whose parent is not browsable, reports a null parent.
            get { return base.Parent as IBrowsableTreeNode; }
        }

        /// <inheritdoc />
        public virtual NodeState State
        {
            get;
            set;
        }

        /// <inheritdoc />
        public virtual void Reset()
        {
            // Collapse first so the view does not show children while they are cleared.
            Collapse();
            State = NodeState.NotBrowsed;
            // Children are removed last, after the state says the node must be browsed again.
            Nodes.Clear();
        }

        /// <inheritdoc />
        public abstract void OnBrowsingFinished(IEnumerable<object> results);
    }
}
