/*
 * Provides a file-picking control: a text box holds the path, and a browse button opens an
 * open-file dialog whose choice is written into that text box. FileName reads and writes the text
 * box, while Filter and Multiselect pass straight through to the dialog, so they should be set
 * before the user browses. Every text change, whether typed, set through FileName or produced by
 * the dialog, is re-raised as ValueChanged with the control as sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using Button = DRAVEVIO.DriveStartup.Forms.Button;
using TextBox = DRAVEVIO.DriveStartup.Forms.TextBox;

namespace DRAVEVIO.DriveStartup.Controls
{
    [LocalizedDisplayName("SD.Toolbox.Controls.FileChooser.DisplayName")]
    [ToolboxBitmap(typeof(Button), "Resources.SaveFileDialog.bmp")]
    public class FileChooser : UserControl
    {
        private IContainer components;
        private Button BrowseButton;
        private OpenFileDialog fileDialog;
        private TextBox FileNameTextBox;

        public FileChooser()
        {
            InitializeComponent();
            // Hooked after InitializeComponent so that the text box already exists; this link is
            // what turns text edits into ValueChanged.
            FileNameTextBox.TextChanged += InternalValueHasChanged;
        }

        public virtual event EventHandler ValueChanged = delegate { };

        public virtual string FileName
        {
            get { return FileNameTextBox.Text; }
            set { FileNameTextBox.Text = value; }
        }

        public virtual string Filter
        {
            get { return fileDialog.Filter; }
            set { fileDialog.Filter = value; }
        }

        public virtual bool Multiselect
        {
            get { return fileDialog.Multiselect; }
            set { fileDialog.Multiselect = value; }
        }

        private void BrowseButtonClick(object sender, EventArgs e)
        {
            // Cancelling leaves the current text untouched. With Multiselect on, picking a.txt and
            // b.txt yields "a.txt; b.txt".
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                if (fileDialog.Multiselect)
                {
                    FileName = string.Join("; ", fileDialog.FileNames);
                }
                else
                {
                    FileName = fileDialog.FileName;
                }
            }
        }

        private void InternalValueHasChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
            // The dialog is not held in components, so it is disposed here directly, whatever the
            // value of disposing.
            fileDialog.Dispose();
        }

        private void InitializeComponent()
        {
            this.BrowseButton = new Button();
            this.fileDialog = new OpenFileDialog();
            this.FileNameTextBox = new TextBox();
            this.SuspendLayout();

            // 
            // BrowseButton
            // 
            this.BrowseButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.BrowseButton.FlatStyle = FlatStyle.Flat;
            this.BrowseButton.Location = new Point(154, 0);
            this.BrowseButton.Name = "btnBrowse";
            this.BrowseButton.Size = new Size(41, 25);
            this.BrowseButton.TabIndex = 1;
            this.BrowseButton.Text = "...";
            this.BrowseButton.TextAlign = ContentAlignment.TopCenter;
            this.BrowseButton.UseVisualStyleBackColor = true;
            this.BrowseButton.Margin = new Padding(0);
            this.BrowseButton.Click += BrowseButtonClick;

            // 
            // fileDialog
            // 
            this.fileDialog.FileName = "";

            // 
            // FileNameTextBox
            // 
            this.FileNameTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            this.FileNameTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.FileNameTextBox.Location = new Point(0, 3);
            this.FileNameTextBox.Name = "txtPath";
            this.FileNameTextBox.Size = new Size(153, 20);
            this.FileNameTextBox.TabIndex = 2;

            // 
            // FileNamePicker
            // 
            this.Margin = new Padding(0);
            this.BackColor = SystemColors.Control;
            this.Controls.Add(FileNameTextBox);
            this.Controls.Add(BrowseButton);
            this.Name = "FileNamePicker";
            this.Size = new Size(195, 25);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
