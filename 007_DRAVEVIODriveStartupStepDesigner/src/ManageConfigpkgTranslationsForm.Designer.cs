namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    partial class ManageConfigpkgTranslationsForm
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
            this.cancelButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.okButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.detailsGB = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.steptext = new DRAVEVIO.DriveStartup.Forms.Label();
            this.translationItemsList = new DRAVEVIO.DriveStartup.Forms.ListBox();
            this.translationItemsLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.valueLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.AddButton = new DRAVEVIO.DriveStartup.Forms.DropDownButton();
            this.RemoveButton = new System.Windows.Forms.Button();
            this.componentId = new DRAVEVIO.DriveStartup.Forms.Label();
            this.detailsGB.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(234, 336);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(68, 336);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // detailsGB
            // 
            this.detailsGB.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.detailsGB.Controls.Add(this.steptext);
            this.detailsGB.Location = new System.Drawing.Point(33, 12);
            this.detailsGB.Name = "detailsGB";
            this.detailsGB.Size = new System.Drawing.Size(344, 47);
            this.detailsGB.TabIndex = 4;
            // 
            // steptext
            // 
            this.steptext.DisabledColor = null;
            this.steptext.Dock = System.Windows.Forms.DockStyle.Fill;
            this.steptext.Location = new System.Drawing.Point(0, 0);
            this.steptext.Name = "steptext";
            this.steptext.Size = new System.Drawing.Size(344, 47);
            this.steptext.TabIndex = 5;
            this.steptext.Text = "Variable Cache:";
            // 
            // linksList
            // 
            this.translationItemsList.FormattingEnabled = true;
            this.translationItemsList.Location = new System.Drawing.Point(30, 138);
            this.translationItemsList.Name = "linksList";
            this.translationItemsList.Size = new System.Drawing.Size(158, 147);
            this.translationItemsList.TabIndex = 5;
            this.translationItemsList.SelectedIndexChanged += new System.EventHandler(this.linksBox_Click);
            this.translationItemsList.DoubleClick += new System.EventHandler(this.linksBox_DoubleClick);
            // 
            // linksLabel
            // 
            this.translationItemsLabel.AutoSize = true;
            this.translationItemsLabel.DisabledColor = null;
            this.translationItemsLabel.Location = new System.Drawing.Point(27, 64);
            this.translationItemsLabel.Name = "linksLabel";
            this.translationItemsLabel.Size = new System.Drawing.Size(96, 13);
            this.translationItemsLabel.TabIndex = 7;
            this.translationItemsLabel.Text = "Translations";
            // 
            // valueLabel
            // 
            this.valueLabel.DisabledColor = null;
            this.valueLabel.AutoSize = true;
            this.valueLabel.Location = new System.Drawing.Point(27, 122);
            this.valueLabel.Name = "valueLabel";
            this.valueLabel.Size = new System.Drawing.Size(67, 13);
            this.valueLabel.TabIndex = 8;
            this.valueLabel.Text = "Id:";
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new System.Drawing.Point(194, 65);
            this.propertyGrid1.Name = "linkPropertyGrid";
            this.propertyGrid1.Size = new System.Drawing.Size(198, 246);
            this.propertyGrid1.TabIndex = 9;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            // 
            // AddButton
            // 
            this.AddButton.DropDownMenu = null;
            this.AddButton.Location = new System.Drawing.Point(30, 288);
            this.AddButton.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(77, 23);
            this.AddButton.TabIndex = 10;
            this.AddButton.Text = "Add";
            this.AddButton.UseVisualStyleBackColor = true;
            // 
            // RemoveButton
            // 
            this.RemoveButton.Enabled = false;
            this.RemoveButton.Location = new System.Drawing.Point(113, 288);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new System.Drawing.Size(75, 23);
            this.RemoveButton.TabIndex = 11;
            this.RemoveButton.Text = "Remove";
            this.RemoveButton.UseVisualStyleBackColor = true;
            // 
            // componentId
            // 
            this.componentId.AutoSize = true;
            this.componentId.Location = new System.Drawing.Point(27, 87);
            this.componentId.Name = "componentId";
            this.componentId.Size = new System.Drawing.Size(16, 13);
            this.componentId.TabIndex = 12;
            this.componentId.Text = "Component Id";
            this.componentId.DisabledColor = null;
            // 
            // ManageConfigpkgTranslationsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 381);
            this.Controls.Add(this.componentId);
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.RemoveButton);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.translationItemsLabel);
            this.Controls.Add(this.translationItemsList);
            this.Controls.Add(this.detailsGB);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ManageConfigpkgTranslations";
            this.Text = "Manage Translations";
            this.Load += new System.EventHandler(this.ManageConfigpkgTranslations_Load);
            this.Shown += new System.EventHandler(this.ManageConfigpkgTranslations_Shown);
            this.detailsGB.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DRAVEVIO.DriveStartup.Forms.Button cancelButton;
        private DRAVEVIO.DriveStartup.Forms.Button okButton;
        private DRAVEVIO.DriveStartup.Forms.Panel detailsGB;
        private DRAVEVIO.DriveStartup.Forms.Label steptext;
        private DRAVEVIO.DriveStartup.Forms.ListBox translationItemsList;
        private DRAVEVIO.DriveStartup.Forms.Label translationItemsLabel;
        private DRAVEVIO.DriveStartup.Forms.Label valueLabel;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private DRAVEVIO.DriveStartup.Forms.DropDownButton AddButton;
        private System.Windows.Forms.Button RemoveButton;
        private DRAVEVIO.DriveStartup.Forms.Label componentId;
    }
}
