using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;


namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// Defines the base class for <see cref="IBrowsableTreeNode"/>s.
    /// </summary>
    public abstract class BrowsableTreeNode : TreeNode, IBrowsableTreeNode
    {
        /// <summary>
        /// Constructs an instance with a text.
        /// </summary>
        /// <param name="text">The text to show in the node.</param>
        protected BrowsableTreeNode(string text)
            : base(text)
        { }

        /// <inheritdoc />
        public new virtual IBrowsableTreeNode Parent
        {
            // The parent is null when the node is a root or when its parent does not implement
            // IBrowsableTreeNode, since the cast uses "as".
            get { return base.Parent as IBrowsableTreeNode; }
        }

        /// <summary>
        /// Gets/sets the tree node state.
        /// </summary>
        public virtual NodeState State
        {
            // The default is the first NodeState member until a caller or subclass sets it.
            get;
            set;
        }

        /// <summary>
        /// Resets the tree node contents and state.
        /// </summary>
        public virtual void Reset()
        { }

        /// <inheritdoc />
        string IBrowsableTreeNode.Text
        {
            get
            {
                // Explicit implementation so callers through the interface reach the inherited
                // TreeNode text.
                return Text;
            }

            set
            {
                Text = value;
            }
        }

        /// <inheritdoc />
        void IBrowsableTreeNode.Expand()
        {
            // Forwards to TreeNode.Expand; without this explicit member the interface call would
            // have no target.
            Expand();
        }

        /// <inheritdoc />
        public abstract void OnBrowsingFinished(IEnumerable<object> results);
    }
}
