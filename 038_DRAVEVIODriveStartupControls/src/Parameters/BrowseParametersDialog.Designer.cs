namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    partial class BrowseParametersDialog
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._parameterBrowser = new DRAVEVIO.DriveStartup.Controls.ParameterBrowser();
            this._labelParametersDisabled = new DRAVEVIO.DriveStartup.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._addWriteParameter = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _parameterBrowser
            // 
            this._parameterBrowser.ContextMenuStrip = this.contextMenuStrip1;
            this._parameterBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._parameterBrowser.EnableMultiSelection = true;
            this._parameterBrowser.Location = new System.Drawing.Point(0, 0);
            this._parameterBrowser.Name = "_parameterBrowser";
            this._parameterBrowser.ProgressImage = null;
            this._parameterBrowser.Size = new System.Drawing.Size(184, 293);
            this._parameterBrowser.TabIndex = 5;
            // 
            // _labelParametersDisabled
            // 
            this._labelParametersDisabled.BackColor = System.Drawing.Color.White;
            this._labelParametersDisabled.DisabledColor = null;
            this._labelParametersDisabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this._labelParametersDisabled.Location = new System.Drawing.Point(0, 0);
            this._labelParametersDisabled.Name = "_labelParametersDisabled";
            this._labelParametersDisabled.Padding = new System.Windows.Forms.Padding(15);
            this._labelParametersDisabled.Size = new System.Drawing.Size(184, 293);
            this._labelParametersDisabled.TabIndex = 8;
            this._labelParametersDisabled.Text = "labelParametersDisabled";
            this._labelParametersDisabled.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addWriteParameter});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(114, 26);
            // 
            // _addWriteParameter
            // 
            this._addWriteParameter.Name = "_addWriteParameter";
            this._addWriteParameter.Size = new System.Drawing.Size(113, 22);
            this._addWriteParameter.Text = "addToList";
            this._addWriteParameter.Click += new System.EventHandler(this._addWriteParameter_Click);
            // 
            // BrowseParametersDialog
            // 
            this.ClientSize = new System.Drawing.Size(184, 293);
            this.Controls.Add(this._labelParametersDisabled);
            this.Controls.Add(this._parameterBrowser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "BrowseParametersDialog";
            this.Text = "RemoteBrowse_Caption";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BrowseParametersDialog_KeyUp);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Controls.ParameterBrowser _parameterBrowser;
        private Forms.Label _labelParametersDisabled;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem _addWriteParameter;
    }
}
