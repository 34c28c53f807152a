namespace DRAVEVIO.DriveStartup.StepDesigner.Editors
{
	partial class ConfigpkgTranslationsEditorForm
	{
		private System.ComponentModel.IContainer components;
		private DRAVEVIO.DriveStartup.Forms.Button buttonCancel;
		private DRAVEVIO.DriveStartup.Forms.Button buttonClose;
		private DRAVEVIO.DriveStartup.Forms.Panel panelHeader;
		private DRAVEVIO.DriveStartup.Forms.Label labelTitle;
		private DRAVEVIO.DriveStartup.Forms.Label labelDescription;
		private DRAVEVIO.DriveStartup.Forms.Label labelTranslations;
		private DRAVEVIO.DriveStartup.Forms.DropDownButton dropDownButtonTranslations;
		private System.Windows.Forms.Button deleteToolStripButton;
		private DRAVEVIO.DriveStartup.Forms.Label labelInfo;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripLabel toolStripLabelSearch;
		private System.Windows.Forms.ToolStripTextBox textBoxSearch;
		private System.Windows.Forms.ToolStripLabel toolStripLabelShow;
		private DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem menuItemShowAll;
		private DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem menuItemFilterByLanguage;
		private System.Windows.Forms.ToolStripComboBox comboBoxLanguageSelect;
		private DRAVEVIO.DriveStartup.Forms.Panel panelGrid;
		private DRAVEVIO.DriveStartup.Forms.DataGridView dataGridViewTranslatedEntries;
		private System.Windows.Forms.BindingSource bindingSourceTranslations;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnLanguage;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnTranslationId;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnValue;
		private System.Windows.Forms.DataGridViewCheckBoxColumn columnIsDefault;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnLastModified;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnComponent;
		private DRAVEVIO.DriveStartup.Forms.Panel panelBottom;
		private DRAVEVIO.DriveStartup.Forms.Panel panelButtons;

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
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle columnHeadersCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle rowHeadersCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			this.deleteToolStripButton = new System.Windows.Forms.Button();
			this.dropDownButtonTranslations = new DRAVEVIO.DriveStartup.Forms.DropDownButton();
			this.labelTranslations = new DRAVEVIO.DriveStartup.Forms.Label();
			this.labelDescription = new DRAVEVIO.DriveStartup.Forms.Label();
			this.panelHeader = new DRAVEVIO.DriveStartup.Forms.Panel();
			this.labelTitle = new DRAVEVIO.DriveStartup.Forms.Label();
			this.labelInfo = new DRAVEVIO.DriveStartup.Forms.Label();
			this.buttonClose = new DRAVEVIO.DriveStartup.Forms.Button();
			this.buttonCancel = new DRAVEVIO.DriveStartup.Forms.Button();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripLabelSearch = new System.Windows.Forms.ToolStripLabel();
			this.textBoxSearch = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripLabelShow = new System.Windows.Forms.ToolStripLabel();
			this.menuItemShowAll = new DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem();
			this.menuItemFilterByLanguage = new DRAVEVIO.DriveStartup.Forms.ToolStripRadioButtonMenuItem();
			this.comboBoxLanguageSelect = new System.Windows.Forms.ToolStripComboBox();
			this.panelGrid = new DRAVEVIO.DriveStartup.Forms.Panel();
			this.dataGridViewTranslatedEntries = new DRAVEVIO.DriveStartup.Forms.DataGridView();
			this.columnLanguage = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnTranslationId = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnIsDefault = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.columnLastModified = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnComponent = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.bindingSourceTranslations = new System.Windows.Forms.BindingSource(this.components);
			this.panelBottom = new DRAVEVIO.DriveStartup.Forms.Panel();
			this.panelButtons = new DRAVEVIO.DriveStartup.Forms.Panel();
			this.panelHeader.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.panelGrid.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewTranslatedEntries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceTranslations)).BeginInit();
			this.panelBottom.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// deleteToolStripButton
			// 
			this.deleteToolStripButton.Location = new System.Drawing.Point(86, 288);
			this.deleteToolStripButton.Name = "deleteToolStripButton";
			this.deleteToolStripButton.Size = new System.Drawing.Size(75, 23);
			this.deleteToolStripButton.TabIndex = 11;
			this.deleteToolStripButton.Text = "Delete";
			this.deleteToolStripButton.UseVisualStyleBackColor = true;
			this.deleteToolStripButton.Click += new System.EventHandler(this.deleteToolStripButton_Click);
			// 
			// dropDownButtonTranslations
			// 
			this.dropDownButtonTranslations.DropDownMenu = null;
			this.dropDownButtonTranslations.Location = new System.Drawing.Point(3, 288);
			this.dropDownButtonTranslations.Margin = new System.Windows.Forms.Padding(30, 3, 3, 3);
			this.dropDownButtonTranslations.Name = "dropDownButtonTranslations";
			this.dropDownButtonTranslations.Size = new System.Drawing.Size(77, 23);
			this.dropDownButtonTranslations.TabIndex = 10;
			this.dropDownButtonTranslations.Text = "Add";
			this.dropDownButtonTranslations.UseVisualStyleBackColor = true;
			// 
			// labelTranslations
			// 
			this.labelTranslations.AutoSize = true;
			this.labelTranslations.DisabledColor = null;
			this.labelTranslations.Location = new System.Drawing.Point(12, 91);
			this.labelTranslations.Name = "labelTranslations";
			this.labelTranslations.Size = new System.Drawing.Size(71, 13);
			this.labelTranslations.TabIndex = 8;
			this.labelTranslations.Text = "Translations:";
			// 
			// labelDescription
			// 
			this.labelDescription.AutoSize = true;
			this.labelDescription.DisabledColor = null;
			this.labelDescription.Location = new System.Drawing.Point(3, 29);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(100, 13);
			this.labelDescription.TabIndex = 7;
			this.labelDescription.Text = "Description";
			// 
			// panelHeader
			// 
			this.panelHeader.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.panelHeader.Controls.Add(this.labelTitle);
			this.panelHeader.Controls.Add(this.labelInfo);
			this.panelHeader.Controls.Add(this.labelDescription);
			this.panelHeader.Location = new System.Drawing.Point(12, 28);
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(344, 47);
			this.panelHeader.TabIndex = 4;
			// 
			// labelTitle
			// 
			this.labelTitle.DisabledColor = null;
			this.labelTitle.Location = new System.Drawing.Point(0, 0);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(344, 29);
			this.labelTitle.TabIndex = 5;
			this.labelTitle.Text = "Translations";
			// 
			// labelInfo
			// 
			this.labelInfo.AutoSize = true;
			this.labelInfo.DisabledColor = null;
			this.labelInfo.Location = new System.Drawing.Point(115, 29);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(16, 13);
			this.labelInfo.TabIndex = 12;
			this.labelInfo.Text = "...";
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonClose.Location = new System.Drawing.Point(3, 9);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.TabIndex = 3;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCancel.Location = new System.Drawing.Point(91, 9);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 0;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripLabelSearch,
			this.textBoxSearch,
			this.toolStripLabelShow,
			this.menuItemShowAll,
			this.menuItemFilterByLanguage,
			this.comboBoxLanguageSelect});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Size = new System.Drawing.Size(1012, 25);
			this.toolStrip.TabIndex = 13;
			this.toolStrip.Text = "toolStrip";
			// 
			// toolStripLabelSearch
			// 
			this.toolStripLabelSearch.Name = "toolStripLabelSearch";
			this.toolStripLabelSearch.Size = new System.Drawing.Size(41, 22);
			this.toolStripLabelSearch.Text = "Search:";
			// 
			// textBoxSearch
			// 
			this.textBoxSearch.Name = "textBoxSearch";
			this.textBoxSearch.Size = new System.Drawing.Size(100, 25);
			this.textBoxSearch.TextChanged += new System.EventHandler(this.textBoxSearch_TextChanged);
			// 
			// toolStripLabelShow
			// 
			this.toolStripLabelShow.Name = "toolStripLabelShow";
			this.toolStripLabelShow.Size = new System.Drawing.Size(67, 22);
			this.toolStripLabelShow.Text = "Show:";
			// 
			// menuItemShowAll
			// 
			this.menuItemShowAll.CheckOnClick = true;
			this.menuItemShowAll.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuItemShowAll.Name = "menuItemShowAll";
			this.menuItemShowAll.Size = new System.Drawing.Size(50, 25);
			this.menuItemShowAll.Text = "All";
			this.menuItemShowAll.ToolTipText = "Filter translations";
			this.menuItemShowAll.CheckedChanged += new System.EventHandler(this.menuItemShowAll_CheckedChanged);
			// 
			// menuItemFilterByLanguage
			// 
			this.menuItemFilterByLanguage.Checked = true;
			this.menuItemFilterByLanguage.CheckOnClick = true;
			this.menuItemFilterByLanguage.CheckState = System.Windows.Forms.CheckState.Checked;
			this.menuItemFilterByLanguage.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.menuItemFilterByLanguage.Name = "menuItemFilterByLanguage";
			this.menuItemFilterByLanguage.Size = new System.Drawing.Size(77, 25);
			this.menuItemFilterByLanguage.Text = "Language";
			this.menuItemFilterByLanguage.ToolTipText = "Filter translations";
			this.menuItemFilterByLanguage.CheckedChanged += new System.EventHandler(this.menuItemFilterByLanguage_CheckedChanged);
			// 
			// comboBoxLanguageSelect
			// 
			this.comboBoxLanguageSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLanguageSelect.Name = "comboBoxLanguageSelect";
			this.comboBoxLanguageSelect.Size = new System.Drawing.Size(200, 25);
			this.comboBoxLanguageSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxLanguageSelect_SelectedIndexChanged);
			// 
			// panelGrid
			// 
			this.panelGrid.Controls.Add(this.dataGridViewTranslatedEntries);
			this.panelGrid.Location = new System.Drawing.Point(4, 107);
			this.panelGrid.Name = "panelGrid";
			this.panelGrid.Size = new System.Drawing.Size(1004, 175);
			this.panelGrid.TabIndex = 14;
			// 
			// dataGridViewTranslatedEntries
			// 
			this.dataGridViewTranslatedEntries.AllowUserToAddRows = false;
			this.dataGridViewTranslatedEntries.AllowUserToDeleteRows = false;
			this.dataGridViewTranslatedEntries.AutoGenerateColumns = false;
			columnHeadersCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			columnHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
			columnHeadersCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			columnHeadersCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			columnHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			columnHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			columnHeadersCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTranslatedEntries.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
			this.dataGridViewTranslatedEntries.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewTranslatedEntries.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.columnLanguage,
			this.columnTranslationId,
			this.columnValue,
			this.columnIsDefault,
			this.columnLastModified,
			this.columnComponent});
			this.dataGridViewTranslatedEntries.DataSource = this.bindingSourceTranslations;
			defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
			defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewTranslatedEntries.DefaultCellStyle = defaultCellStyle;
			this.dataGridViewTranslatedEntries.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewTranslatedEntries.Location = new System.Drawing.Point(0, 0);
			this.dataGridViewTranslatedEntries.Name = "dataGridViewTranslatedEntries";
			rowHeadersCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			rowHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
			rowHeadersCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			rowHeadersCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			rowHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			rowHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			rowHeadersCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewTranslatedEntries.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
			this.dataGridViewTranslatedEntries.Size = new System.Drawing.Size(1004, 175);
			this.dataGridViewTranslatedEntries.TabIndex = 1;
			this.dataGridViewTranslatedEntries.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridTranslations_CellBeginEdit);
			this.dataGridViewTranslatedEntries.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewCellValueChanged);
			this.dataGridViewTranslatedEntries.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridTranslations_CurrentCellDirtyStateChanged);
			// 
			// columnLanguage
			// 
			this.columnLanguage.DataPropertyName = "LanguageEnumAsString";
			this.columnLanguage.FillWeight = 90F;
			this.columnLanguage.HeaderText = "Language";
			this.columnLanguage.Name = "LanguageEnumAsString";
			this.columnLanguage.ReadOnly = true;
			// 
			// columnTranslationId
			// 
			this.columnTranslationId.DataPropertyName = "TranslationId";
			this.columnTranslationId.HeaderText = "Translation ID";
			this.columnTranslationId.Name = "TranslationId";
			this.columnTranslationId.ReadOnly = true;
			// 
			// columnValue
			// 
			this.columnValue.DataPropertyName = "Value";
			this.columnValue.FillWeight = 80F;
			this.columnValue.HeaderText = "Value";
			this.columnValue.Name = "Value";
			this.columnValue.ReadOnly = true;
			// 
			// columnIsDefault
			// 
			this.columnIsDefault.DataPropertyName = "IsDefault";
			this.columnIsDefault.HeaderText = "Default";
			this.columnIsDefault.Name = "columnIsDefault";
			this.columnIsDefault.ReadOnly = true;
			// 
			// columnLastModified
			// 
			this.columnLastModified.DataPropertyName = "LastModified";
			this.columnLastModified.FillWeight = 80F;
			this.columnLastModified.HeaderText = "Last modified";
			this.columnLastModified.Name = "LastModified";
			this.columnLastModified.ReadOnly = true;
			// 
			// columnComponent
			// 
			this.columnComponent.DataPropertyName = "ComponentName";
			this.columnComponent.HeaderText = "Component";
			this.columnComponent.Name = "columnComponent";
			this.columnComponent.ReadOnly = true;
			// 
			// bindingSourceTranslations
			// 
			this.bindingSourceTranslations.AllowNew = false;
			this.bindingSourceTranslations.DataSource = typeof(ConfigpkgTranslationsList);
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.panelButtons);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 320);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(1012, 35);
			this.panelBottom.TabIndex = 15;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Controls.Add(this.buttonClose);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelButtons.Location = new System.Drawing.Point(834, 0);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(178, 35);
			this.panelButtons.TabIndex = 0;
			// 
			// ConfigpkgTranslationsEditorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1012, 355);
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.panelGrid);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.dropDownButtonTranslations);
			this.Controls.Add(this.deleteToolStripButton);
			this.Controls.Add(this.labelTranslations);
			this.Controls.Add(this.panelHeader);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ConfigpkgTranslationsEditorForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Configuration package translations";
			this.panelHeader.ResumeLayout(false);
			this.panelHeader.PerformLayout();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.panelGrid.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewTranslatedEntries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceTranslations)).EndInit();
			this.panelBottom.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
