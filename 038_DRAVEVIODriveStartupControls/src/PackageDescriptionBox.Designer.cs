namespace DRAVEVIO.DriveStartup.Controls
{
	partial class PackageDescriptionBox
	{
		private System.ComponentModel.IContainer components = null;
		private DRAVEVIO.DriveStartup.Forms.GroupBox groupBox;
		private DRAVEVIO.DriveStartup.Forms.Label driveTypeTitleLabel;
		private DRAVEVIO.DriveStartup.Forms.Label versionsTitleLabel;
		private DRAVEVIO.DriveStartup.Forms.Label versionsLabel;
		private DRAVEVIO.DriveStartup.Forms.Label driveTypeLabel;
		private DRAVEVIO.DriveStartup.Forms.Label packageCountTitleLabel;
		private DRAVEVIO.DriveStartup.Forms.Label packageCountLabel;
		private DRAVEVIO.DriveStartup.Forms.Label multipackageTitleLabel;
		private DRAVEVIO.DriveStartup.Forms.Label multipackageLabel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.groupBox = new DRAVEVIO.DriveStartup.Forms.GroupBox();
			this.multipackageTitleLabel = new DRAVEVIO.DriveStartup.Forms.Label();
			this.multipackageLabel = new DRAVEVIO.DriveStartup.Forms.Label();
			this.packageCountLabel = new DRAVEVIO.DriveStartup.Forms.Label();
			this.packageCountTitleLabel = new DRAVEVIO.DriveStartup.Forms.Label();
			this.driveTypeTitleLabel = new DRAVEVIO.DriveStartup.Forms.Label();
			this.versionsTitleLabel = new DRAVEVIO.DriveStartup.Forms.Label();
			this.versionsLabel = new DRAVEVIO.DriveStartup.Forms.Label();
			this.driveTypeLabel = new DRAVEVIO.DriveStartup.Forms.Label();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.multipackageTitleLabel);
			this.groupBox.Controls.Add(this.multipackageLabel);
			this.groupBox.Controls.Add(this.packageCountLabel);
			this.groupBox.Controls.Add(this.packageCountTitleLabel);
			this.groupBox.Controls.Add(this.driveTypeTitleLabel);
			this.groupBox.Controls.Add(this.versionsTitleLabel);
			this.groupBox.Controls.Add(this.versionsLabel);
			this.groupBox.Controls.Add(this.driveTypeLabel);
			this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox.Location = new System.Drawing.Point(0, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(290, 147);
			this.groupBox.TabIndex = 0;
			this.groupBox.TabStop = false;
			this.groupBox.Text = "Package details";
			// 
			// multipackageTitleLabel
			// 
			this.multipackageTitleLabel.AutoSize = true;
			this.multipackageTitleLabel.DisabledColor = null;
			this.multipackageTitleLabel.Location = new System.Drawing.Point(19, 116);
			this.multipackageTitleLabel.Name = "multipackageTitleLabel";
			this.multipackageTitleLabel.Size = new System.Drawing.Size(69, 13);
			this.multipackageTitleLabel.TabIndex = 7;
			this.multipackageTitleLabel.Text = "Multipackage";
			// 
			// multipackageLabel
			// 
			this.multipackageLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.multipackageLabel.AutoEllipsis = true;
			this.multipackageLabel.DisabledColor = null;
			this.multipackageLabel.Location = new System.Drawing.Point(170, 116);
			this.multipackageLabel.Name = "multipackageLabel";
			this.multipackageLabel.Size = new System.Drawing.Size(114, 27);
			this.multipackageLabel.TabIndex = 8;
			this.multipackageLabel.Text = "-";
			// 
			// packageCountLabel
			// 
			this.packageCountLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.packageCountLabel.AutoEllipsis = true;
			this.packageCountLabel.DisabledColor = null;
			this.packageCountLabel.Location = new System.Drawing.Point(173, 29);
			this.packageCountLabel.Name = "packageCountLabel";
			this.packageCountLabel.Size = new System.Drawing.Size(114, 27);
			this.packageCountLabel.TabIndex = 6;
			this.packageCountLabel.Text = "-";
			// 
			// packageCountTitleLabel
			// 
			this.packageCountTitleLabel.AutoSize = true;
			this.packageCountTitleLabel.DisabledColor = null;
			this.packageCountTitleLabel.Location = new System.Drawing.Point(19, 29);
			this.packageCountTitleLabel.Name = "packageCountTitleLabel";
			this.packageCountTitleLabel.Size = new System.Drawing.Size(91, 13);
			this.packageCountTitleLabel.TabIndex = 5;
			this.packageCountTitleLabel.Text = "Package count";
			// 
			// driveTypeTitleLabel
			// 
			this.driveTypeTitleLabel.AutoSize = true;
			this.driveTypeTitleLabel.DisabledColor = null;
			this.driveTypeTitleLabel.Location = new System.Drawing.Point(19, 59);
			this.driveTypeTitleLabel.Name = "driveTypeTitleLabel";
			this.driveTypeTitleLabel.Size = new System.Drawing.Size(59, 13);
			this.driveTypeTitleLabel.TabIndex = 1;
			this.driveTypeTitleLabel.Text = "Drive type";
			// 
			// versionsTitleLabel
			// 
			this.versionsTitleLabel.AutoSize = true;
			this.versionsTitleLabel.DisabledColor = null;
			this.versionsTitleLabel.Location = new System.Drawing.Point(19, 89);
			this.versionsTitleLabel.Name = "versionsTitleLabel";
			this.versionsTitleLabel.Size = new System.Drawing.Size(91, 13);
			this.versionsTitleLabel.TabIndex = 2;
			this.versionsTitleLabel.Text = "Software packages";
			// 
			// versionsLabel
			// 
			this.versionsLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.versionsLabel.AutoEllipsis = true;
			this.versionsLabel.DisabledColor = null;
			this.versionsLabel.Location = new System.Drawing.Point(173, 89);
			this.versionsLabel.Name = "versionsLabel";
			this.versionsLabel.Size = new System.Drawing.Size(114, 27);
			this.versionsLabel.TabIndex = 3;
			this.versionsLabel.Text = "-";
			// 
			// driveTypeLabel
			// 
			this.driveTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.driveTypeLabel.AutoEllipsis = true;
			this.driveTypeLabel.DisabledColor = null;
			this.driveTypeLabel.Location = new System.Drawing.Point(173, 59);
			this.driveTypeLabel.Name = "driveTypeLabel";
			this.driveTypeLabel.Size = new System.Drawing.Size(114, 27);
			this.driveTypeLabel.TabIndex = 4;
			this.driveTypeLabel.Text = "-";
			// 
			// PackageDescriptionBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox);
			this.Name = "PackageDescriptionBox";
			this.Size = new System.Drawing.Size(290, 147);
			this.groupBox.ResumeLayout(false);
			this.groupBox.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
