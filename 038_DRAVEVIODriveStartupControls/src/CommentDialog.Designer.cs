using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;

namespace DRAVEVIO.DriveStartup.Controls 
{
    partial class CommentDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.m_pnlButtons = new Panel();
            this.m_txtComment = new DRAVEVIO.DriveStartup.Forms.TextBox();
            this.m_btnCancel = new Button();
            this.m_btnOK = new Button();
            this.m_pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_pnlButtons
            // 
            this.m_pnlButtons.Controls.Add(this.m_btnCancel);
            this.m_pnlButtons.Controls.Add(this.m_btnOK);
            this.m_pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_pnlButtons.Location = new System.Drawing.Point(0, 166);
            this.m_pnlButtons.Name = "m_pnlButtons";
            this.m_pnlButtons.Size = new System.Drawing.Size(403, 43);
            this.m_pnlButtons.TabIndex = 1;
            // 
            // m_txtComment
            // 
            this.m_txtComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_txtComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtComment.Location = new System.Drawing.Point(0, 0);
            this.m_txtComment.Multiline = true;
            this.m_txtComment.Name = "m_txtComment";
            this.m_txtComment.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this.m_txtComment.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.m_txtComment.Size = new System.Drawing.Size(403, 166);
            this.m_txtComment.TabIndex = 2;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(212, 8);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 1;
            this.m_btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // m_btnOK
            // 
            this.m_btnOK.Location = new System.Drawing.Point(131, 8);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(75, 23);
            this.m_btnOK.TabIndex = 0;
            this.m_btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            // 
            // CommentDialog
            // 
            this.ClientSize = new System.Drawing.Size(403, 209);
            this.Controls.Add(m_txtComment);
            this.Controls.Add(m_pnlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "CommentDialog";
            this.m_pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DRAVEVIO.DriveStartup.Forms.Panel m_pnlButtons;
        private DRAVEVIO.DriveStartup.Forms.TextBox m_txtComment;
        private DRAVEVIO.DriveStartup.Forms.Button m_btnCancel;
        private DRAVEVIO.DriveStartup.Forms.Button m_btnOK;
    }
}
