/*
 * A WinForms user control that shows channels, groups and parameters in a multi-select,
 * owner-drawn tree and forwards selection, double-click and drag gestures to an attached
 * presenter. The presenter must be supplied through Initialize before any tree event arrives,
 * because the Presenter property throws while none is attached. Channels rebuilds the top-level
 * nodes. SelectedParameters merges what the selected nodes list. Drawing paints highlight and text
 * itself and adds a progress image beside nodes still browsing, and InvalidateNode marshals to the
 * GUI thread to repaint that widened strip.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class ParameterBrowser : UserControl, IParametersSelector, IParameterBrowserView
    {
        
        public ParameterBrowser()
        {
            InitializeComponent();
            LoadImages();
        }

        #region Public members

        public virtual IEnumerable<string> Channels
        {
            set
            {
                // Drawing is switched to Normal while nodes are cleared and added, then restored
                // to OwnerDrawText, so the custom DrawNode handler is not invoked during the
                // rebuild.
                parametersTreeView.DrawMode = TreeViewDrawMode.Normal;
                parametersTreeView.Nodes.Clear();

                foreach (var ch in value)
                {
                    parametersTreeView.Nodes.Add(new ChannelTreeNode(ch));
                }
                parametersTreeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
            }
        }

        public virtual bool EnableMultiSelection
        {
            get => parametersTreeView.EnableMultiSelection;
            set => parametersTreeView.EnableMultiSelection = value;
        }

        public virtual Image ProgressImage { get; set; }

        /// <summary>
        /// Every selected node that implements IParametersProvider contributes its parameters, and
        /// the combined list goes through a Distinct keyed on Address. For example, a selected
        /// group listing A and B together with A's own node yields one entry per address.
        /// </summary>
        public virtual IParameter[] SelectedParameters =>
            parametersTreeView.SelectedNodes
                .OfType<IParametersProvider>()
                .SelectMany(p => p.ListParameters())
                .Distinct(p => p.Address)
                .ToArray();

        #endregion

        #region Private members

        private IParameterBrowserPresenter presenter;

        private IContainer components;

        private TreeViewEx parametersTreeView;

        private ImageList imageList;

        private Timer timer;

        /// <summary>
        /// The getter throws when Initialize has not been called, so the after-select, double-click
        /// and drag handlers all fail until a presenter is attached.
        /// </summary>
        private IParameterBrowserPresenter Presenter
        {
            get
            {
                if (presenter == null)
                {
                    throw new Exception(@"Presenter isn't attached.");
                }
                return presenter;
            }

            set => presenter = value;
        }
        #endregion

        #region IParameterBrowserView members

        public virtual void Clear()
        {
            parametersTreeView.Nodes.Clear();
            parametersTreeView.SelectedNode = null;
        }

        public virtual void Initialize(IParameterBrowserPresenter presenter)
        {
            Presenter = presenter;
        }

        /// <summary>
        /// May be called off the UI thread; InvokeOnGui re-enters this method there. The node must
        /// be a TreeNode or the cast throws.
        /// </summary>
        public virtual void InvalidateNode(IBrowsableTreeNode node)
        {
            if (InvokeRequired)
            {
                this.InvokeOnGui(() => InvalidateNode(node));
            }
            else
            {
                var treeViewNode = (TreeNode)node;
                // Width is padded by 20 pixels so the progress image drawn after the text is
                // repainted too. With X=10 and Width=50, the area 10 to 80 is invalidated, which
                // covers an image starting at 63 that is up to 17 pixels wide.
                parametersTreeView.Invalidate(new Rectangle(treeViewNode.Bounds.X,
                    treeViewNode.Bounds.Y, treeViewNode.Bounds.Width + 20, treeViewNode.Bounds.Height));
            }
        }

        public virtual void Mask()
        {
        }

        public virtual void OnCanceled()
        {
            // When the control is not hosted in a form, cancel has no effect.
            if (ParentForm != null)
            {
                ParentForm.Close();
            }
        }

        public virtual void RefreshParameter(IParameter param)
        {
            // In this class this ends in NotSupportedException unless a derived class overrides
            // UpdateParameter.
            UpdateParameter(param.Address, param.Value);
        }

        public virtual void UnMask()
        {
        }

        public virtual void UpdateParameter(ParameterAddress paramAddress, string value)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Protected members

        protected virtual void OnParameterDoubleClicked(ParameterEventArgs e)
        {
            Presenter.OnParameterDoubleClick(e);
        }

        protected virtual void OnParameterDrag(ParameterEventArgs e)
        {
            Presenter.OnParameterDrag(e);
        }

        protected virtual void OnParameterSelected(ParameterEventArgs e)
        {
            Presenter.OnParameterSelected(e);
        }

        protected virtual void OnParametersItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only parameter nodes start a drag. The presenter is notified first, then a
            // DataObject wrapping the parameter is dragged with the Copy effect.
            if (e.Item is ParameterTreeNode)
            {
                var args = new ParameterEventArgs(((ParameterTreeNode)e.Item).Parameter);
                OnParameterDrag(args);
                var data = new DataObject(args.Parameter);
                parametersTreeView.DoDragDrop(data, DragDropEffects.Copy);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The components container owns imageList and timer, since both were constructed with
            // it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private members

        private void LoadImages()
        {
            // Images are added in order, so indices 0 to 3 are board, closed folder, disabled
            // folder and parameter. The tree's default ImageIndex 0 picks the first.
            imageList.Images.Add(Properties.Resources.AmcBoard);
            imageList.Images.Add(Properties.Resources.FolderClosed);
            imageList.Images.Add(Properties.Resources.FolderClosedDisabled);
            imageList.Images.Add(Properties.Resources.Parameter);
        }

        private void OnParametersDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void OnParametersDragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void OnParametersMouseDoubleClick(object sender,
            TreeNodeMouseClickEventArgs e)
        {
            // Reads the tree's SelectedNode rather than the clicked node from the event arguments.
            var treeView = (TreeViewEx)sender;
            if (treeView.SelectedNode is ParameterTreeNode)
            {
                OnParameterDoubleClicked(
                    new ParameterEventArgs(
                        (treeView.SelectedNode as ParameterTreeNode)?.Parameter));
            }
        }

        private void OnParametersAfterSelect(object sender, TreeViewEventArgs e)
        {
            void SelectNode(IParameter param)
            {
                var args = new ParameterEventArgs(param);
                OnParameterSelected(args);
            }

            // Parameter nodes go through the overridable OnParameterSelected. Channel and group
            // nodes go straight to the presenter, and other node types are ignored.
            if (e.Node is ParameterTreeNode p) 
            {
                SelectNode(p.Parameter);
            }
            else if (e.Node is ChannelTreeNode ch) 
            {
                Presenter.OnChannelSelected(new NodeEventArgs(ch));
            }
            else if (e.Node is GroupTreeNode g)
            {
                Presenter.OnGroupSelected(new NodeEventArgs(g));
            }
        }

        private void OnParametersDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Selection is taken from the tree's multi-select set, so every selected node is
            // highlighted, not just the focused one.
            var isSelected = parametersTreeView.IsSelected(e.Node);
            if (isSelected)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
            }

            var textColor = isSelected
                ? SystemColors.HighlightText
                : SystemColors.WindowText;
            TextRenderer.DrawText(e.Graphics, e.Node.Text, parametersTreeView.Font, e.Bounds, textColor,
                TextFormatFlags.VerticalCenter);

            if (e.Node is BrowsableTreeNode p && p.State == NodeState.Browsing && this.ProgressImage != null)
            {
                // The image sits 3 pixels right of the text bounds at their top. With X=20 and
                // Width=60 it is drawn at x=83.
                var widthOff = e.Bounds.Width + e.Bounds.X + 3;
                var point = new Point(widthOff, e.Bounds.Y);
                e.Graphics.DrawImage(this.ProgressImage, widthOff, point.Y);
            }
        }

        private void InitializeComponent()
        {
            #region Initializing components

            this.components = new System.ComponentModel.Container();
            this.parametersTreeView = new DRAVEVIO.DriveStartup.Forms.TreeViewEx();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // parametersTreeView
            // 
            this.parametersTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersTreeView.EnableMultiSelection = true;
            this.parametersTreeView.Location = new System.Drawing.Point(0, 0);
            this.parametersTreeView.Name = "FQiN9DSn3w";
            this.parametersTreeView.SelectedImageIndex = 0;
            this.parametersTreeView.SelectedNodes = new System.Windows.Forms.TreeNode[0];
            this.parametersTreeView.SelectionMode = DRAVEVIO.DriveStartup.Forms.ESelectionMode.All;
            this.parametersTreeView.Size = new System.Drawing.Size(219, 236);
            this.parametersTreeView.TabIndex = 0;
            this.parametersTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnParametersAfterSelect);
            this.parametersTreeView.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.OnParametersDrawNode);
            this.parametersTreeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.parametersTreeView.ImageIndex = 0;
            this.parametersTreeView.ImageList = this.imageList;
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // timer
            // 
            this.timer.Interval = 150;
            // 
            // ParameterBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.parametersTreeView);
            this.Name = "ParameterBrowser";
            this.Size = new System.Drawing.Size(219, 236);
            this.ResumeLayout(false);

            #endregion Initializing components

            #region EventHandlers registration

            parametersTreeView.ItemDrag += new ItemDragEventHandler(OnParametersItemDrag);
            parametersTreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(OnParametersMouseDoubleClick);
            parametersTreeView.AllowDrop = true;
            parametersTreeView.DragOver += new DragEventHandler(OnParametersDragOver);
            parametersTreeView.DragEnter += new DragEventHandler(OnParametersDragEnter);

            #endregion EventHandlers registration
        }
        #endregion
    }
}
