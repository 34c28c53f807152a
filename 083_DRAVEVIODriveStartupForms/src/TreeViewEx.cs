/*
 * Extends the WinForms tree view with a multi-node selection that it keeps itself: chosen nodes
 * are held in a list and painted in highlight colours, while the native single selection is mostly
 * cleared or cancelled. OnBeforeSelect sorts each native selection attempt by keyboard, mouse or
 * code and by the Ctrl and Shift keys, and OnAfterSelect then adds the node to the list.
 * Selections made from code pass only when a one-shot flag has been set by the SelectedNode or
 * SelectedNodes setters or by a right-click. Focus changes repaint the listed nodes, the Delete
 * key removes them through a cancellable event, and helpers find nodes by text or path and compare
 * depths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Security.Permissions;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Forms
{
    [ToolboxBitmap(typeof (TreeView))]
    public class TreeViewEx : TreeView
    {
        #region Vars

        /// <summary>
        /// Raised from WndProc when the control reports a node being deleted, before the message
        /// reaches the base handler.
        /// </summary>
        public event TreeViewEventHandler AfterNodeRemove;
        /// <summary>
        /// Raised once per selected node when Delete is pressed; leaving Cancel false lets
        /// OnBeforeNodeRemove remove the node.
        /// </summary>
        public event TreeViewCancelEventHandler BeforeNodeRemove;

        /// <summary>
        /// Multi-selection set in the order nodes were added; the last entry counts as the current
        /// node for the SelectedNode getter and RestoreSelectedNode. No duplicate check is made on
        /// add.
        /// </summary>
        private ArrayList selectedNodes = new ArrayList();
        private bool enableMultiSelection = false;
        private bool enableKeyDeleting = false;
        /// <summary>
        /// Governs CanSelectNode: AtTheSameLevel and WithTheSameTag compare a candidate with
        /// lastSelectedNode; other modes accept any node that is not already selected.
        /// </summary>
        private ESelectionMode selectionMode;
        /// <summary>
        /// Anchor for Shift-click ranges and for the SelectionMode checks; set by every SelectNode
        /// call.
        /// </summary>
        private TreeNode lastSelectedNode;
        /// <summary>
        /// One-shot pass for selections not made by keyboard or mouse: OnBeforeSelect cancels those
        /// unless this is true, and resets it on use.
        /// </summary>
        private bool allowSelect = false;
        /// <summary>
        /// Set when Shift plus a key moves onto a node already in the list, so the next
        /// OnAfterSelect does not add it a second time; cleared by that call.
        /// </summary>
        private bool skipAfterSelect = false;

        #endregion Vars

        #region Properties

        [Bindable(true), Category("MultiSelection Options"), Description(""), DefaultValue(false)]
        public bool EnableMultiSelection
        {
            get => enableMultiSelection;
            set => enableMultiSelection = value;
        }

        [Bindable(true), Category("MultiSelection Options"), Description(""), DefaultValue(ESelectionMode.All)]
        public ESelectionMode SelectionMode
        {
            get => selectionMode;
            set => selectionMode = value;
        }

        [DefaultValue(false)]
        public bool EnableKeyDeleting
        {
            get => enableKeyDeleting;
            set => enableKeyDeleting = value;
        }

        public TreeNode[] SelectedNodes
        {
            get
            {
                // ToArray returns a new array, so callers such as the Delete handler can remove
                // nodes while looping over it.
                if (enableMultiSelection)
                    return (TreeNode[]) selectedNodes.ToArray(typeof (TreeNode));
                else
                {
                    if (SelectedNode != null)
                        return new TreeNode[] {SelectedNode};
                    else
                        return new TreeNode[] {};
                }
            }
            set
            {
                // In single mode the list is used only as scratch space: nodes are gathered,
                // trimmed to the first, made the native selection and then the list is emptied
                // again.
                ClearSelection();

                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        TreeNode node = value[i];

                        if (enableMultiSelection)
                            SelectNode(node);
                        else
                            selectedNodes.Add(node);
                    }

                    // Example: value {A, B, C} without multi-selection leaves [A], so A becomes
                    // the native selection.
                    while (!enableMultiSelection && selectedNodes.Count > 1)
                        selectedNodes.RemoveAt(1);

                    if (!enableMultiSelection && selectedNodes.Count > 0)
                    {
                        // The native selection change here is neither keyboard nor mouse, so
                        // OnBeforeSelect would cancel it without this flag.
                        allowSelect = true;
                        RestoreSelectedNode();
                        selectedNodes.Clear();
                    }
                }
            }
        }

        public new TreeNode SelectedNode
        {
            get
            {
                if (enableMultiSelection)
                {
                    // The native selection wins; otherwise the most recently added list entry
                    // stands in, or null when the list is empty.
                    if (base.SelectedNode != null)
                        return base.SelectedNode;

                    return selectedNodes.Count > 0 ? (TreeNode) selectedNodes[selectedNodes.Count - 1] : null;
                }

                return base.SelectedNode;
            }
            set
            {
                allowSelect = true;

                // Clearing first means the node set here replaces the whole multi-selection;
                // OnAfterSelect then adds it back to the list.
                if (enableMultiSelection)
                    ClearSelection();

                base.SelectedNode = value;
            }
        }

        public ArrayList SelectedParents
        {
            get
            {
                // Collects only the topmost selected nodes: once a node is selected, its
                // descendants are not visited.
                ArrayList parents = new ArrayList();
                foreach (TreeNode node in Nodes)
                    CollectSelectedNodes(ref parents, node);

                return parents;
            }
        }
        #endregion Properties

        #region Keyboard
        protected override void WndProc(ref Message m)
        {
            try
            {
                // The notification fires before base.WndProc runs, so the handle in LParam is
                // resolved before the base handler processes the message.
                if (m.Msg == 0x1101)
                {
                    //Node being deleted
                    TreeNode node = (TreeNode)TreeNode.FromHandle(this, m.LParam);
                    if (node != null)
                        OnAfterNodeRemove(new TreeViewEventArgs(node, TreeViewAction.Unknown));
                }
                else if ((m.Msg == 20))
                {
                    // Message 20 is changed to message 0, so the base handler never processes it.
                    m.Msg = 0;
                }

                base.WndProc(ref m);
            }
            catch (NullReferenceException)
            {
                return;
            }
        }

        #endregion Keyboard

        #region Event overrides
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Can be null when the click is on empty space; a right-click there clears the
            // selection and sets the native selection to null.
            TreeNode aNode = (TreeNode)this.GetNodeAt(new Point(e.X, e.Y));

            if (e.Button == MouseButtons.Right)
            {
                // Right-clicking inside the current multi-selection keeps it and only drops the
                // native selection; right-clicking elsewhere replaces it with the clicked node.
                if (selectedNodes.Contains(aNode))
                    base.SelectedNode = null;
                else
                {
                    ClearSelection();
                    allowSelect = true;
                    base.SelectedNode = aNode;
                }
            }
            else
            {
                // Left clicks count only on a node's text bounds, or anywhere on its row with
                // FullRowSelect.
                TreeNode hitNode = GetNodeAtPoint(new Point(e.X, e.Y));
                if (hitNode != null)
                {
                    // The native selection is dropped, and a node outside the list gets its plain
                    // colours back in place of the native highlight.
                    base.SelectedNode = null;
                    if (!selectedNodes.Contains(hitNode))
                    {
                        hitNode.ForeColor = SystemColors.WindowText;
                        hitNode.BackColor = SystemColors.Window;
                    }
                }
            }

            base.OnMouseDown(e);
        }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (enableKeyDeleting && e.KeyCode == Keys.Delete)
            {
                // SelectedNodes returns a fresh array, so removals made by OnBeforeNodeRemove do
                // not disturb this loop; cancelled nodes stay in the tree but are still deselected
                // below.
                foreach (TreeNode node in SelectedNodes)
                    OnBeforeNodeRemove(new TreeViewCancelEventArgs(node, false, TreeViewAction.Unknown));

                ClearSelection();
            }

            if (e.KeyCode == Keys.Escape)
            {
                ClearSelection();
                base.SelectedNode = null;
            }

            base.OnKeyDown(e);
        }


        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // With HideSelection the selected nodes lose all highlighting; otherwise they stay
            // marked in light grey until focus returns. These grey nodes are not picked up by
            // UpdateSelection.
            if (base.HideSelection)
            {
                foreach (TreeNode node in selectedNodes)
                {
                    node.ForeColor = SystemColors.WindowText;
                    node.BackColor = SystemColors.Window;
                }
            }
            else
            {
                foreach (TreeNode node in selectedNodes)
                {
                    node.ForeColor = SystemColors.WindowText;
                    node.BackColor = Color.LightGray;
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            foreach (TreeNode node in selectedNodes)
            {
                node.ForeColor = SystemColors.HighlightText;
                node.BackColor = SystemColors.Highlight;
            }
        }


        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            // Outside multi-selection the flag is just reset; in multi mode each native selection
            // that got through OnBeforeSelect joins the list.
            if (!enableMultiSelection || skipAfterSelect)
                skipAfterSelect = false;
            else
                SelectNode((TreeNode)e.Node);

            base.OnAfterSelect(e);
        }


        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            if (e.Action == TreeViewAction.ByKeyboard)
            {
                // Shift plus a key extends the selection: a node already listed is let through but
                // not re-added, and a node failing CanSelectNode is refused. Without Shift, a key
                // move starts a new selection.
                if ((ModifierKeys & Keys.Shift) != 0)
                {
                    if (IsSelected((TreeNode)e.Node))
                        skipAfterSelect = true;
                    else if (!CanSelectNode((TreeNode)e.Node))
                        e.Cancel = true;
                }
                else
                    ClearSelection();
            }
            else if (e.Action == TreeViewAction.ByMouse)
            {
                // Ctrl without Shift toggles: a selected node is removed and the native change
                // cancelled, yet AfterSelect subscribers are still notified through the base call.
                if ((ModifierKeys & Keys.Control) != 0 && (ModifierKeys & Keys.Shift) == 0)
                {
                    if (IsSelected((TreeNode)e.Node))
                    {
                        UnselectNode((TreeNode)e.Node);
                        e.Cancel = true;
                        base.OnAfterSelect(new TreeViewEventArgs((TreeNode)e.Node));
                    }
                    else if (!CanSelectNode((TreeNode)e.Node))
                        e.Cancel = true;
                }
                else if ((ModifierKeys & Keys.Shift) != 0)
                {
                    // Without an anchor a Shift-click falls through and behaves like a plain click
                    // on the node.
                    if (lastSelectedNode != null)
                    {
                        // SelectRange clears first, so the range replaces the old selection. When
                        // the clicked row is in the range it is already listed, CanSelectNode
                        // returns false, and the native change is cancelled; lastSelectedNode then
                        // stays at the lowest node the range selected.
                        SelectNodesBetween(lastSelectedNode, (TreeNode)e.Node);

                        if (CanSelectNode((TreeNode)e.Node))
                            lastSelectedNode = (TreeNode)e.Node;
                        else
                            e.Cancel = true;

                        base.OnBeforeSelect(e);
                        base.OnAfterSelect(new TreeViewEventArgs(lastSelectedNode, TreeViewAction.ByMouse));
                        // Returning here skips the base call at the end, so OnBeforeSelect is
                        // passed to the base only once.
                        return;
                    }
                }
                else
                    ClearSelection();
            }
            else
            {
                // Any other action, such as a change made from code, passes only once per
                // allowSelect grant.
                if (allowSelect)
                    allowSelect = false;
                else
                    e.Cancel = true;
            }

            base.OnBeforeSelect(e);
        }

        /// <summary>
        /// True when every topmost selected node sits at the drop node's depth; with nothing
        /// selected it is always true, and a null drop node (depth -1) passes only then.
        /// </summary>
        public bool AllowRearrange(TreeNode dropNode)
        {
            int level = GetNodeLevel(dropNode);

            foreach (TreeNode parent in SelectedParents)
            {
                if (level != GetNodeLevel(parent))
                    return (false);
            }

            return (true);
        }

        /// <summary>
        /// Depth counted by walking parents: a root gives 0, its child 1; null gives -1.
        /// </summary>
        public int GetNodeLevel(TreeNode tNode)
        {
            if (tNode != null)
            {
                int level = 0;
                while (tNode.Parent != null)
                {
                    tNode = tNode.Parent;
                    level++;
                }

                return (level);
            }

            return (-1);
        }
        #endregion Event overrides



        /// <summary>
        /// Resets the colours even if the node was not in the list.
        /// </summary>
        public void UnselectNode(TreeNode tNode)
        {
            if (tNode != null)
            {
                selectedNodes.Remove(tNode);
                tNode.ForeColor = SystemColors.WindowText;
                tNode.BackColor = SystemColors.Window;
            }
        }

        //Highlight a non-selected node
        public void SelectNode(TreeNode tNode)
        {
            if (tNode != null)
            {
                tNode.ForeColor = SystemColors.HighlightText;
                tNode.BackColor = SystemColors.Highlight;
                lastSelectedNode = tNode;
                selectedNodes.Add(tNode);
            }
        }

        public bool IsRoot(TreeNode tNode)
        {
            return (tNode.Parent == null);
        }

        public bool IsSelected(TreeNode tNode)
        {
            // Single mode defers to the native TreeNode.IsSelected, since the list is empty there.
            return (enableMultiSelection) ? selectedNodes.Contains(tNode) : tNode.IsSelected;
        }

        /// <summary>
        /// Rebuilds the list from node colours alone, walking the whole tree: only nodes whose
        /// BackColor is exactly SystemColors.Highlight are collected, in tree order.
        /// </summary>
        public void UpdateSelection()
        {
            TreeNodeCollection nodes = Nodes;
            selectedNodes.Clear();
            foreach (TreeNode node in nodes)
                CollectHighlightedNodes(node);
        }

        public TreeNode lookupNode(string nameOrPath)
        {
            return lookupNode(nameOrPath, false);
        }

        /// <summary>
        /// Depth-first search in tree order. The list is used as a stack whose end is the top, so
        /// children are pushed in reverse order in order to be visited first-to-last. Matches either
        /// Text or FullPath; with onlyLeafs set, a matching node that has children is skipped and
        /// the search goes on.
        /// </summary>
        public TreeNode lookupNode(string nameOrPath, bool onlyLeafs)
        {
            // Roots are inserted at the front, so the first root ends up at the list's end and is
            // taken first.
            ArrayList list = new ArrayList();
            TreeNode rootnode = null;
            bool found;
            int i = 0;

            foreach (TreeNode node in Nodes)
            {
                list.Insert(0, node);
            }

            while (list.Count > 0)
            {
                rootnode = list[list.Count - 1] as TreeNode;
                list.RemoveAt(list.Count - 1);
                // True for a leaf; with onlyLeafs a matching node with children is passed over and
                // its children still searched.
                found = (rootnode.Nodes.Count == 0);

                if (rootnode.Text.Equals(nameOrPath) || rootnode.FullPath.Equals(nameOrPath))
                {
                    if (found || !onlyLeafs)
                        return rootnode;
                }

                // Inserting every child at this same index reverses them, leaving the first child
                // at the end to be taken next.
                i = list.Count;
                foreach (TreeNode node in rootnode.Nodes)
                {
                    list.Insert(i, node);
                }
            }
            return null;
        }

        private TreeNode GetNodeAtPoint(Point p)
        {
            TreeNode node;
            Rectangle bounds;

            node = (TreeNode)GetNodeAt(p.X, p.Y);
            if (node == null)
                return null;

            if (FullRowSelect)
                // With FullRowSelect, the bounds of Node starts at the
                // beginning of the text, we need to check the whole row
                return node;

            bounds = node.Bounds;
            if (bounds.Contains(p))
                return node;

            return null;
        }

        #region Scrolling
        /// <summary>
        /// Probes the rows from start down to end at fixed steps of the first root's height (16
        /// when the tree is empty), selecting each node found there that CanSelectNode accepts.
        /// Rows are assumed to share one height.
        /// </summary>
        private void SelectRange(Point start, Point end)
        {
            TreeNode node;
            int shift;
            int i, nBottom;

            ClearSelection();

            if (Nodes.Count > 0)
                shift = Nodes[0].Bounds.Height;
            else
                shift = 16;

            // Rounds end.Y down to a row boundary and adds one row so the end row is probed.
            // Example: shift 16, start.Y 8, end.Y 40 gives nBottom 48, probing y = 8, 24 and 40.
            nBottom = end.Y - end.Y % shift + shift;
            i = start.Y;
            while (i < nBottom)
            {
                node = (TreeNode)GetNodeAt(start.X, i);
                if (node != null && CanSelectNode(node))
                    SelectNode(node);
                i += shift;
            }
        }

        private void SelectNodesBetween(TreeNode oldNode, TreeNode newNode)
        {
            // Each probe point lies 8 pixels below its node's top, inside the row; the upper node
            // always becomes the start.
            Point olP = new Point(oldNode.Bounds.X, oldNode.Bounds.Y + 8);
            Point nwP = new Point(newNode.Bounds.X, newNode.Bounds.Y + 8);

            if (olP.Y < nwP.Y)
            {
                SelectRange(olP, nwP);
            }
            else
            {
                SelectRange(nwP, olP);
            }
        }
        #endregion Scrolling

        /// <summary>
        /// Checks one category at a time, so a root with children satisfies both TRoot and TNode
        /// here.
        /// </summary>
        private bool IsNodeOfType(ENodeType type, TreeNode aNode)
        {
            switch (type)
            {
                case ENodeType.TLeaf:
                    if (aNode.Nodes.Count == 0)
                        return true;
                    else
                        return false;
                case ENodeType.TNode:
                    if (aNode.Nodes.Count > 0)
                        return true;
                    else
                        return false;
                case ENodeType.TRoot:
                    if (aNode.Parent == null)
                        return true;
                    else
                        return false;
            }

            return false;
        }


        /// <summary>
        /// Unlike IsNodeOfType, a root is always TRoot here, even when it has children or none.
        /// </summary>
        private ENodeType GetNodeType(TreeNode node)
        {
            if(node.Parent == null)
                return ENodeType.TRoot;

            if (node.Nodes.Count == 0)
                return ENodeType.TLeaf;
            
            return ENodeType.TNode;
        }

        /// <summary>
        /// Restores plain colours on every listed node, empties the list and drops the native
        /// selection; it does not touch lastSelectedNode.
        /// </summary>
        private void ClearSelection()
        {
            foreach (TreeNode node in selectedNodes)
            {
                node.ForeColor = SystemColors.WindowText;
                node.BackColor = SystemColors.Window;
            }

            selectedNodes.Clear();
            if (base.SelectedNode != null)
                base.SelectedNode = null;
        }

        private void CollectSelectedNodes(ref ArrayList list, TreeNode node)
        {
            if (IsSelected(node))
            {
                list.Add(node);
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                    CollectSelectedNodes(ref list, child);
            }
        }

        private void CollectHighlightedNodes(TreeNode node)
        {
            // Match is on the exact colour, so nodes painted light grey after focus loss are
            // missed.
            if (node.BackColor == SystemColors.Highlight)
                selectedNodes.Add(node);

            foreach (TreeNode child in node.Nodes)
            {
                CollectHighlightedNodes(child);
            }
        }

        private void RestoreSelectedNode()
        {
            // The most recently added node becomes the native selection, or none when the list is
            // empty.
            if (selectedNodes.Count > 0)
                base.SelectedNode = (TreeNode)selectedNodes[selectedNodes.Count - 1];
            else
                base.SelectedNode = null;
        }

        //Check if the selected node is compatible with the new one
        private bool CanSelectNode(TreeNode node)
        {
            // An already selected node is refused in every mode.
            if (IsSelected(node))
                return false;

            switch (selectionMode)
            {
                case ESelectionMode.AtTheSameLevel:
                    if (lastSelectedNode != null)
                    {
                        int a = GetNodeLevel(lastSelectedNode);
                        int b = GetNodeLevel(node);
                        return (a == b);
                    }
                    else
                        return true;
                case ESelectionMode.WithTheSameTag:
                    // Tags are compared by runtime type only; if either node has no tag, or there
                    // is no anchor, the node is accepted.
                    if (lastSelectedNode != null && lastSelectedNode.Tag != null && node.Tag != null)
                    {
                        Type ts1 = lastSelectedNode.Tag.GetType();
                        Type ts2 = node.Tag.GetType();
                        return (ts1 == ts2);
                    }
                    else
                        return true;
            }

            return true;
        }

        protected virtual void OnBeforeNodeRemove(TreeViewCancelEventArgs e)
        {
            if (BeforeNodeRemove != null)
                BeforeNodeRemove(this, e);

            // The node is removed here unless a handler set Cancel, so overriding this method
            // without calling it keeps nodes in the tree.
            if (!e.Cancel)
                e.Node.Remove();
        }

        protected virtual void OnAfterNodeRemove(TreeViewEventArgs e)
        {
            if (AfterNodeRemove != null)
                AfterNodeRemove(this, e);
        }
    }
}
