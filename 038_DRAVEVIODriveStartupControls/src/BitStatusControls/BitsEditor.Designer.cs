namespace DRAVEVIO.DriveStartup.Controls.BitStatusControls
{
    partial class BitsEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._editorToolTip = new Forms.ToolTip(this.components);
            this._tableLayoutPanel = new Forms.TableLayoutPanel();
            this._groupBoxControl = new Forms.GroupBox();
            this._groupBoxControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.BackColor = System.Drawing.SystemColors.Control;
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 2;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(204, 90);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // groupBoxControl
            // 
            this._groupBoxControl.AutoSize = true;
            this._groupBoxControl.Controls.Add(this._tableLayoutPanel);
            this._groupBoxControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupBoxControl.Location = new System.Drawing.Point(0, 0);
            this._groupBoxControl.Name = "_groupBoxControl";
            this._groupBoxControl.Size = new System.Drawing.Size(210, 109);
            this._groupBoxControl.TabIndex = 1;
            this._groupBoxControl.TabStop = false;
            this._groupBoxControl.Text = "_groupBoxControl";
            // 
            // BitsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this._groupBoxControl);
            this.Name = "BitsEditor";
            this.Size = new System.Drawing.Size(210, 109);
            this._groupBoxControl.ResumeLayout(false);
            this._groupBoxControl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Fields
        /// <summary>
        /// The group box
        /// </summary>
        private Forms.GroupBox _groupBoxControl;

        /// <summary>
        /// The layout panel holding the bit check boxes
        /// </summary>
        private Forms.TableLayoutPanel _tableLayoutPanel;

        /// <summary>
        /// The tooltip
        /// </summary>
        private Forms.ToolTip _editorToolTip;
        #endregion
    }
}
