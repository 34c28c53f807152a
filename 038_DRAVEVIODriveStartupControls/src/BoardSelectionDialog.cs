/*
 * Shows a list of channels in a grid and returns the names of the rows the user selects. A caller
 * assigns Items, which rebuilds a binding list of row models; that list is the grid's data source,
 * so the grid redraws with an image and a name per row. After the dialog closes, SelectedItems
 * maps each selected row index back into the list to read its name. The constructor must create
 * the list and the controls before it sets texts and binds columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.Model.Drive;
using DataGridViewTextBoxColumn = DRAVEVIO.DriveStartup.Forms.DataGridViewTextBoxColumn;
using DataGridViewRow = System.Windows.Forms.DataGridViewRow;
using DataGridViewImageColumn = DRAVEVIO.DriveStartup.Forms.DataGridViewImageColumn;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Dialog to select OPC boards from a list of channels.
    /// </summary>
    public class BoardSelectionDialog : ScalableForm, IComponentTextInitialization
    {
        /// <summary>
        /// SelectedItems depends on each grid row's index matching the position of its model in
        /// this list, because the grid is bound directly to it.
        /// </summary>
        private readonly BindingList<OpcBoardSelectorModel> boards;
        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Button cancelButton;
        private DRAVEVIO.DriveStartup.Forms.Button okButton;
        private DRAVEVIO.DriveStartup.Forms.DataGridView channelsDataGrid;

        /// <summary>
        /// The grid displays only Image and Name, through the columns' DataPropertyName. The other
        /// properties are stored on the row but not shown.
        /// </summary>
        protected class OpcBoardSelectorModel
        {
            private int _channelNumber;
            private string _driveType;
            private Image _img;
            private string _name;
            private int _nodeNumber;
            private DrivePlatformType _platformType;

            public virtual int ChannelNumber
            {
                get { return this._channelNumber; }
                set { this._channelNumber = value; }
            }

            public virtual string DriveType
            {
                get { return this._driveType; }
                set { this._driveType = value; }
            }

            public virtual Image Image
            {
                get { return this._img; }
                set { this._img = value; }
            }

            public virtual string Name
            {
                get { return this._name; }
                set { this._name = value; }
            }

            public virtual int NodeNumber
            {
                get { return this._nodeNumber; }
                set { this._nodeNumber = value; }
            }

            public virtual DrivePlatformType PlatformType
            {
                get { return this._platformType; }
                set { this._platformType = value; }
            }
        }

        public BoardSelectionDialog()
        {
            // The list must exist before InitializeGridColumns assigns it as the grid's
            // DataSource.
            this.boards = new BindingList<OpcBoardSelectorModel>();
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            this.InitializeComponentText();
            // This has to run after InitializeComponent, because it uses channelsDataGrid, which
            // that method creates.
            this.InitializeGridColumns();
        }

        public virtual IChannelInfo[] Items
        {
            set
            {
                // OK is enabled only when at least one channel is given. Both null and an empty
                // array disable it.
                this.okButton.Enabled = value != null && value.Length != 0;

                // A null value leaves the existing rows in place. An empty array falls through and
                // clears them.
                if (value == null)
                {
                    return;
                }
                // Clear and Add raise BindingList change notifications, so the bound grid
                // refreshes without rebinding.
                this.boards.Clear();
                foreach (IChannelInfo channel in value)
                {
                    // Every row gets the same board image, whatever its platform type.
                    OpcBoardSelectorModel boardInfo = new OpcBoardSelectorModel()
                    {
                        Name = channel.Name,
                        PlatformType = channel.BoardPlatform.ToDrivePlatformType(),
                        Image = Properties.Resources.AmcBoard,
                        DriveType = channel.DriveType,
                        ChannelNumber = channel.ChannelNumber,
                        NodeNumber = channel.NodeNumber
                    };

                    this.boards.Add(boardInfo);
                }
            }
        }

        public virtual bool MultiSelect
        {
            get
            {
                // The grid uses FullRowSelect, so this controls whether more than one whole row
                // can be selected.
                return this.ChannelsDataGrid.MultiSelect;
            }

            set
            {
                this.ChannelsDataGrid.MultiSelect = value;
            }
        }

        public virtual string[] SelectedItems
        {
            get
            {
                List<string> selectedItems = new List<string>();

                // The names come back in the order of the grid's SelectedRows collection, which is
                // not necessarily list order.
                foreach (DataGridViewRow row in this.ChannelsDataGrid.SelectedRows)
                {
                    // For example, if rows 0 and 2 are selected, this returns boards[0].Name and
                    // boards[2].Name.
                    selectedItems.Add(this.boards[row.Index].Name);
                }

                return selectedItems.ToArray();
            }
        }

        protected virtual System.Windows.Forms.DataGridView ChannelsDataGrid
        {
            get
            {
                return this.channelsDataGrid;
            }
        }

        /// <summary>
        /// Initializes the text on controls
        /// </summary>
        public virtual void InitializeComponentText()
        {
            // Returns early once the form is disposed, so disposed controls are not touched.
            if (this.IsDisposed)
            {
                return;
            }

            this.okButton.Text = Translator.Translate("RUNNING_VERSION_LISTING_DIALOG_OK_BUTTON");
            this.cancelButton.Text = Translator.Translate("RUNNING_VERSION_LISTING_DIALOG_CANCEL_BUTTON");

            this.Text = Translator.Translate("OPC_BOARDS_SELECTION_DIALOG_DESCRIPTION");
        }

        private void InitializeGridColumns()
        {
            // Without this, binding would add a column for every public model property, not just
            // the two added below.
            this.ChannelsDataGrid.AutoGenerateColumns = false;

            this.ChannelsDataGrid.Columns.Add(new DataGridViewImageColumn()
            {
                DataPropertyName = "Image",
                Width = 30
            });

            // Fill makes the name column take all width left after the 30-pixel image column.
            this.ChannelsDataGrid.Columns.Add(new DataGridViewTextBoxColumn()
            {
                DataPropertyName = "Name",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
            });

            this.ChannelsDataGrid.DataSource = this.boards;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only when called through Dispose(), not from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.okButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.cancelButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.channelsDataGrid = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.channelsDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(124, 238);
            this.okButton.Name = "OKButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            //
            // CancelButton
            //
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(205, 238);
            this.cancelButton.Name = "CancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            //
            // ChannelsDataGrid
            //
            this.channelsDataGrid.AllowUserToAddRows = false;
            this.channelsDataGrid.AllowUserToDeleteRows = false;
            this.channelsDataGrid.AllowUserToResizeColumns = false;
            this.channelsDataGrid.AllowUserToResizeRows = false;
            this.channelsDataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.channelsDataGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.channelsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.channelsDataGrid.ColumnHeadersVisible = false;
            this.channelsDataGrid.Location = new System.Drawing.Point(12, 12);
            this.channelsDataGrid.Name = "ChannelsDataGrid";
            this.channelsDataGrid.ReadOnly = true;
            this.channelsDataGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.channelsDataGrid.RowHeadersVisible = false;
            this.channelsDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.channelsDataGrid.Size = new System.Drawing.Size(268, 220);
            this.channelsDataGrid.TabIndex = 3;
            // 
            // SimpleChannelForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.channelsDataGrid);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SimpleChannelForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BoardSelectionDialog";
            ((System.ComponentModel.ISupportInitialize)(this.channelsDataGrid)).EndInit();
            this.ResumeLayout(false);
        }

    }

}
