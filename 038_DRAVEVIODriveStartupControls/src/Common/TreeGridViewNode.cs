/*
 * Represents one node of a tree shown in a TreeGridView. Each node holds display text, a check
 * flag, an expand state, a child collection and a parent link, and answers depth, path,
 * indentation and checked-leaf queries by walking parents or children recursively. The owning grid
 * comes from the node's own field or, failing that, from its parents, and SetParent pushes the
 * parent's grid down through a moved subtree. Check and expand changes first call a grid Before
 * hook, which cancels the change by returning true, and then an After hook once the new value is
 * stored. A node can only stay Partial while some descendant leaf is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public class TreeGridViewNode
    {
        /// <summary>
        /// Set directly only by the grid constructor or by IndentNode; otherwise the Grid getter
        /// falls back to the parent chain.
        /// </summary>
        private TreeGridView grid;
        private string text;
        private bool check;
        private ExpandedState state;
        private TreeGridViewNodeCollection nodes;
        private TreeGridViewNode parent;
        private object tag;
        private Image image;
        private ContextMenuStrip contextMenuStrip;
        public virtual ExpandedState State
        {
            get
            {
                return this.state;
            }
            private set
            {
                this.state = value;
            }
        }
        public virtual bool Checked
        {
            get
            {
                return this.check;
            }
            set
            {
                // Only leaves can be checked: any node with children is forced to false.
                if (this.Nodes.Count > 0)
                {
                    value = false;
                }

                // Setting the current value fires no hooks.
                if (value == this.check)
                {
                    return;
                }

                // A true result from the grid's Before hook cancels the change and leaves the flag
                // unchanged.
                if (this.Grid != null && this.Grid.BeforeNodeCheckedChangedInternal(this, value))
                {
                    return;
                }

                this.check = value;
                if (this.Grid != null)
                {
                    this.Grid.AfterNodeCheckedChangedInternal(this, value);
                }
            }
        }
        public virtual string FullPath
        {
            get
            {
                // Ancestors stops before the root and lists the node first, so reversing gives
                // top-down order. For root > A > B, B's path is "A\B" with the default separator.
                return string.Join(this.Grid == null ? @"\" : this.Grid.PathSeparator, this.Ancestors.Reverse().Select(n => n.Text).ToArray());
            }
        }
        public virtual IEnumerable<TreeGridViewNode> Ancestors
        {
            get
            {
                TreeGridViewNode ancestorNode = this;
                // Stops at level 0, so the root never appears, and a root yields nothing at all.
                while (ancestorNode.Level > 0)
                {
                    yield return ancestorNode;
                    ancestorNode = ancestorNode.Parent;
                }
            }
        }
        public virtual bool HasChildren
        {
            get
            {
                return this.Nodes.Count > 0;
            }
        }
        public virtual bool IsFolderNode
        {
            get
            {
                return this.IsExpandable;
            }
        }
        internal virtual bool IsExpandable
        {
            get
            {
                return this.HasChildren;
            }
        }
        internal virtual int Intendation
        {
            get
            {
                // With no grid the result equals Level; with a grid, children of the root get 0
                // because of the final decrement.
                int indendation = 0;
                TreeGridViewNode p = this;
                while (p.Parent != null)
                {
                    indendation++;
                    p = p.Parent;
                    // Reaching a non-root Partial ancestor resets the count to 1, dropping the
                    // levels below it. For root > A > B > C > D with A partial, D counts 1, 2, 3,
                    // resets to 1 at A, reaches 2 at the root, and returns 1 instead of 3.
                    if (this.Grid != null && p.Parent != null && p.State == ExpandedState.Partial)
                    {
                        indendation = 1;
                    }
                }
                if (indendation > 0 && this.Grid != null)
                {
                    indendation--;
                }

                return indendation;
            }
        }
        public virtual int Level
        {
            get
            {
            	if(this.Parent != null)
            	{
                    return this.Parent.Level + 1;
                }
                return 0;
            }
        }

        public virtual TreeGridViewNodeCollection Nodes
        {
            get
            {
                return this.nodes;
            }
            private set
            {
                this.nodes = value;
            }
        }

        public virtual IEnumerable<TreeGridViewNode> CheckedNodes
        {
            get
            {
                // Returns checked leaves among the descendants, never this node itself. Nodes with
                // children contribute their own checked leaves rather than themselves.
                return this.Nodes.SelectMany(nd => nd.Nodes.Count > 0 ? nd.CheckedNodes : nd.Checked ? new[] { nd } : Enumerable.Empty<TreeGridViewNode>());
            }
        }
        public virtual TreeGridViewNode Parent
        {
            get
            {
                return this.parent;
            }
            internal set
            {
                this.parent = value;
            }
        }
        public virtual object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }
        public virtual string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
                this.RefreshTreeGridView();
            }
        }
        public virtual bool IsFirstSibling
        {
            get
            {
                // A root has no siblings, so this and IsLastSibling are false for it.
                return this.Parent != null && this.Parent.Nodes[0] == this;
            }
        }
        public virtual bool IsLastSibling
        {
            get
            {
                return this.Parent != null && this.Parent.Nodes[this.Parent.Nodes.Count - 1] == this;
            }
        }
        public virtual bool IsRoot
        {
            get
            {
                return this.Parent == null;
            }
        }
        private string PathSeparator
        {
            get
            {
                if (this.Grid != null)
                {
                    return this.Grid.PathSeparator;
                }
                else
                {
                    return @"\";
                }
            }
        }
        public virtual Color Color
        {
            get
            {
                // Reads the field directly, so a flag set through SetCheckedSilent also colours
                // the node green.
                if (this.check)
                {
                    return Color.Green;
                }

                return Color.Empty;
            }
        }
        public virtual Image Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        public virtual TreeGridView Grid
        {
            get 
            {
                // Resolves recursively upward, so a detached subtree with no stored grid yields
                // null.
                return this.grid ?? (this.Parent == null ? null : this.Parent.Grid);
            }
            private set
            {
                this.grid = value;
            }
        }
        public virtual ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return this.contextMenuStrip;
            }
            set
            {
                this.contextMenuStrip = value;
            }
        }
        public TreeGridViewNode()
        {
            // Every node starts with an empty child collection owned by itself and in the
            // Collapsed state.
            Nodes = new TreeGridViewNodeCollection(this);
            State = ExpandedState.Collapsed;
        }

        public TreeGridViewNode(string text) : this()
        {
            // Goes through the Text setter, whose refresh does nothing here because no grid is
            // reachable yet.
            Text = text;
        }

        // The root node of a grid.
        public TreeGridViewNode(TreeGridView grid) : this()
        {
            Grid = grid;
        }
        /// <summary>
        /// Stores the flag without the leaf-only rule and without either grid hook.
        /// </summary>
        protected virtual void SetCheckedSilent(bool value)
        {
            this.check = value;
        }
        public virtual void Collapse()
        {
            SwitchNodesTo(ExpandedState.Collapsed, false);
        }
        public virtual void CollapseAll()
        {
            SwitchNodesTo(ExpandedState.Collapsed, true);
        }
        public virtual void Expand()
        {
            SwitchNodesTo(ExpandedState.Expanded, false);
        }
        public virtual void ExpandAll()
        {
            SwitchNodesTo(ExpandedState.Expanded, true);
        }
        public virtual void PartiallyExpand()
        {
            SwitchNodesTo(ExpandedState.Partial, false);
        }
        public virtual void PartiallExpandAll()
        {
            SwitchNodesTo(ExpandedState.Partial, true);
        }
        public virtual void Toggle()
        {
            // The whole state switch runs inside a TreeGridViewUpdate scope over the grid.
            using (var updater = new TreeGridViewUpdate(this.Grid))
            {
                var state = this.State;
                switch (state)            
                {
                    case ExpandedState.Collapsed:
                        SwitchNodesTo(ExpandedState.Expanded, false);
                        break;
                    case ExpandedState.Expanded:
                        // Except removes only checked leaves, so any direct child with children
                        // also counts as unchecked. With children A checked and B unchecked, B
                        // remains and the node goes Partial. If every direct child is a checked
                        // leaf, it collapses instead.
                        if (this.Nodes.Except(this.CheckedNodes).Any())
                        {
                            SwitchNodesTo(ExpandedState.Partial, false);
                        }
                        else
                        {
                            SwitchNodesTo(ExpandedState.Collapsed, false);
                        }
                        break;
                    case ExpandedState.Partial:
                        SwitchNodesTo(ExpandedState.Collapsed, false);
                        break;
                }
            }
		}
        
        private void SwitchNodesTo(ExpandedState state, bool recurse)
        {
            // A cancelled switch also skips recursion into this node's children.
            if (this.Grid != null && this.Grid.BeforeNodeExpandStateChangedInternal(this, state))
            {
                return;
            }
            // Partial needs a checked descendant leaf. Without one it becomes Collapsed, and that
            // downgraded state is what recursion passes to the children.
            if (state == ExpandedState.Partial && !this.CheckedNodes.Any())
            {
                state = ExpandedState.Collapsed;
            }
            this.State = state;
            if (recurse)
            {
                foreach (TreeGridViewNode nd in this.Nodes)
                {
                    nd.SwitchNodesTo(state, true);
                }
            }
            if (this.Grid != null)
            {
                // Children are switched and notified before this node's After hook runs.
                this.Grid.AfterNodeExpandStateChangedInternal(this, state);
            }
        }
        internal virtual void RefreshTreeGridView()
        {
            if (this.Grid != null)
            {
                this.Grid.InvalidateNode(this);
            }
        }

        public virtual int GetNodeCount(bool includeSubTrees)
        {
            int cnt = 0;
            cnt += this.Nodes.Count;
            // For a node with two children, one of which has three leaves, the result is 2 without
            // subtrees and 2 + 3 = 5 with them.
            if (cnt > 0 && includeSubTrees)
            {
                cnt += this.Nodes.Sum(nd => nd.GetNodeCount(true));
            }
            return cnt;
        }
        public virtual void Remove()
        {
            // A root has no collection to leave, so removal does nothing.
            if (this.Parent == null)
            {
                return;
            }
            // Grid is read after this removal, so the refresh uses whatever grid the node resolves
            // to at that point.
            this.Parent.Nodes.Remove(this);
            if (this.Grid != null)
            {
                this.Grid.RefreshView();
            }
        }
        /// <summary>
        /// Empty hook that IndentNode calls on every node in a subtree after its grid is
        /// reassigned.
        /// </summary>
        protected virtual void OnListViewChange()
        {
        }
        internal virtual void SetParent(TreeGridViewNode parent)
        {
            this.Parent = parent;
            TreeGridView grid;
            // Detaching passes null, which clears the stored grid on the whole subtree.
            if (parent == null)
            {
                grid = null;
            }
            else
            {
                grid = parent.Grid;
            }
            // Stores the parent's resolved grid on each node of the subtree, so moved nodes stop
            // depending on the old parent chain.
            IndentNode(this, grid);
        }
        private static void IndentNode(object nd, object grid)
        {
        	((TreeGridViewNode)nd).Grid = (TreeGridView)grid;
            ((TreeGridViewNode)nd).OnListViewChange();
            // Visits nodes depth-first, assigning the grid before descending into children.
            foreach (TreeGridViewNode n in ((TreeGridViewNode)nd).Nodes)
            {
                IndentNode(n, grid);
            }
        }
        public virtual bool SubnodesContains(TreeGridViewNode contained)
        {
            if (this.Nodes.Contains(contained))
            {
                return true;
            }
            // Searches the whole subtree depth-first; the node itself is not counted as contained.
            return this.Nodes.Any(nd => nd.SubnodesContains(contained));
        }

        public override string ToString()
        {
            // A node without text falls back to the default object string.
            if(this.text == null)
            {
                return base.ToString();
            }
        	// Gives the runtime type name, a space, a bracket and the text.
        	return this.GetType().Name + @" [" + this.text;
        }
    }
}
