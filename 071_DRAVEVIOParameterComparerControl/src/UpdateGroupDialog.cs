/*
 * Shows a dialog where the user picks a channel and sees that channel's groups in a grid. Setting
 * Items fills the channel list from each item's Channel and selects the first entry. Changing the
 * selection binds the grid to the Groups of the item at the same position in Items. OK and Cancel
 * close the dialog with their own DialogResult.
 */
namespace DRAVEVIO.ParameterComparer.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public class UpdateGroupDialog : DRAVEVIO.DriveStartup.Forms.ScalableForm
    {
        private IEnumerable<UpdateGroupItem> items;
        private IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Button cancelButton;
        private DRAVEVIO.DriveStartup.Forms.Button okButton;
        private DRAVEVIO.DriveStartup.Forms.Panel separatorPanel;
        private DRAVEVIO.DriveStartup.Forms.ComboBox channelComboBox;
        private DRAVEVIO.DriveStartup.Forms.Label channelLabel;
        private DRAVEVIO.DriveStartup.Forms.GroupBox groupInformationGroupBox;
        private DRAVEVIO.DriveStartup.Forms.DataGridView groupsDataGridView;

        public UpdateGroupDialog()
        {
            this.InitializeComponent();
            this.channelComboBox.SelectedIndexChanged += new EventHandler(this.OnChannelSelectedIndexChanged);
        }

        public IEnumerable<UpdateGroupItem> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
                // Channel names keep the order of Items, so a combo box index is also a position
                // in Items, which OnChannelSelectedIndexChanged relies on.
                object[] channelNames = Enumerable.ToArray<string>(Enumerable.Select<UpdateGroupItem, string>(this.items, x => x.Channel));
                this.channelComboBox.Items.Clear();
                this.channelComboBox.Items.AddRange(channelNames);
                // Clear resets the selection to -1, so selecting 0 raises SelectedIndexChanged and
                // binds the grid to the first item.
                this.channelComboBox.SelectedIndex = this.channelComboBox.Items.Count > 0 ? 0 : -1;
                // With zero or one channel there is no other choice to make, so the box is
                // disabled.
                this.channelComboBox.Enabled = this.channelComboBox.Items.Count > 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cancelButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.okButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.separatorPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.channelComboBox = new DRAVEVIO.DriveStartup.Forms.ComboBox();
            this.channelLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.groupInformationGroupBox = new DRAVEVIO.DriveStartup.Forms.GroupBox();
            this.groupsDataGridView = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            this.groupInformationGroupBox.SuspendLayout();
            ((ISupportInitialize)this.groupsDataGridView).BeginInit();
            this.SuspendLayout();
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.FlatStyle = FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(298, 349);
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "C&ancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.FlatStyle = FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(217, 349);
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "&OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.separatorPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.separatorPanel.BackColor = SystemColors.ControlDark;
            this.separatorPanel.Location = new System.Drawing.Point(12, 339);
            this.separatorPanel.Size = new System.Drawing.Size(361, 1);
            this.separatorPanel.TabIndex = 6;
            this.channelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.channelComboBox.FlatStyle = FlatStyle.Flat;
            this.channelComboBox.FormattingEnabled = true;
            this.channelComboBox.Location = new System.Drawing.Point(67, 12);
            this.channelComboBox.Size = new System.Drawing.Size(306, 21);
            this.channelComboBox.TabIndex = 7;
            this.channelLabel.AutoSize = true;
            this.channelLabel.Location = new System.Drawing.Point(12, 15);
            this.channelLabel.Size = new System.Drawing.Size(49, 13);
            this.channelLabel.TabIndex = 9;
            this.channelLabel.Text = "Channel";
            this.groupInformationGroupBox.Controls.Add(this.groupsDataGridView);
            this.groupInformationGroupBox.Location = new System.Drawing.Point(12, 40);
            this.groupInformationGroupBox.Size = new System.Drawing.Size(361, 293);
            this.groupInformationGroupBox.TabIndex = 10;
            this.groupInformationGroupBox.TabStop = false;
            this.groupInformationGroupBox.Text = "Group Information";
            this.groupsDataGridView.AllowUserToAddRows = false;
            this.groupsDataGridView.AllowUserToDeleteRows = false;
            this.groupsDataGridView.BackgroundColor = SystemColors.Window;
            this.groupsDataGridView.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.groupsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.groupsDataGridView.ColumnHeadersVisible = false;
            this.groupsDataGridView.Dock = DockStyle.Fill;
            this.groupsDataGridView.Location = new System.Drawing.Point(3, 16);
            this.groupsDataGridView.RowHeadersVisible = false;
            this.groupsDataGridView.RowTemplate.Resizable = DataGridViewTriState.False;
            this.groupsDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.groupsDataGridView.Size = new System.Drawing.Size(355, 274);
            this.groupsDataGridView.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(385, 384);
            this.Controls.Add(this.groupInformationGroupBox);
            this.Controls.Add(this.channelLabel);
            this.Controls.Add(this.channelComboBox);
            this.Controls.Add(this.separatorPanel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "UpdateGroupDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.groupInformationGroupBox.ResumeLayout(false);
            ((ISupportInitialize)this.groupsDataGridView).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OnChannelSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.channelComboBox.Items.Count > 0)
            {
                // ElementAt enumerates Items again, so Items must yield the same order each time
                // it is read.
                this.groupsDataGridView.DataSource = Enumerable.ElementAt<UpdateGroupItem>(this.Items, this.channelComboBox.SelectedIndex).Groups;
                // Columns are created by the binding, so the last one can only be stretched to
                // fill the remaining width after the DataSource is set.
                this.groupsDataGridView.Columns[this.groupsDataGridView.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
        }
    }
}
