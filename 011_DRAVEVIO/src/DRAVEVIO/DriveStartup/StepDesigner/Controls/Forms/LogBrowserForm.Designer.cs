using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Resources;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls.Forms
{
  partial class LogBrowserForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private TextBox logTxtBox;
    private ContextMenuStrip logContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem clearLogToolStripMenuItem;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.logTxtBox = new TextBox();
      this.logContextMenuStrip = new ContextMenuStrip();
      this.clearLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.logContextMenuStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // logTxtBox
      // 
      this.logTxtBox.BackColor = System.Drawing.Color.WhiteSmoke;
      this.logTxtBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.logTxtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.logTxtBox.Location = new System.Drawing.Point(0, 0);
      this.logTxtBox.Multiline = true;
      this.logTxtBox.Name = "logTxtBox";
      this.logTxtBox.ReadOnly = true;
      this.logTxtBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.logTxtBox.ContextMenuStrip = this.logContextMenuStrip;
      this.logTxtBox.ReadOnlyBackColor = System.Drawing.Color.White;
      this.logTxtBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.logTxtBox.Size = new System.Drawing.Size(822, 231);
      this.logTxtBox.TabIndex = 0;
      this.logTxtBox.WordWrap = false;
      // 
      // logContextMenuStrip
      // 
      this.logContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearLogToolStripMenuItem});
      this.logContextMenuStrip.Name = "logContextMenuStrip";
      this.logContextMenuStrip.Size = new System.Drawing.Size(153, 48);
      // 
      // clearLogToolStripMenuItem
      // 
      this.clearLogToolStripMenuItem.Name = "clearLogToolStripMenuItem";
      this.clearLogToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
      this.clearLogToolStripMenuItem.Text = "Clear log";
      this.clearLogToolStripMenuItem.Click += new System.EventHandler(this.ClearLogToolStripMenuItemClick);
      // 
      // LogBrowserForm
      // 
      this.ClientSize = new System.Drawing.Size(822, 231);
      this.Controls.Add(this.logTxtBox);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
      this.Name = "LogBrowserForm";
      this.Text = "Log browser";
      this.logContextMenuStrip.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
