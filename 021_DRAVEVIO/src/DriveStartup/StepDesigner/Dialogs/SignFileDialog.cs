/*
 * Collects three file paths (destination, source and certificate) and, on OK, passes them to
 * SignedXMLLoader.SaveXmlFile to write a signed XML file, then reports success or failure in a
 * message box. The paths persist between uses through application settings. OnShown loads them
 * into the file choosers, and OnClosed writes the current values back and saves them, so each
 * chooser reopens with the path it held at the last close. The dialog closes after every signing
 * attempt, whether it succeeds or fails, but stays open if any path is missing.
 */
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Dialogs
{
    public class SignFileDialog : ScalableForm
    {
        /// <summary>
        /// Used only to record the full exception text when signing fails; the user is shown just
        /// the message.
        /// </summary>
        private readonly IDSLoggerManager loggerManager;

        #region Constructor

        public SignFileDialog(IDSLoggerManager loggerManager)
        {
            this.loggerManager = loggerManager;
            InitializeComponent();
        }

        #endregion Constructor

        #region Designer

        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Button okBtn;
        private DRAVEVIO.DriveStartup.Controls.FileChooser destFile;
        private DRAVEVIO.DriveStartup.Controls.FileChooser srcFile;
        private DRAVEVIO.DriveStartup.Controls.FileChooser certificate;
        private DRAVEVIO.DriveStartup.Forms.Label certificateLbl;
        private DRAVEVIO.DriveStartup.Forms.Label destFileLbl;
        private DRAVEVIO.DriveStartup.Forms.Label srcFileLbl;

        private void InitializeComponent()
        {
            this.okBtn = new DRAVEVIO.DriveStartup.Forms.Button();
            this.destFile = new DRAVEVIO.DriveStartup.Controls.FileChooser();
            this.certificate = new DRAVEVIO.DriveStartup.Controls.FileChooser();
            this.srcFile = new DRAVEVIO.DriveStartup.Controls.FileChooser();
            this.certificateLbl = new DRAVEVIO.DriveStartup.Forms.Label();
            this.destFileLbl = new DRAVEVIO.DriveStartup.Forms.Label();
            this.srcFileLbl = new DRAVEVIO.DriveStartup.Forms.Label();
            this.SuspendLayout();
            // 
            // okBtn
            // 
            this.okBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okBtn.Location = new System.Drawing.Point(228, 141);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 0;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_OnClick);
            // 
            // destFile
            // 
            this.destFile.BackColor = System.Drawing.SystemColors.Control;
            this.destFile.FileName = "";
            this.destFile.Filter = "";
            this.destFile.Location = new System.Drawing.Point(131, 7);
            this.destFile.Multiselect = false;
            this.destFile.Name = "destFile";
            this.destFile.Size = new System.Drawing.Size(388, 25);
            this.destFile.TabIndex = 3;
            // 
            // certificate
            // 
            this.certificate.BackColor = System.Drawing.SystemColors.Control;
            this.certificate.FileName = "";
            this.certificate.Filter = "";
            this.certificate.Location = new System.Drawing.Point(131, 72);
            this.certificate.Multiselect = false;
            this.certificate.Name = "certificate";
            this.certificate.Size = new System.Drawing.Size(388, 25);
            this.certificate.TabIndex = 4;
            // 
            // srcFile
            // 
            this.srcFile.BackColor = System.Drawing.SystemColors.Control;
            this.srcFile.FileName = "";
            this.srcFile.Filter = "";
            this.srcFile.Location = new System.Drawing.Point(131, 41);
            this.srcFile.Multiselect = false;
            this.srcFile.Name = "srcFile";
            this.srcFile.Size = new System.Drawing.Size(388, 25);
            this.srcFile.TabIndex = 5;
            // 
            // certificateLbl
            // 
            this.certificateLbl.AutoSize = true;
            this.certificateLbl.Location = new System.Drawing.Point(12, 13);
            this.certificateLbl.Name = "certificateLbl";
            this.certificateLbl.Size = new System.Drawing.Size(78, 13);
            this.certificateLbl.TabIndex = 6;
            this.certificateLbl.Text = "Select certificate file:";
            // 
            // destFileLbl
            // 
            this.destFileLbl.AutoSize = true;
            this.destFileLbl.Location = new System.Drawing.Point(12, 78);
            this.destFileLbl.Name = "destFileLbl";
            this.destFileLbl.Size = new System.Drawing.Size(81, 13);
            this.destFileLbl.TabIndex = 7;
            this.destFileLbl.Text = "Select dest file:";
            // 
            // srcFileLbl
            // 
            this.srcFileLbl.AutoSize = true;
            this.srcFileLbl.Location = new System.Drawing.Point(12, 47);
            this.srcFileLbl.Name = "srcFileLbl";
            this.srcFileLbl.Size = new System.Drawing.Size(79, 13);
            this.srcFileLbl.TabIndex = 8;
            this.srcFileLbl.Text = "Select src file:";
            // 
            // SelectLicenseFileDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 176);
            this.Controls.Add(this.srcFileLbl);
            this.Controls.Add(this.destFileLbl);
            this.Controls.Add(this.certificateLbl);
            this.Controls.Add(this.srcFile);
            this.Controls.Add(this.certificate);
            this.Controls.Add(this.destFile);
            this.Controls.Add(this.okBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectLicenseFileDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SelectLicenseFileDialog";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void okBtn_OnClick(object c, EventArgs e)
        {
            // All three paths must be non-empty. Otherwise the method returns early, leaving the
            // dialog open for the user to fill in the missing path.
            if (string.IsNullOrEmpty(destFile.FileName) || string.IsNullOrEmpty(srcFile.FileName) || string.IsNullOrEmpty(certificate.FileName))
            {
                MessageBox.Show("Please select all files.");
                return;
            }

            try
            {
                // Arguments go in the order destination, source, certificate.
                DRAVEVIO.DriveStartup.Utils.Encryption.SignedXMLLoader.SaveXmlFile(destFile.FileName, srcFile.FileName, certificate.FileName);
                MessageBox.Show("Condition: Fine, successfully signed");
            }
            catch(Exception ex)
            {
                // ToString() keeps the exception type and stack trace for the log, unlike
                // ex.Message shown below.
                loggerManager.LogError(ex.ToString());
                MessageBox.Show("While trying to save, got exception:" + ex.Message);
            }
            // Reached after both success and a caught failure. Closing triggers OnClosed, which
            // saves the entered paths either way.
            this.Close();
        }

        protected override void OnShown(EventArgs e)
        {
            // Each chooser reads the same settings key that OnClosed writes for it, so its value
            // survives a close and reopen.
            destFile.FileName = Settings.Default.SignFileDialogCertificatePath;
            srcFile.FileName = Settings.Default.SignFileDialogSourceFilePath;
            certificate.FileName = Settings.Default.SignFileDialogDestFilePath;
            base.OnShown(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Runs on every close, including the title-bar close button, so edited paths persist
            // even when nothing was signed.
            Settings.Default.SignFileDialogCertificatePath = destFile.FileName;
            Settings.Default.SignFileDialogSourceFilePath = srcFile.FileName;
            Settings.Default.SignFileDialogDestFilePath = certificate.FileName;
            Settings.Default.Save();

            base.OnClosed(e);
        }
    }
}
