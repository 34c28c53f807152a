using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls.Api.Parameters
{
    /// <summary>
    /// State of the node
    /// </summary>
    public enum NodeState
    {
        /// <summary>
        /// Node is not browsed
        /// </summary>
        NotBrowsed,
        /// <summary>
        /// Node is currently browsing
        /// </summary>
        Browsing,
        /// <summary>
        /// Node is loaded
        /// </summary>
        Browsed
    }
    /// <summary>
    /// Browsing node.
    /// </summary>
    public interface IBrowsableTreeNode
    {
        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        IBrowsableTreeNode Parent { get; }
        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        NodeState State { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        string Text { get; set; }
        /// <summary>
        /// Expands this instance.
        /// </summary>
        void Expand();
        /// <summary>
        /// Called when [browsing is finished].
        /// </summary>
        /// <param name="results">The results.</param>
        void OnBrowsingFinished(IEnumerable<object> results);
        /// <summary>
        /// Resets this instance.
        /// </summary>
        void Reset();
    }
}
