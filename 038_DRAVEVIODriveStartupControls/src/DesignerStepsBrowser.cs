/*
 * A WinForms user control that shows wizard steps as a tree for a step designer, kept in sync by a
 * presenter. The presenter changes the tree through the view methods (add, delete, move, select,
 * clear), and user actions are passed back to it as steps: clicks, selection changes, context-menu
 * commands and drag-and-drop moves. Each node wraps one step and refreshes its own text when the
 * step's translated texts change. Language events either push the new language into every step or
 * re-read the control texts. The nested drag helper works out where a drop lands, paints an
 * insertion line, and asks the presenter to move the step.
 */
using Autofac;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Forms;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Steps;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.WizardEngine.Api;

using Core.Lib.Extensions;
using System;
using System.Windows.Forms;

using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using IntegerExtensions = DRAVEVIO.DriveStartup.Utils.Extensions.IntegerExtensions.IntegerExtensions;
using ToolStripMenuItem = DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem;

namespace DRAVEVIO.DriveStartup.Controls
{
	using System.ComponentModel;

	using DRAVEVIO.DriveStartup.ResourcesLib;

	public class DesignerStepsBrowser : UserControl, IDesignerStepsBrowserView, IComponentTextInitialization
    {
        /// <summary>
        /// Held so the strong subscription made in the constructor targets this instance's event.
        /// </summary>
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;

        private readonly DesignerStepsBrowserPresenter _designerStepsBrowserPresenter;

        /// <summary>
        /// Created after InitializeComponent because it needs treeView1 to exist; released in
        /// Dispose.
        /// </summary>
        private DisabledTreeViewColorChanger _disabledTreeViewColorChanger;

        /// <summary>
        /// Handles drag-and-drop and owner drawing of the drop target on treeView1.
        /// </summary>
        private DesignDrawer _designDrawer;

        private IContainer components;
        private DRAVEVIO.DriveStartup.Forms.TreeView treeView1;
        private ImageList imageList1;
        private CommandExtender commandExtender1;
        private DRAVEVIO.DriveStartup.Forms.ContextMenuStrip treeContextMenuStrip;
        private ToolStripMenuItem addStepToolStripMenuItem;
        private DRAVEVIO.DriveStartup.Forms.ContextMenuStrip nodeContextMenuStrip;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private DRAVEVIO.DriveStartup.Forms.Label infoTextLabel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DesignerStepsBrowser(IComponentContext context, INavigationService navigationService,
            IEventAggregator eventAggregator, INavigationServiceManager navigationServiceManager,
            ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent,
            DriveDefaultLanguageChangedEvent driveLanguageChangedEvent,
            ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
        {
            _applicationLanguageChangedEvent = applicationLanguageChangedEvent;

            // The child controls must exist before text setup, the presenter and the helpers run,
            // because each of them reads treeView1 or the menus.
            InitializeComponent();
            InitializeComponentText();
            _designerStepsBrowserPresenter = new DesignerStepsBrowserPresenter(this, context,
                    navigationService, eventAggregator, navigationServiceManager, configpkgLanguageChangedEvent);
            _designDrawer = new DesignDrawer(this);
            _disabledTreeViewColorChanger = new DisabledTreeViewColorChanger(treeView1);

            // PublisherThread runs the handler on whichever thread raised the event.
            configpkgLanguageChangedEvent.Subscribe(OnConfigpkgLanguageChanged, ThreadOption.PublisherThread);

            driveLanguageChangedEvent.Subscribe(OnDriveLanguageChanged, ThreadOption.PublisherThread);

            // Runs on the UI thread. The final true asks Prism to hold a strong reference, so this
            // control is kept alive as a subscriber until it unsubscribes.
            _applicationLanguageChangedEvent.Subscribe(OnApplicationLanguageChanged, ThreadOption.UIThread ,true);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddNewNodeForStep(IWizardStep step, IWizardStep parent)
        {
            // Any added node means the tree is no longer empty, so the placeholder label that
            // covers it is hidden.
            HideInfoTextLabel();

            // The parent is found by reference equality on the step across all levels. A null
            // parent, or one with no node, makes the new node a root.
            var parentNode = TranslatedNodes.SingleOrDefault(treeNode => treeNode.Step == parent);
            // Nodes use the menu with Add and Delete, while empty tree space uses the menu with
            // Add only.
            var node = new HierarchyTreeNode(step)
            {
                ContextMenuStrip = nodeContextMenuStrip,
            };

            if (parentNode != null)
            {
                parentNode.Nodes.Add(node);
            }
            else
            {
                treeView1.Nodes.Add(node);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ClearSelection()
        {
            treeView1.SelectedNode = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int Count()
        {
            // Counts nodes at every level, not just the roots.
            return TranslatedNodes.Count();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DeleteNodeForStep(IWizardStep step)
        {
            // Finds the node at any depth and removes it from the root collection, then shows the
            // placeholder if no roots remain.
            var node = TranslatedNodes.Where(n => n.Step == step).SingleOrDefault();
            treeView1.Nodes.Remove(node);
            ShowInfoTextLabelIfEmpty();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InitializeComponentText()
        {
            // Language events can arrive after the control is gone, so disposed controls are left
            // untouched.
            if (IsDisposed)
            {
                return;
            }
            treeContextMenuStrip.Text = Translator.Translate(AppResourcesTranslationsNames.Delete);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void MoveNodeForStep(IWizardStep stepToMove, IWizardStep newParent, IWizardStep nextSibling)
        {
            // Single throws if the step has no node. A missing parent or sibling becomes null,
            // which means root level or append at the end.
            var nodeToMove = TranslatedNodes.Single(n => n.Step == stepToMove);
            var newParentNode = TranslatedNodes.SingleOrDefault(n => n.Step == newParent);
            var nextSiblingNode = TranslatedNodes.SingleOrDefault(n => n.Step == nextSibling);
            // The node is detached first so that the sibling index in MoveNode is computed without
            // it.
            RemoveNode(nodeToMove);
            MoveNode(nodeToMove, newParentNode, nextSiblingNode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SelectNodeForStep(IWizardStep step)
        {
            var nodeToSelect = TranslatedNodes.Single(n => n.Step == step);
            treeView1.SelectedNode = nodeToSelect;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Both helpers unsubscribe from treeView1 before the child controls are disposed, and
            // nulling them makes a second Dispose call skip them.
            _disabledTreeViewColorChanger?.Dispose();
            _disabledTreeViewColorChanger = null;
            _designDrawer?.Dispose();
            _designDrawer = null;

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnAfterTreeViewItemSelected(object sender, TreeViewEventArgs args)
        {
            // Node selection, including selection by code through SelectNodeForStep, is reported
            // to the presenter.
            _designerStepsBrowserPresenter.OnNodeSelected(GetStepFromNode(args.Node));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnConfigpkgLanguageChanged(ConfigpkgLanguageChangedEventArgument args)
        {
            // Steps are updated first so that TranslatedDisplayName already reflects the new
            // package language when the node texts are rewritten.
            if (TranslatedNodes == null)
            {
                return;
            }
            if(TranslatedNodes.Count() > 0)
            {
                // The enum value is passed to each step as an int.
                TranslatedNodes.ForEach(q => q.Step.OnConfigpkgLanguageChanged((int)args.ConfigpkgLangaugeSourceItem.ConfigpkgLanguageEnum));
                TranslatedNodes.ForEach(q => q.Text = q.Step.TranslatedDisplayName);
            }            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnDriveLanguageChanged(DriveLanguageChangedEventArgument args)
        {
            if (TranslatedNodes == null)
            {
                return;
            }
            // Only the steps are told about the change. Node text is left to each node's
            // TranslatedTextsChanged handler.
            if (TranslatedNodes.Count() > 0)
            {
                TranslatedNodes.ForEach(q => q.Step.OnDriveLanguageChanged((int)args.DriveLangaugeSourceItem.DriveLanguageEnum));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnTreeViewMouseUp(object sender, MouseEventArgs e)
        {
            // Right clicks are ignored so that opening a context menu does not count as a node
            // click.
            if (e.Button != System.Windows.Forms.MouseButtons.Right)
            {
                // GetNodeAt returns null on empty space, so the presenter then receives a null
                // step.
                TreeNode node = ((System.Windows.Forms.TreeView)sender).GetNodeAt(new System.Drawing.Point(e.X, e.Y));
                _designerStepsBrowserPresenter.OnNodeClicked(GetStepFromNode(node));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IWizardStep GetStepFromNode(object node)
        {
            // Takes object so the drag helper can pass plain TreeNode values. A node that is not a
            // HierarchyTreeNode makes the cast throw.
            return node == null ? null : ((HierarchyTreeNode)node).Step;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveNode(HierarchyTreeNode nodeToMove, HierarchyTreeNode newParent, HierarchyTreeNode nextSibling)
        {
            // A null parent means the node goes among the roots.
            var siblings = newParent != null ? newParent.Nodes : treeView1.Nodes;
            // IndexOf returns -1 for a null or absent sibling, and that case appends at the end.
            // Example: with siblings [A, B, C] and next sibling B, the index is 1, so the node
            // lands between A and B.
            var index = siblings.IndexOf(nextSibling);

            if (index == -1)
            {
                index = siblings.Count;
            }

            // Keeps the insert index non-negative.
            index = IntegerExtensions.Max(index, 0);
            siblings.Insert(index, nodeToMove);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveNode(HierarchyTreeNode node)
        {
            // Root nodes have no Parent, so they must be removed from the tree's own collection.
            if (node.Parent == null)
            {
                treeView1.Nodes.Remove(node);
            }
            else
            {
                node.Parent.Nodes.Remove(node);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddButton_Click(object sender, EventArgs e)
        {
            // Both Add menu items route here, so adding works the same from empty space and from a
            // node.
            _designerStepsBrowserPresenter.AddNewStep();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Delete item can be chosen with nothing selected, and then it does nothing.
            if (treeView1.SelectedNode == null)
            {
                return;
            }
            _designerStepsBrowserPresenter.DeleteStep(GetStepFromNode(treeView1.SelectedNode));
        }

        /// <summary>
        /// Flattens roots and all their descendants into one sequence. It is rebuilt on each
        /// enumeration, so every call site walks the live tree again.
        /// </summary>
        private IEnumerable<HierarchyTreeNode> TranslatedNodes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return treeView1.Nodes.OfType<HierarchyTreeNode>().Descendants(a => a.Nodes.OfType<HierarchyTreeNode>());
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideInfoTextLabel()
        {
            infoTextLabel.Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowInfoTextLabelIfEmpty()
        {
            // Only roots are checked, and a non-empty tree never hides the label from here.
            if (treeView1.Nodes.Count == 0)
            {
                infoTextLabel.Visible = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnApplicationLanguageChanged(ApplicationLanguageChangedEventArgument args)
        {
            // Refreshes this control first, then every nested control that supports text
            // initialisation.
            InitializeComponentText();
            var allSubControl = this.GetAllSubControls<IComponentTextInitialization>();
            foreach (IComponentTextInitialization control in allSubControl)
            {
                control.InitializeComponentText();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(DesignerStepsBrowser));
            imageList1 = new ImageList(components);
            treeView1 = new DRAVEVIO.DriveStartup.Forms.TreeView();
            treeContextMenuStrip = new DRAVEVIO.DriveStartup.Forms.ContextMenuStrip();
            addStepToolStripMenuItem = new ToolStripMenuItem();
            commandExtender1 = new CommandExtender();
            nodeContextMenuStrip = new DRAVEVIO.DriveStartup.Forms.ContextMenuStrip();
            addToolStripMenuItem = new ToolStripMenuItem();
            deleteToolStripMenuItem = new ToolStripMenuItem();
            infoTextLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            treeContextMenuStrip.SuspendLayout();
            nodeContextMenuStrip.SuspendLayout();
            SuspendLayout();

            imageList1.ImageStream = (ImageListStreamer)resources.GetObject(nameof(imageList1) + ".ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "");
            imageList1.Images.SetKeyName(1, "");
            imageList1.Images.SetKeyName(2, "");
            imageList1.Images.SetKeyName(3, "");

            treeView1.AllowDrop = true;
            treeView1.BackColor = SystemColors.Window;
            treeView1.BorderStyle = BorderStyle.None;
            treeView1.ContextMenuStrip = treeContextMenuStrip;
            treeView1.Dock = DockStyle.Fill;
            treeView1.HideSelection = false;
            treeView1.ImageIndex = 0;
            treeView1.ImageList = imageList1;
            treeView1.ItemHeight = 20;
            treeView1.Location = new Point(0, 0);
            treeView1.Name = nameof(treeView1);
            treeView1.SelectedImageIndex = 0;
            treeView1.Size = new Size(244, 236);
            treeView1.TabIndex = 0;
            treeView1.MouseUp += OnTreeViewMouseUp;
            treeView1.AfterSelect += OnAfterTreeViewItemSelected;

            treeContextMenuStrip.Items.AddRange(new ToolStripItem[] { addStepToolStripMenuItem });
            treeContextMenuStrip.Name = nameof(treeContextMenuStrip);
            treeContextMenuStrip.Size = new Size(123, 26);

            addStepToolStripMenuItem.Name = nameof(addStepToolStripMenuItem);
            addStepToolStripMenuItem.Size = new Size(122, 22);
            addStepToolStripMenuItem.Text = "";
            addStepToolStripMenuItem.Click += AddButton_Click;

            commandExtender1.CommandRepository = null;
            commandExtender1.CommandSource = typeof(DriveStartupCommands);

            nodeContextMenuStrip.Items.AddRange(new ToolStripItem[] { addToolStripMenuItem, deleteToolStripMenuItem });
            nodeContextMenuStrip.Name = nameof(nodeContextMenuStrip);
            nodeContextMenuStrip.Size = new Size(123, 48);

            addToolStripMenuItem.Name = nameof(addToolStripMenuItem);
            addToolStripMenuItem.Size = new Size(122, 22);
            addToolStripMenuItem.Text = "";
            addToolStripMenuItem.Click += AddButton_Click;

            deleteToolStripMenuItem.Name = nameof(deleteToolStripMenuItem);
            deleteToolStripMenuItem.Size = new Size(122, 22);
            deleteToolStripMenuItem.Text = "";
            deleteToolStripMenuItem.Click += DeleteToolStripMenuItem_Click;

            infoTextLabel.BackColor = Color.White;
            infoTextLabel.ContextMenuStrip = treeContextMenuStrip;
            infoTextLabel.Dock = DockStyle.Fill;
            infoTextLabel.Location = new Point(0, 0);
            infoTextLabel.Name = nameof(infoTextLabel);
            infoTextLabel.Padding = new Padding(15);
            infoTextLabel.Size = new Size(244, 236);
            infoTextLabel.TabIndex = 2;
            infoTextLabel.Text = "";
            infoTextLabel.TextAlign = ContentAlignment.MiddleCenter;

            Controls.Add(infoTextLabel);
            Controls.Add(treeView1);
            Name = nameof(DesignerStepsBrowser);
            Size = new Size(244, 236);
            treeContextMenuStrip.ResumeLayout(false);
            nodeContextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Tree node tied to one wizard step. It keeps Text and ToolTipText in step with the step's
        /// translated name and description by listening to the step's config changes and its
        /// TranslatedTextsChanged event. Disposing it removes those handlers so the step no longer
        /// references the node.
        /// </summary>
        private class HierarchyTreeNode : TreeNode, IDisposable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal HierarchyTreeNode(IWizardStep step)
            {
                Text = step.TranslatedDisplayName;
                ToolTipText = step.TranslatedDescription;
                Step = step;
                // Removing before adding keeps this instance from subscribing twice to the same
                // step.
                Step.Config.PropertyChanged -= OnConfigPropertyChanged;
                Step.Config.PropertyChanged += OnConfigPropertyChanged;
                Step.TranslatedTextsChanged -= OnTranslatedTextsChanged;
                Step.TranslatedTextsChanged += OnTranslatedTextsChanged;
            }

            internal virtual IWizardStep Step { get; private set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual void Dispose()
            {
                // Step is cleared at the end, so a repeated Dispose returns here.
                if (Step == null)
                {
                    return;
                }
                if (Step.Config != null)
                {
                    Step.Config.PropertyChanged -= OnConfigPropertyChanged;
                }
                Step.TranslatedTextsChanged -= OnTranslatedTextsChanged;
                Step = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                var propertyName = e.PropertyName.ToLower();

                if (propertyName == "" || propertyName == "")
                {
                    Text = Step.TranslatedDisplayName;
                }

                if (propertyName == "" || propertyName == "")
                {
                    ToolTipText = Step.TranslatedDescription;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnTranslatedTextsChanged(object sender, EventArgs e)
            {
                // Both texts are re-read together whenever the step reports new translations.
                Text = Step.TranslatedDisplayName;
                ToolTipText = Step.TranslatedDescription;
            }
        }

        /// <summary>
        /// Drag-and-drop helper for treeView1. ItemDrag records the dragged node and starts the
        /// drag. DragOver picks a target node and an insert mode from the pointer position and
        /// repaints what changed. DrawNode paints the target with an insertion line. DragDrop turns
        /// the mode into a parent and next sibling for the presenter's MoveStep.
        /// </summary>
        private class DesignDrawer : IDisposable
        {
            private DesignerStepsBrowser _owner;
            private TreeNode _draggedNode;
            /// <summary>
            /// Null means drop as a child of the target, true means insert before it, and false
            /// means insert after it.
            /// </summary>
            private bool? _insertAbove;
            private TreeNode _targetNode;
            private Pen _pen;
            /// <summary>
            /// Pointer position in tree client coordinates, kept for the hit test and for drawing
            /// the insertion line.
            /// </summary>
            private Point _lastDragPoint;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public DesignDrawer(DesignerStepsBrowser owner)
            {
                _pen = new Pen(Brushes.Red, 2f);

                var treeView = owner.treeView1;
                // OwnerDrawText lets OnDrawNode paint only node text while the tree draws lines
                // and icons.
                treeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
                treeView.ItemDrag -= OnItemDrag;
                treeView.DragEnter -= OnDragEnter;
                treeView.DragDrop -= OnDragDrop;
                treeView.DragOver -= OnDragOver;
                treeView.DrawNode -= OnDrawNode;
                treeView.ItemDrag += OnItemDrag;
                treeView.DragEnter += OnDragEnter;
                treeView.DragDrop += OnDragDrop;
                treeView.DragOver += OnDragOver;
                treeView.DrawNode += OnDrawNode;

                _owner = owner;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual void Dispose()
            {
                if (_owner != null && _owner.treeView1 != null)
                {
                    var treeView = _owner.treeView1;
                    treeView.ItemDrag -= OnItemDrag;
                    treeView.DragEnter -= OnDragEnter;
                    treeView.DragDrop -= OnDragDrop;
                    treeView.DragOver -= OnDragOver;
                    treeView.DrawNode -= OnDrawNode;
                    _owner = null;
                }

                if (_pen != null)
                {
                    _pen.Dispose();
                    _pen = null;
                }

                (_draggedNode as IDisposable)?.Dispose();
                _draggedNode = null;

                (_targetNode as IDisposable)?.Dispose();
                _targetNode = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void InvalidateNodeArea(Rectangle bounds)
            {
                // Grows the area by 1 pixel on the top and left and 2 on the right and bottom, so
                // a 2-pixel line at the edges is repainted too. Example: bounds (10, 20, 100, 20)
                // become (9, 19, 103, 23).
                _owner.treeView1.Invalidate(new Rectangle(bounds.X - 1, bounds.Y - 1, bounds.Width + 3, bounds.Height + 3));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsTargetRoot()
            {
                return _targetNode.Parent == null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsTargetOnlyChild()
            {
                // A root has no parent collection to count, so it never counts as an only child.
                if (_targetNode.Parent == null)
                {
                    return false;
                }
                return _targetNode.Parent.Nodes.Count == 1;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsTargetDraggedNode()
            {
                return _targetNode == _draggedNode;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool HasTarget()
            {
                return _targetNode != null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsNearTop()
            {
                // A 6-pixel band at the top edge. Example: with a node top of 40, a Y below 46
                // means insert above.
                return _lastDragPoint.Y < _targetNode.Bounds.Top + 6;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool IsNearBottom()
            {
                // A 6-pixel band at the bottom edge. Example: with a node bottom of 60, a Y above
                // 54 means insert below.
                return _lastDragPoint.Y > _targetNode.Bounds.Bottom - 6;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnDragDrop(object sender, DragEventArgs e)
            {
                var treeView = (System.Windows.Forms.TreeView)sender;
                var point = treeView.PointToClient(new Point(e.X, e.Y));
                var dropNode = treeView.GetNodeAt(point);

                // A drop node whose path contains the dragged node's path is rejected. Example:
                // dragging "A" onto "A\B" would make a node its own descendant.
                if (dropNode != null && dropNode.FullPath.Contains(_draggedNode.FullPath))
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                var stepToMove = GetStepFromNode(_draggedNode);
                TreeNode nextSiblingNode = null;
                TreeNode newParentNode;

                // Without an insert mode the target becomes the new parent. Otherwise the target's
                // parent is used, with the target or its next node as the following sibling.
                if (!_insertAbove.HasValue)
                {
                    newParentNode = _targetNode;
                }
                else
                {
                    newParentNode = _targetNode.Parent;
                    if (_insertAbove == true)
                    {
                        nextSiblingNode = _targetNode;
                    }
                    else if (_insertAbove == false)
                    {
                        // NextNode is null for the last sibling, and that leads MoveNode to
                        // append.
                        nextSiblingNode = _targetNode.NextNode;
                    }
                }

                // Clearing the target before the move stops OnDrawNode from painting the old
                // highlight.
                _targetNode = null;

                var newParent = GetStepFromNode(newParentNode);
                var nextSibling = GetStepFromNode(nextSiblingNode);
                // The presenter decides on the move. The tree changes only if it calls
                // MoveNodeForStep back.
                _owner._designerStepsBrowserPresenter.MoveStep(stepToMove, newParent, nextSibling);
                _owner.treeView1.Invalidate();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnDragEnter(object sender, DragEventArgs e)
            {
                var data = e.Data.GetData(typeof(HierarchyTreeNode));
                // Only the node this helper started dragging is accepted, so data from other drag
                // sources gets no effect.
                e.Effect = data != null && data == _draggedNode ? DragDropEffects.Move : DragDropEffects.None;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnItemDrag(object sender, ItemDragEventArgs e)
            {
                _draggedNode = (TreeNode)e.Item;
                // DoDragDrop runs a modal drag loop and returns only after the drop or cancel.
                _owner.treeView1.DoDragDrop(e.Item, DragDropEffects.Move);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnDragOver(object sender, DragEventArgs e)
            {
                var treeView = (System.Windows.Forms.TreeView)sender;
                var redraw = false;
                var previousTarget = _targetNode;
                var previousInsertAbove = _insertAbove;

                var point = treeView.PointToClient(new Point(e.X, e.Y));
                _targetNode = treeView.GetNodeAt(_lastDragPoint);
                // A vertical pointer change alone forces a repaint, because the insertion line
                // follows the pointer's Y.
                if (_lastDragPoint.Y != point.Y)
                {
                    redraw = true;
                }
                _lastDragPoint = point;

                // && binds tighter than ||, and HasTarget is tested first so the later checks
                // never read a null target. A non-root only child or the dragged node itself
                // always takes child mode.
                if (!HasTarget() || (!IsTargetRoot() && IsTargetOnlyChild() || IsTargetDraggedNode()))
                {
                    _insertAbove = null;
                }
                else if (IsNearTop())
                {
                    _insertAbove = true;
                }
                else if (IsNearBottom())
                {
                    _insertAbove = false;
                }
                else
                {
                    _insertAbove = null;
                }

                // When the target or mode changes, the old target area is also repainted so its
                // line and highlight disappear.
                if (previousInsertAbove != _insertAbove || _targetNode != previousTarget)
                {
                    if (previousTarget != null)
                    {
                        InvalidateNodeArea(previousTarget.Bounds);
                    }
                    redraw = true;
                }

                if (redraw && _targetNode != null)
                {
                    InvalidateNodeArea(_targetNode.Bounds);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnDrawNode(object sender, DrawTreeNodeEventArgs e)
            {
                // Only the current drop target is custom painted. Every other node uses default
                // drawing.
                if (e.Node != _targetNode)
                {
                    e.DrawDefault = true;
                    return;
                }

                var focused = (e.State & TreeNodeStates.Focused) != 0;
                var selected = (e.State & TreeNodeStates.Selected) != 0;
                var foreColor = SystemColors.WindowText;
                var backColor = Color.White;

                // Focused or selected targets keep the system highlight colours, so selection
                // stays visible during a drag.
                if (focused || selected)
                {
                    foreColor = SystemColors.HighlightText;
                    backColor = SystemColors.Highlight;
                }

                var font = _owner.treeView1.Font;
                TextRenderer.DrawText(e.Graphics, e.Node.Text, font, new Point(e.Bounds.X, e.Bounds.Y), foreColor, backColor);

                // A line is drawn only in sibling-insert mode, at the pointer's Y across the
                // node's text bounds.
                if (_insertAbove.HasValue)
                {
                    e.Graphics.DrawLine(_pen, e.Bounds.Left, _lastDragPoint.Y, e.Bounds.Right, _lastDragPoint.Y);
                }
            }
        }
    }
}
