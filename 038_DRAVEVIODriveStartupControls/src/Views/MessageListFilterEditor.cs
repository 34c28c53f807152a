/*
 * Shows three check boxes, for errors, warnings and information, each beside a 16x16 icon, and
 * reports which are checked as a bit mask through Filter. The constructor builds the layout first,
 * then replaces the placeholder captions with translated text. Reset checks all three boxes again.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Properties;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    public class MessageListFilterEditor : UserControl, IComponentTextInitialization
    {
        public MessageListFilterEditor()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the check boxes it captions are created
            // there.
            InitializeComponentText();
        }

        public virtual void InitializeComponentText()
        {
            // Captions are only written while the control is not disposed.
            if (IsDisposed == false)
            {
                chkShowInformation.Text = $"{Translator.Translate("24030")}";
                chkShowWarnings.Text = $"{Translator.Translate("23604")}";
                chkShowErrors.Text = $"{Translator.Translate("23784")}";
            }
        }

        /// <summary>
        /// Information adds 1, warnings 2 and errors 4; with warnings and errors checked the mask
        /// is 2|4 = 6, and with none checked it is 0.
        /// </summary>
        public virtual int Filter => 0 |
                                     ((this.chkShowInformation.Checked) ? 1 : 0) |
                                     ((this.chkShowWarnings.Checked) ? 2 : 0) |
                                     ((this.chkShowErrors.Checked) ? 4 : 0);

        public virtual void Reset()
        {
            // Restores the same all-checked state the layout starts with, so Filter becomes 7.
            chkShowErrors.Checked = chkShowWarnings.Checked = chkShowInformation.Checked = true;
        }

        #region Implementation
        private void InitializeComponent()
        {
            this.chkShowInformation = new DRAVEVIO.DriveStartup.Forms.CheckBox();
            this.chkShowErrors = new DRAVEVIO.DriveStartup.Forms.CheckBox();
            this.chkShowWarnings = new DRAVEVIO.DriveStartup.Forms.CheckBox();
            this.pcbErrors = new DRAVEVIO.DriveStartup.Forms.PictureBox();
            this.pcbInformation = new DRAVEVIO.DriveStartup.Forms.PictureBox();
            this.pcbWarnings = new DRAVEVIO.DriveStartup.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pcbInformation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbWarnings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // chkShowInformation
            // 
            this.chkShowInformation.AutoSize = true;
            this.chkShowInformation.Checked = true;
            this.chkShowInformation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowInformation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkShowInformation.Location = new System.Drawing.Point(9, 55);
            this.chkShowInformation.Name = "chkShowInformation";
            this.chkShowInformation.Size = new System.Drawing.Size(75, 17);
            this.chkShowInformation.TabIndex = 2;
            this.chkShowInformation.Text = "checkBox1";
            this.chkShowInformation.UseVisualStyleBackColor = true;
            // 
            // chkShowErrors
            // 
            this.chkShowErrors.AutoSize = true;
            this.chkShowErrors.Checked = true;
            this.chkShowErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowErrors.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkShowErrors.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkShowErrors.Location = new System.Drawing.Point(9, 9);
            this.chkShowErrors.Name = "chkShowErrors";
            this.chkShowErrors.Size = new System.Drawing.Size(50, 17);
            this.chkShowErrors.TabIndex = 0;
            this.chkShowErrors.Text = "checkBox1";
            this.chkShowErrors.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.chkShowErrors.UseVisualStyleBackColor = true;
            // 
            // chkShowWarnings
            // 
            this.chkShowWarnings.AutoSize = true;
            this.chkShowWarnings.Checked = true;
            this.chkShowWarnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowWarnings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkShowWarnings.Location = new System.Drawing.Point(9, 32);
            this.chkShowWarnings.Name = "chkShowWarnings";
            this.chkShowWarnings.Size = new System.Drawing.Size(68, 17);
            this.chkShowWarnings.TabIndex = 1;
            this.chkShowWarnings.Text = "checkBox1";
            this.chkShowWarnings.UseVisualStyleBackColor = true;
            // 
            // pcbErrors
            // 
            this.pcbErrors.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.FaultActive;
            this.pcbErrors.Location = new System.Drawing.Point(95, 9);
            this.pcbErrors.Name = "pcbErrors";
            this.pcbErrors.Size = new System.Drawing.Size(16, 16);
            this.pcbErrors.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pcbErrors.TabIndex = 3;
            this.pcbErrors.TabStop = false;
            // 
            // pcbInformation
            // 
            this.pcbInformation.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Information;
            this.pcbInformation.Location = new System.Drawing.Point(95, 55);
            this.pcbInformation.Name = "pcbInformation";
            this.pcbInformation.Size = new System.Drawing.Size(16, 16);
            this.pcbInformation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pcbInformation.TabIndex = 5;
            this.pcbInformation.TabStop = false;
            // 
            // pcbWarnings
            // 
            this.pcbWarnings.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.WarningActive;
            this.pcbWarnings.Location = new System.Drawing.Point(95, 32);
            this.pcbWarnings.Name = "pcbWarnings";
            this.pcbWarnings.Size = new System.Drawing.Size(16, 16);
            this.pcbWarnings.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pcbWarnings.TabIndex = 4;
            this.pcbWarnings.TabStop = false;
            // 
            // MessageListFilterEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pcbInformation);
            this.Controls.Add(this.pcbWarnings);
            this.Controls.Add(this.pcbErrors);
            this.Controls.Add(this.chkShowInformation);
            this.Controls.Add(this.chkShowWarnings);
            this.Controls.Add(this.chkShowErrors);
            this.Name = "MessageListFilterEditor";
            this.Size = new System.Drawing.Size(127, 82);
            ((System.ComponentModel.ISupportInitialize)(this.pcbInformation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbWarnings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Fields
        private DRAVEVIO.DriveStartup.Forms.CheckBox chkShowWarnings;
        private DRAVEVIO.DriveStartup.Forms.CheckBox chkShowInformation;
        private DRAVEVIO.DriveStartup.Forms.CheckBox chkShowErrors;

        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.PictureBox pcbInformation;
        private DRAVEVIO.DriveStartup.Forms.PictureBox pcbWarnings;
        private DRAVEVIO.DriveStartup.Forms.PictureBox pcbErrors;

        #endregion

        #region Layout
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                (components).Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
