/*
 * Lets the caller choose each tree node's text colour while it is drawn, with a separate colour
 * for a selected node when the tree lacks focus. The constructor stores both colour functions,
 * turns on owner-drawn text unless the tree already draws its own nodes, and subscribes to
 * DrawNode. Dispose unsubscribes and drops the references.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public class DisabledTreeViewColorChanger : IDisposable
    {
        private Func<TreeNode, Color> getNoSelectionFront;
        private Func<TreeNode, Color> getSelectionFrontColor;
        readonly bool originalOwnerDrawnMethod;
        TreeView treeView;
        /// <summary>Every node keeps the tree's text colour, selected or not.</summary>
        public DisabledTreeViewColorChanger(TreeView treeView) : this(treeView, node => treeView.ForeColor, node => treeView.ForeColor)
        {
        }

        public DisabledTreeViewColorChanger(TreeView treeView, Func<TreeNode, Color> getNoSelectionFront, Func<TreeNode, Color> getSelectionFrontColor)
        {
            this.treeView = treeView;
            this.getNoSelectionFront = getNoSelectionFront;
            this.getSelectionFrontColor = getSelectionFrontColor;
            // Remembered so OnDrawNode leaves painting to the tree's existing owner-draw code
            // instead of requesting default drawing.
            originalOwnerDrawnMethod =  treeView.DrawMode == TreeViewDrawMode.OwnerDrawText || treeView.DrawMode == TreeViewDrawMode.OwnerDrawAll;
            if (!originalOwnerDrawnMethod) treeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
            // Keeps the selection visible after focus leaves, which is the only case where the
            // selection colour applies.
            treeView.HideSelection = false;
            treeView.DrawNode -= OnDrawNode;
            treeView.DrawNode += OnDrawNode;
        }

        public void Dispose()
        {
            getSelectionFrontColor = null;

            getNoSelectionFront = null;

            if (treeView != null)
            {
                treeView.DrawNode -= OnDrawNode;
            }
            treeView = null;
        }


        protected void OnDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Example: a selected node in an unfocused tree gets getSelectionFrontColor, while a
            // focused or unselected node gets getNoSelectionFront.
            if ((e.State & TreeNodeStates.Selected) != 0 && !treeView.Focused)
            {
                e.Node.ForeColor = getSelectionFrontColor(e.Node);
            }
            else
            {
                e.Node.ForeColor = getNoSelectionFront(e.Node);
            }
            if (originalOwnerDrawnMethod) return;

            // Has the control paint the node itself, using the ForeColor set above.
            e.DrawDefault = true;
        }
    }
}
