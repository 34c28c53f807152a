namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
    using System;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    

    public partial class ImportConfigpkgTranslationForm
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
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportConfigpkgTranslationForm));
            this.btOk = new DRAVEVIO.DriveStartup.Forms.Button();
            this.btCancel = new DRAVEVIO.DriveStartup.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.path_lb = new System.Windows.Forms.ToolStripLabel();
            this.path_tb = new System.Windows.Forms.ToolStripTextBox();
            this.browse_bt = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.LanguageLabel = new System.Windows.Forms.ToolStripLabel();
            this.languageComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.SelectionMark_btn = new System.Windows.Forms.ToolStripButton();
            this.SelectionUnmark_btn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.showAll_rb = new DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem();
            this.showMarked_rb = new DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem();
            this.dataGridView = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            this.Step_NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Step_IDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Param_NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TranslationIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ModifiedColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LanguageIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ImportColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.bottomPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.bottomPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOk
            // 
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btOk.Location = new System.Drawing.Point(3, 11);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 23);
            this.btOk.TabIndex = 11;
            this.btOk.Text = "Import";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // btCancel
            // 
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btCancel.Location = new System.Drawing.Point(84, 11);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 10;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.path_lb,
            this.path_tb,
            this.browse_bt,
            this.toolStripSeparator1,
            this.LanguageLabel,
            this.languageComboBox,
            this.toolStripSeparator2,
            this.SelectionMark_btn,
            this.SelectionUnmark_btn,
            this.toolStripSeparator3,
            this.showAll_rb,
            this.showMarked_rb});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(934, 25);
            this.toolStrip1.TabIndex = 12;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // path_lb
            // 
            this.path_lb.Name = "path_lb";
            this.path_lb.Size = new System.Drawing.Size(93, 22);
            this.path_lb.Text = "Configpkg file:";
            // 
            // path_tb
            // 
            this.path_tb.Name = "path_tb";
            this.path_tb.ReadOnly = true;
            this.path_tb.Size = new System.Drawing.Size(250, 25);
            // 
            // browse_bt
            // 
            this.browse_bt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.browse_bt.Image = ((System.Drawing.Image)(resources.GetObject("AocZ181s6Z.Image")));
            this.browse_bt.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.browse_bt.Name = "browse_bt";
            this.browse_bt.Size = new System.Drawing.Size(23, 22);
            this.browse_bt.Text = "...";
            this.browse_bt.ToolTipText = "Browse for file";
            this.browse_bt.Click += new System.EventHandler(this.browse_bt_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // LanguageLabel
            // 
            this.LanguageLabel.Name = "LanguageLabel";
            this.LanguageLabel.Size = new System.Drawing.Size(98, 22);
            this.LanguageLabel.Text = "Selected language:";
            // 
            // languageComboBox
            // 
            this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageComboBox.Name = "languageComboBox";
            this.languageComboBox.Size = new System.Drawing.Size(121, 25);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // SelectionMark_btn
            // 
            this.SelectionMark_btn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.SelectionMark_btn.Image = ((System.Drawing.Image)(resources.GetObject("jec6dsd8rR.Image")));
            this.SelectionMark_btn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SelectionMark_btn.Name = "SelectionMark_btn";
            this.SelectionMark_btn.Size = new System.Drawing.Size(58, 22);
            this.SelectionMark_btn.Text = "Mark";
            this.SelectionMark_btn.ToolTipText = "Mark all";
            this.SelectionMark_btn.Click += new System.EventHandler(this.SelectionMark_btn_Click);
            // 
            // SelectionUnmark_btn
            // 
            this.SelectionUnmark_btn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.SelectionUnmark_btn.Image = ((System.Drawing.Image)(resources.GetObject("Wfq6x6MmPa.Image")));
            this.SelectionUnmark_btn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SelectionUnmark_btn.Name = "SelectionUnmark_btn";
            this.SelectionUnmark_btn.Size = new System.Drawing.Size(73, 22);
            this.SelectionUnmark_btn.Text = "Unmark";
            this.SelectionUnmark_btn.ToolTipText = "Unmark all";
            this.SelectionUnmark_btn.Click += new System.EventHandler(this.SelectionUnmark_btn_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // showAll_rb
            // 
            this.showAll_rb.Checked = true;
            this.showAll_rb.CheckOnClick = true;
            this.showAll_rb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showAll_rb.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showAll_rb.Name = "showAll_rb";
            this.showAll_rb.Size = new System.Drawing.Size(50, 25);
            this.showAll_rb.Text = "All";
            this.showAll_rb.ToolTipText = "Show all";
            this.showAll_rb.Click += new System.EventHandler(this.showAll_rb_Click);
            // 
            // showMarked_rb
            // 
            this.showMarked_rb.CheckOnClick = true;
            this.showMarked_rb.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.showMarked_rb.Name = "showMarked_rb";
            this.showMarked_rb.Size = new System.Drawing.Size(77, 25);
            this.showMarked_rb.Text = "Marked";
            this.showMarked_rb.ToolTipText = "Show marked only";
            this.showMarked_rb.Click += new System.EventHandler(this.showMarked_rb_Click);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AutoGenerateColumns = false;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Step_NameColumn,
            this.Step_IDColumn,
            this.Param_NameColumn,
            this.Value_Column,
            this.TranslationIDColumn,
            this.ModifiedColumn,
            this.LanguageIDColumn,
            this.ImportColumn});
            this.dataGridView.DataSource = this.bindingSource;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.Location = new System.Drawing.Point(0, 25);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.Size = new System.Drawing.Size(934, 350);
            this.dataGridView.TabIndex = 13;
            this.dataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
            // 
            // Step_NameColumn
            // 
            this.Step_NameColumn.DataPropertyName = "StepName";
            this.Step_NameColumn.HeaderText = "StepName";
            this.Step_NameColumn.Name = "Step_NameColumn";
            this.Step_NameColumn.ReadOnly = true;
            this.Step_NameColumn.Visible = false;
            this.Step_NameColumn.Width = 5;
            // 
            // Step_IDColumn
            // 
            this.Step_IDColumn.DataPropertyName = "ComponentID";
            this.Step_IDColumn.FillWeight = 10F;
            this.Step_IDColumn.HeaderText = "Component ID";
            this.Step_IDColumn.Name = "Step_IDColumn";
            this.Step_IDColumn.ReadOnly = true;
            this.Step_IDColumn.Width = 150;
            // 
            // Param_NameColumn
            // 
            this.Param_NameColumn.DataPropertyName = "ParameterName";
            this.Param_NameColumn.FillWeight = 20F;
            this.Param_NameColumn.HeaderText = "Parameter Name";
            this.Param_NameColumn.Name = "Param_NameColumn";
            this.Param_NameColumn.ReadOnly = true;
            this.Param_NameColumn.Width = 150;
            // 
            // Value_Column
            // 
            this.Value_Column.DataPropertyName = "Value";
            this.Value_Column.FillWeight = 15F;
            this.Value_Column.HeaderText = "Value";
            this.Value_Column.Name = "Value";
            this.Value_Column.ReadOnly = true;
            this.Value_Column.Width = 150;
            // 
            // TranslationIDColumn
            // 
            this.TranslationIDColumn.DataPropertyName = "TranslationID";
            this.TranslationIDColumn.FillWeight = 20F;
            this.TranslationIDColumn.HeaderText = "TranslationID";
            this.TranslationIDColumn.Name = "TranslationIDColumn";
            this.TranslationIDColumn.ReadOnly = true;
            this.TranslationIDColumn.Width = 175;
            // 
            // ModifiedColumn
            // 
            this.ModifiedColumn.DataPropertyName = "TimeStamp";
            this.ModifiedColumn.FillWeight = 20F;
            this.ModifiedColumn.HeaderText = "Timestamp";
            this.ModifiedColumn.Name = "ModifiedColumn";
            this.ModifiedColumn.ReadOnly = true;
            this.ModifiedColumn.Width = 175;
            // 
            // LanguageIDColumn
            // 
            this.LanguageIDColumn.DataPropertyName = "LanguageID";
            this.LanguageIDColumn.FillWeight = 10F;
            this.LanguageIDColumn.HeaderText = "LanguageID";
            this.LanguageIDColumn.Name = "LanguageID";
            this.LanguageIDColumn.ReadOnly = true;
            // 
            // ImportColumn
            // 
            this.ImportColumn.DataPropertyName = "Import";
            this.ImportColumn.FillWeight = 5F;
            this.ImportColumn.HeaderText = "Import";
            this.ImportColumn.Name = "ImportColumn";
            this.ImportColumn.Width = 50;
            // 
            // bindingSource
            // 
            this.bindingSource.AllowNew = false;
            this.bindingSource.DataSource = typeof(DRAVEVIO.DriveStartup.StepDesigner.Editors.ImportConfigpkgTranslationsList);
            this.bindingSource.Sort = "StepName";
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.buttonPanel);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 375);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(934, 46);
            this.bottomPanel.TabIndex = 14;
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.btOk);
            this.buttonPanel.Controls.Add(this.btCancel);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.buttonPanel.Location = new System.Drawing.Point(766, 0);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(168, 46);
            this.buttonPanel.TabIndex = 12;
            // 
            // ImportConfigpkgTranslationForm
            // 
            this.ClientSize = new System.Drawing.Size(934, 421);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.toolStrip1);
            this.MinimizeBox = false;
            this.Name = "ImportConfigpkgTranslationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Configpkg translations";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.bottomPanel.ResumeLayout(false);
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.BindingSource bindingSource;
        private DRAVEVIO.DriveStartup.Forms.Button btCancel;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel path_lb;
        private System.Windows.Forms.ToolStripTextBox path_tb;
        private System.Windows.Forms.ToolStripButton browse_bt;
        private System.Windows.Forms.ToolStripLabel LanguageLabel;
        private System.Windows.Forms.ToolStripComboBox languageComboBox;
        private DRAVEVIO.DriveStartup.Forms.DataGridView dataGridView;
        private DRAVEVIO.DriveStartup.Forms.Panel bottomPanel;
        private System.Windows.Forms.DataGridViewTextBoxColumn Step_NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Step_IDColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Param_NameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn TranslationIDColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ModifiedColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn LanguageIDColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ImportColumn;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem showAll_rb;
        private DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem showMarked_rb;
        private System.Windows.Forms.ToolStripButton SelectionMark_btn;
        private System.Windows.Forms.ToolStripButton SelectionUnmark_btn;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private DRAVEVIO.DriveStartup.Forms.Button btOk;
    }
}
