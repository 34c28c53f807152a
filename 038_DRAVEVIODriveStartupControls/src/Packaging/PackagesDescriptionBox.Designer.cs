namespace DRAVEVIO.DriveStartup.Controls.Packaging
{
    partial class PackagesDescriptionBox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBoxPackages = new DRAVEVIO.DriveStartup.Forms.GroupBox();
            this.headerTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.packageCount = new DRAVEVIO.DriveStartup.Forms.Label();
            this.packageMulti = new DRAVEVIO.DriveStartup.Forms.Label();
            this.packageType = new DRAVEVIO.DriveStartup.Forms.Label();
            this.packageVersion = new DRAVEVIO.DriveStartup.Forms.Label();
            this.packagesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxPackages.SuspendLayout();
            this.headerTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPackages
            // 
            this.groupBoxPackages.Controls.Add(this.headerTableLayoutPanel);
            this.groupBoxPackages.Controls.Add(this.packagesTableLayoutPanel);
            this.groupBoxPackages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxPackages.Location = new System.Drawing.Point(0, 0);
            this.groupBoxPackages.Name = "groupBoxPackages";
            this.groupBoxPackages.Size = new System.Drawing.Size(341, 136);
            this.groupBoxPackages.TabIndex = 1;
            this.groupBoxPackages.TabStop = false;
            this.groupBoxPackages.Text = "Packages";
            // 
            // headerTableLayoutPanel
            // 
            this.headerTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headerTableLayoutPanel.ColumnCount = 4;
            this.headerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.headerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.headerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.headerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.headerTableLayoutPanel.Controls.Add(this.packageCount, 0, 0);
            this.headerTableLayoutPanel.Controls.Add(this.packageMulti, 3, 0);
            this.headerTableLayoutPanel.Controls.Add(this.packageType, 1, 0);
            this.headerTableLayoutPanel.Controls.Add(this.packageVersion, 2, 0);
            this.headerTableLayoutPanel.Location = new System.Drawing.Point(6, 19);
            this.headerTableLayoutPanel.Name = "headerTableLayoutPanel";
            this.headerTableLayoutPanel.RowCount = 1;
            this.headerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.headerTableLayoutPanel.Size = new System.Drawing.Size(316, 22);
            this.headerTableLayoutPanel.TabIndex = 9;
            // 
            // packageCount
            // 
            this.packageCount.AutoSize = true;
            this.packageCount.DisabledColor = null;
            this.packageCount.Location = new System.Drawing.Point(3, 0);
            this.packageCount.Name = "packageCount";
            this.packageCount.Size = new System.Drawing.Size(69, 13);
            this.packageCount.TabIndex = 5;
            this.packageCount.Text = "Count";
            // 
            // packageMulti
            // 
            this.packageMulti.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.packageMulti.AutoSize = true;
            this.packageMulti.DisabledColor = null;
            this.packageMulti.Location = new System.Drawing.Point(240, 0);
            this.packageMulti.Name = "packageMulti";
            this.packageMulti.Size = new System.Drawing.Size(73, 13);
            this.packageMulti.TabIndex = 7;
            this.packageMulti.Text = "Multipackage";
            // 
            // packageType
            // 
            this.packageType.AutoSize = true;
            this.packageType.DisabledColor = null;
            this.packageType.Location = new System.Drawing.Point(82, 0);
            this.packageType.Name = "packageType";
            this.packageType.Size = new System.Drawing.Size(65, 13);
            this.packageType.TabIndex = 1;
            this.packageType.Text = "Drive type";
            // 
            // packageVersion
            // 
            this.packageVersion.AutoSize = true;
            this.packageVersion.DisabledColor = null;
            this.packageVersion.Location = new System.Drawing.Point(161, 0);
            this.packageVersion.Name = "packageVersion";
            this.packageVersion.Size = new System.Drawing.Size(53, 13);
            this.packageVersion.TabIndex = 2;
            this.packageVersion.Text = "Version";
            // 
            // packagesTableLayoutPanel
            // 
            this.packagesTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.packagesTableLayoutPanel.AutoScroll = true;
            this.packagesTableLayoutPanel.ColumnCount = 4;
            this.packagesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.packagesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.packagesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.packagesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.packagesTableLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.packagesTableLayoutPanel.Location = new System.Drawing.Point(6, 41);
            this.packagesTableLayoutPanel.Name = "packagesTableLayoutPanel";
            this.packagesTableLayoutPanel.RowCount = 1;
            this.packagesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 78F));
            this.packagesTableLayoutPanel.Size = new System.Drawing.Size(316, 78);
            this.packagesTableLayoutPanel.TabIndex = 8;
            // 
            // PackagesDescriptionBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxPackages);
            this.Name = "PackagesDescriptionBox";
            this.Size = new System.Drawing.Size(341, 136);
            this.groupBoxPackages.ResumeLayout(false);
            this.headerTableLayoutPanel.ResumeLayout(false);
            this.headerTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private DRAVEVIO.DriveStartup.Forms.GroupBox groupBoxPackages;
        private System.Windows.Forms.TableLayoutPanel packagesTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel headerTableLayoutPanel;
        private DRAVEVIO.DriveStartup.Forms.Label packageCount;
        private DRAVEVIO.DriveStartup.Forms.Label packageMulti;
        private DRAVEVIO.DriveStartup.Forms.Label packageType;
        private DRAVEVIO.DriveStartup.Forms.Label packageVersion;
    }
}
