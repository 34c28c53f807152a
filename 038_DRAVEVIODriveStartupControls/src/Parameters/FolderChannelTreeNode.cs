using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Common;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// TreeNode for the Folder and Channel;
    /// displays the children accordingly upon the Expand/Collapse
    /// </summary>
    internal class FolderChannelTreeNode : BrowsableTreeNode<Folder>
    {
        public FolderChannelTreeNode(string name) : base(new Folder { Name = name })
        {
        }


        private ContextMenuStrip _GroupContextMenu;

        public virtual ContextMenuStrip GroupContextMenu
        {
            get { return _GroupContextMenu; }
            set { _GroupContextMenu = value; }
        }

        public override bool IsFolderNode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only string results become group nodes; other result types are skipped. Nothing is added
        /// when the node has no Nodes collection or is not yet in a grid.
        /// </summary>
        public override void OnBrowsingFinished(IEnumerable<object> results)
        {
            if ((Nodes == null) || (Grid == null))
            {
                return;
            }
            if (results != null)
            {
                results.OfType<string>().ForEach(a =>
                {
                    FolderGroupTreeNode group = new FolderGroupTreeNode(a);
                    // Each group shares this node's context menu instance as set when browsing
                    // finishes; later changes to GroupContextMenu do not reach groups already
                    // created.
                    group.ContextMenuStrip = GroupContextMenu;
                    Nodes.Add(group);
                });
            }
            //This lines are important to call because results are sometimes empty, no Add method was called, however name is set, that is why invalidate needs to be uncovered
            Grid?.InvalidateNode(this);
        }

        public override void Reset()
        {
            // Restores the drive icon before the base reset runs.
            Image = ImageResources.Drive;
            base.Reset();
        }
    }
}
