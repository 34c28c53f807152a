/*
 * A WinForms control that shows a channel → group → parameter tree in a tree grid and passes user
 * actions to a presenter. The host must call Initialize before any user event arrives, then assign
 * Channels to build the top level and attach the grid handlers. Clear detaches those handlers and
 * empties the tree, so it belongs between two Channels assignments. Mask and UnMask show or hide a
 * loading label drawn over the grid. UpdateParameter and RefreshParameter find a parameter node by
 * address and repaint it, and drag-drop hands out the parameter object itself.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Common;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    public class RichParameterBrowser : UserControl, IParameterBrowserView, IComponentTextInitialization
    {
        private IParameterBrowserPresenter presenter;
        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Controls.Common.TreeGridView dataGrid;
        private System.Windows.Forms.ContextMenuStrip groupsContextMenu;
        private System.Windows.Forms.ToolStripMenuItem sortTMItem;
        private System.Windows.Forms.Label progressLabel;

        /// <summary>
        /// The getter throws when Initialize has not been called, so every handler that forwards to
        /// the presenter fails loudly rather than silently doing nothing.
        /// </summary>
        private IParameterBrowserPresenter Presenter
        {
            get
            {
                if (presenter == null)
                {
                    throw new Exception("Presenter is not set on RichParameterBrowser control");
                }
                else
                {
                    return presenter;
                }
            }
            set
            {
                presenter = value;
            }
        }

        public RichParameterBrowser()
        {
            this.InitializeComponent();
            InitializeComponentText();
            // Set after InitializeComponent, because the designer code creates the columns and the
            // header text is applied just above.
            this.dataGrid.Columns[0].Width = 200;
            // The behaviour asks DataGridDragDropBehaviour_DoDragDrop whether a drag may start and
            // what data it carries.
            DataGridDragDropBehaviour dragDropBehaviour = new DataGridDragDropBehaviour(dataGrid);
            dragDropBehaviour.DoDragDrop += DataGridDragDropBehaviour_DoDragDrop;
            this.progressLabel.Visible = false;
        }

        #region IParameterBrowserView Members

        /// <summary>
        /// Every string becomes a channel folder node that shares the groups context menu. The
        /// selection is cleared before the handlers are attached, so building the tree raises no
        /// presenter calls. Assigning twice without Clear attaches each handler twice, and every
        /// click would then reach the presenter twice.
        /// </summary>
        public virtual System.Collections.Generic.IEnumerable<string> Channels
        {
            set
            {
                foreach (string item in value)
                {
                    FolderChannelTreeNode node = new FolderChannelTreeNode(item);
                    node.ContextMenuStrip = this.groupsContextMenu;
                    node.GroupContextMenu = this.groupsContextMenu;
                    this.dataGrid.Nodes.Add(node);
                }
                this.dataGrid.RefreshView();
                this.dataGrid.ClearSelection();
                this.dataGrid.SelectionChanged += new System.EventHandler(DataGrid_SelectionChanged);
                this.dataGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(DataGrid_CellDoubleClick);
            }
        }

        /// <summary>
        /// Removing through new delegate instances still works, because delegates compare equal
        /// when they have the same target and method.
        /// </summary>
        public virtual void Clear()
        {
            this.dataGrid.SelectionChanged -= new System.EventHandler(DataGrid_SelectionChanged);
            this.dataGrid.CellDoubleClick -= new System.Windows.Forms.DataGridViewCellEventHandler(DataGrid_CellDoubleClick);
            this.dataGrid.Nodes.Clear();
        }

        public virtual void Initialize(IParameterBrowserPresenter presenter)
        {
            this.Presenter = presenter;
        }

        public virtual void InitializeComponentText()
        {
            // Returns early so that translated text applied after disposal does not touch controls
            // that are already disposed.
            if (this.IsDisposed)
            {
                return;
            }
            this.sortTMItem.Text = Translator.Translate("Sort");
            this.dataGrid.SetColumnHeaders(new string[] { Translator.Translate("Name"), Translator.Translate("Value"), Translator.Translate("Min"), Translator.Translate("Max"), Translator.Translate("Unit") });
            this.progressLabel.Text = Translator.Translate("Loading...");
        }

        public virtual void InvalidateNode(IBrowsableTreeNode inputNode)
        {
            Action action = () =>
            {
                var node = inputNode as TreeGridViewNode;
                if (node == null)
                {
                    return;
                }
                // A leaf with no parent is not in the visible tree, so only attached nodes or
                // nodes with children are repainted.
                if (dataGrid != null && (node.Parent != null || node.Nodes.Count != 0))
                {
                    dataGrid.InvalidateNode(node);
                }
            };

            // Calls that arrive off the GUI thread are marshalled through InvokeOnGui, and calls
            // on the GUI thread run the action directly.
            if (dataGrid.InvokeRequired)
                dataGrid.InvokeOnGui(action);
            else
                action();
        }

        /// <summary>
        /// The label is docked to fill and added to Controls before the grid, so it sits in front
        /// and covers the grid while it is visible.
        /// </summary>
        public virtual void Mask()
        {
            this.progressLabel.BeginInvokeOnGui(ctrl => ctrl.Visible = true);
        }

        public virtual void OnCanceled()
        {
            // Inside RichParameterBrowserDialog the form is only hidden through HideRequest, while
            // any other parent form is closed.
            var form = this.ParentForm as RichParameterBrowserDialog;
            if (form != null)
            {
                form.HideRequest();
                return;
            }
            if (this.ParentForm != null)
            {
                this.ParentForm.Close();
            }
        }

        public virtual Image ProgressImage
        {
            set
            {
                // Each assignment replaces the grid's painter with a new DataLoadingPainter built
                // around the image.
                this.dataGrid.Painter = new DataLoadingPainter(this.dataGrid, value);
            }
        }

        public virtual void RefreshParameter(IParameter param)
        {
            this.UpdateParameter(param.Address, param.Value);
        }

        public virtual void UnMask()
        {
            this.progressLabel.BeginInvokeOnGui(ctrl => ctrl.Visible = false);
        }

        public virtual void UpdateParameter(DriveStartup.DriveConnectivity.Api.Parameters.ParameterAddress paramAddress, string value)
        {
            // Only depth-three nodes (channel, group, parameter) are searched. SingleOrDefault
            // throws if two parameters share an address, and returns null when none match.
            var parameterNode = dataGrid.Nodes
                .SelectMany(channel => channel.Nodes)
                .SelectMany(group => group.Nodes)
                .OfType<ParameterDataParameterTreeNode>()
                .SingleOrDefault(pn => pn.Parameter.Address.Equals(paramAddress));
            if (parameterNode == null)
            {
                return;
            }
            if (dataGrid != null)
            {
                // The new value is written into the node's parameter object and then repainted, so
                // the grid shows the string exactly as it was passed in.
                parameterNode.Parameter.Value = value;
                this.dataGrid.InvalidateNode(parameterNode);
            }
        }

        #endregion IParameterBrowserView Members

        #region Protected methods

        protected virtual void OnGroupDoubleClicked(NodeEventArgs e)
        {
            this.Presenter.OnGroupDoubleClicked(e);
        }

        protected virtual void OnParameterDoubleClicked(ParameterEventArgs e)
        {
            this.Presenter.OnParameterDoubleClick(e);
        }

        protected virtual void OnParameterDrag(ParameterEventArgs e)
        {
            this.Presenter.OnParameterDrag(e);
        }

        protected virtual void OnParameterSelected(ParameterEventArgs e)
        {
            this.Presenter.OnParameterSelected(e);
        }

        #endregion Protected methods

        #region Private methods

        private void GroupsContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // The menu is cancelled unless the selected node is Browsed. With no selection it
            // opens.
            if (this.dataGrid.SelectedRows.Count > 0)
            {
                var selectedRow = this.dataGrid.SelectedRows[0];
                IBrowsableTreeNode selectedNode = (IBrowsableTreeNode)this.dataGrid.GetNodeAtRow(selectedRow.Index);
                if (selectedNode.State != NodeState.Browsed)
                {
                    e.Cancel = true;
                }
            }
        }

        private void DataGridDragDropBehaviour_DoDragDrop(object sender, DragDropEventArgs e)
        {
            ParameterDataParameterTreeNode parameter = dataGrid.GetNodeAtRow(e.Row) as ParameterDataParameterTreeNode;
            // Rows that are not parameters cancel the drag, and parameter rows carry their
            // IParameter as the drag data.
            e.Cancel = parameter == null;
            if (parameter != null)
            {
                e.Data = parameter.Parameter;
            }
        }

        private void SelectionAccepted(IBrowsableTreeNode node, int rowIndex)
        {
            // The node is reset and its row repainted before the presenter is told. A group or
            // channel node is then reported as newly selected, and any other node type gets no
            // presenter call.
            node.Reset();
            this.dataGrid.InvalidateRow(rowIndex);
            if (node is FolderGroupTreeNode)
                this.Presenter.OnGroupSelected(new NodeEventArgs(node));
            else
            if (node is FolderChannelTreeNode)
                this.Presenter.OnChannelSelected(new NodeEventArgs(node));
        }

        private void SortTMItem_Click(object sender, EventArgs e)
        {
            // Sort works on the first selected row; with nothing selected it does nothing.
            var selectedRow = this.dataGrid.SelectedRows.Count > 0 ? this.dataGrid.SelectedRows[0] : null;
            IBrowsableTreeNode selectedNode = selectedRow == null ? null : (IBrowsableTreeNode)this.dataGrid.GetNodeAtRow(selectedRow.Index);
            if (selectedNode != null)
            {
                this.SelectionAccepted(selectedNode, selectedRow.Index);
            }
        }

        private void DataGrid_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// A parameter row reports a parameter double-click and a group row reports a group
        /// double-click. The node is repainted in both cases.
        /// </summary>
        private void DataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            TreeGridViewNode node = this.dataGrid.GetNodeAtRow(e.RowIndex);
            if (node is ParameterDataParameterTreeNode)
            {
                this.OnParameterDoubleClicked(new ParameterEventArgs((node as ParameterDataParameterTreeNode).Parameter));
            }
            if (node is FolderGroupTreeNode)
            {
                this.OnGroupDoubleClicked(new NodeEventArgs((FolderGroupTreeNode)node));
            }
            this.dataGrid.InvalidateNode(node);
        }

        /// <summary>
        /// Channel and group selections are reported for each selected row, while a parameter is
        /// reported only for the first one. MultiSelect is false, so at most one row is selected
        /// anyway.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, System.EventArgs e)
        {
            TreeGridViewNode treeGridViewNode;
            foreach (System.Windows.Forms.DataGridViewRow selectedRow in this.dataGrid.SelectedRows)
            {
                treeGridViewNode = this.dataGrid.GetNodeAtRow(selectedRow.Index);
                if (treeGridViewNode is FolderChannelTreeNode)
                {
                    this.Presenter.OnChannelSelected(new NodeEventArgs((FolderChannelTreeNode)treeGridViewNode));
                }
                if (treeGridViewNode is FolderGroupTreeNode)
                {
                    this.Presenter.OnGroupSelected(new NodeEventArgs((FolderGroupTreeNode)treeGridViewNode));
                }
            }

            if (this.dataGrid.SelectedRows.Count > 0)
            {
                treeGridViewNode = this.dataGrid.GetNodeAtRow(this.dataGrid.SelectedRows[0].Index);
                if (treeGridViewNode is ParameterDataParameterTreeNode)
                {
                    this.OnParameterSelected(new ParameterEventArgs(((ParameterDataParameterTreeNode)treeGridViewNode).Parameter));
                }
            }
        }

        #endregion Private methods

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container owns the context menu because the menu is created with it, so
                // disposing the container disposes the menu too.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is set up read-only, virtual-mode and full-row single selection, and folders
        /// expand only through plus/minus clicks.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGrid = new DRAVEVIO.DriveStartup.Controls.Common.TreeGridView();
            this.groupsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sortTMItem = new System.Windows.Forms.ToolStripMenuItem();
            this.progressLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.groupsContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.CollapsedNodeImage = null;
            this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.Lavender;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGrid.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGrid.DrawHorizontalLines = false;
            this.dataGrid.DrawVerticalLines = false;
            this.dataGrid.ExpandedNodeImage = null;
            this.dataGrid.ExpandOn = DRAVEVIO.DriveStartup.Controls.Common.TreeGridViewExpandOn.PlusMinusClick;
            this.dataGrid.FullRowFolders = true;
            this.dataGrid.Location = new System.Drawing.Point(0, 0);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.PartiallyExpandedNodeImage = null;
            this.dataGrid.PlusMinusType = DRAVEVIO.DriveStartup.Controls.Common.TreeGridViewPlusMinusType.System;
            this.dataGrid.ReadOnly = true;
            this.dataGrid.RowHeadersWidth = 4;
            this.dataGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGrid.RowTemplate.DefaultHeaderCellType = typeof(DRAVEVIO.DriveStartup.Controls.Common.EmptyRowHeaderCell);
            this.dataGrid.SelectionAppearance = null;
            this.dataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGrid.ShowLines = true;
            this.dataGrid.Size = new System.Drawing.Size(313, 233);
            this.dataGrid.TabIndex = 0;
            this.dataGrid.VirtualMode = true;
            this.dataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataGrid_MouseDown);
            // 
            // groupsContextMenu
            // 
            this.groupsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sortTMItem});
            this.groupsContextMenu.Name = "groupsContextMenu";
            this.groupsContextMenu.Size = new System.Drawing.Size(114, 26);
            this.groupsContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.GroupsContextMenu_Opening);
            // 
            // sortTMItem
            // 
            this.sortTMItem.Name = "sortTMItem";
            this.sortTMItem.Size = new System.Drawing.Size(113, 22);
            this.sortTMItem.Text = "Sort";
            this.sortTMItem.Click += new System.EventHandler(this.SortTMItem_Click);
            // 
            // progressLabel
            // 
            this.progressLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressLabel.Location = new System.Drawing.Point(0, 0);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(313, 233);
            this.progressLabel.TabIndex = 1;
            this.progressLabel.Text = "Loading...";
            this.progressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RichParameterBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressLabel);
            this.Controls.Add(this.dataGrid);
            this.Name = "RichParameterBrowser";
            this.Size = new System.Drawing.Size(313, 233);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.groupsContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
