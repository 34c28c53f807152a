/*
 * Lists packages in a grid bound to a view model, and lets the user add packages read from chosen
 * files, remove selected ones, and apply or revert the pending changes. The constructor builds the
 * view model from the package manager's packages and the project's current packages, then binds
 * the grid to `ViewModel.Packages`. From then on every button and grid event works through that
 * shared view model. Closing the form asks to save or discard while `IsDirty` is set. A
 * language-change subscription re-translates the texts of the form, its sub-controls and the
 * incompatibility dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.ResourcesLib.Properties;
using Languages = DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Microsoft.Practices.Prism.PubSubEvents;
using DataGridViewTextBoxColumn = DRAVEVIO.DriveStartup.Forms.DataGridViewTextBoxColumn;
using DataGridViewRow = System.Windows.Forms.DataGridViewRow;
using DataGridViewTextBoxCell = DRAVEVIO.DriveStartup.Forms.DataGridViewTextBoxCell;
using DataGridViewCellStyle = System.Windows.Forms.DataGridViewCellStyle;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class PackageManagerDialog : ScalableForm, IComponentTextInitialization
    {
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
        private readonly IDSLoggerManager _loggerManager;
        private readonly IProjectManagementService _projectManagementService;
        private readonly IUIService _uiService;
        /// <summary>
        /// Created on first use by the `OpenFileDialog` property, so the same instance and filter
        /// are reused for every Add.
        /// </summary>
        private OpenFileDialog _openFileDialog;
        private VersionIncompatibilitiesDialog _versionIncompatibilitiesDialog;

        private IContainer components;
        private DRAVEVIO.DriveStartup.Forms.DataGridView _dataGridView;
        private DRAVEVIO.DriveStartup.Forms.Button _addButton;
        private DRAVEVIO.DriveStartup.Forms.Button _removeButton;
        private DRAVEVIO.DriveStartup.Forms.Button _cancelButton;
        private PackageDescriptionBox _pathDisplayControl;
        private DRAVEVIO.DriveStartup.Forms.Panel _buttonsPanel;
        private DRAVEVIO.DriveStartup.Forms.Panel _separatorPanel;
        private DRAVEVIO.DriveStartup.Forms.SplitContainer _splitContainer;
        private DRAVEVIO.DriveStartup.Forms.Button _applyButton;
        private DRAVEVIO.DriveStartup.Forms.Button _downloadButton;
        private DRAVEVIO.DriveStartup.Forms.ToolTip _toolTip;
        private DRAVEVIO.DriveStartup.Forms.Panel RemovePanel;
        private DRAVEVIO.DriveStartup.Forms.LinkLabel _mvDrivesPortalLinkLabel;
        private DRAVEVIO.DriveStartup.Forms.Label _infoLabel;

		/// <summary>
		/// `InitializeComponent` must run first because the later steps use the grid and labels it
		/// creates. `AutoGenerateColumns` is turned off so the grid shows only the added Path
		/// column. The row handlers are attached before `DataSource` is assigned, so rows created
		/// by the binding also go through `UpdateRemoveButton`.
		/// </summary>
		public PackageManagerDialog(IPackageManagementService packageManager,
									IUIService uiService, ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
									IProjectManagementService projectManagementService, IDSLoggerManager loggerManager)
        {
	        _applicationLanguageChangedEvent = applicationLanguageChangedEvent;
			_loggerManager = loggerManager;
			_packageManager = packageManager;
			_uiService = uiService;
			_projectManagementService = projectManagementService;

			InitializeComponent();

		    var currentPackages = projectManagementService.CurrentPackages.ToList();
		    ViewModel = new PackageManagerViewModel(_packageManager.Packages.ToList(), currentPackages,
			    projectManagementService, packageManager);

			_dataGridView.AutoGenerateColumns = false;
	        _dataGridView.Columns.Add(new DataGridViewTextBoxColumn
	        {
		        Name = Languages.Translator.Translate(Texts.Path),
		        DataPropertyName = "Path",
		        AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
				CellTemplate = new DataGridViewPathCell()
	        });
	        _dataGridView.RowsAdded += DataGridView_RowsAdded;
	        _dataGridView.RowsRemoved += DataGridView_RowsRemoved;
	        _dataGridView.DataSource = ViewModel.Packages;

	        InitializeComponentText();
	        ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
	        // With Prism's `keepSubscriberReferenceAlive` set to true the event holds a strong
	        // reference to this form, so `Dispose` has to unsubscribe. The handler is delivered on
	        // the UI thread.
	        _applicationLanguageChangedEvent.Subscribe(LanguageChanged, ThreadOption.UIThread, true);
        }

		private IPackageManagementService _packageManager;
	    /// <summary>
	    /// Read only when the open-file dialog is first created, so a value set after the first Add
	    /// does not change the filter.
	    /// </summary>
	    public virtual string PackageFileExtension { get; set; }

	    public virtual PackageManagerViewModel ViewModel { get; set; }
	    
	    /// <summary>
	    /// The filter is built once from a translated format string with the product name and
	    /// extension. It is not rebuilt when the language later changes.
	    /// </summary>
	    private OpenFileDialog OpenFileDialog
        {
            get
            {
                if (_openFileDialog == null)
                {
                    _openFileDialog = new OpenFileDialog();
                    _openFileDialog.Filter = String.Format(Languages.Translator.Translate(PackagingLanguageResources.PackageManagerDialog_OpenFileDialog_Filter),
	                    Branding.ProductName, PackageFileExtension);
                }
                return _openFileDialog;
            }
        }

        /// <summary>
        /// `LanguageChanged` touches this property, so a language change creates the dialog even if
        /// it has never been shown.
        /// </summary>
        private VersionIncompatibilitiesDialog VersionIncompatibilitiesDialog
        {
            get { return _versionIncompatibilitiesDialog ?? (_versionIncompatibilitiesDialog = new VersionIncompatibilitiesDialog()); }
        }

        /// <summary>
        /// Returns early on a disposed form so no disposed control is touched. `Columns[0]` is the
        /// Path column added in the constructor, and it is renamed through `Name`, not
        /// `HeaderText`.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            if (IsDisposed) return;

            Text = Languages.Translator.Translate(Texts.Package_Manager);
            _infoLabel.Text = Languages.Translator.Translate(Texts.NoPackagesInfo);
            _mvDrivesPortalLinkLabel.Text = Languages.Translator.Translate(Texts.MVDrivesPortalLink);
            _addButton.Text = Languages.Translator.Translate(Texts.Add);
            _removeButton.Text = Languages.Translator.Translate(Texts.Remove);
            _applyButton.Text = Languages.Translator.Translate(Texts.Apply);
            _downloadButton.Text = Languages.Translator.Translate(Texts.Download);
            _cancelButton.Text = Languages.Translator.Translate(Texts.Cancel);

            _toolTip.SetToolTip(_downloadButton, Languages.Translator.Translate(Texts.DownloadToolTip));
            _toolTip.SetToolTip(_applyButton, Languages.Translator.Translate(Texts.ApplyToolTip));
            _toolTip.SetToolTip(_cancelButton, Languages.Translator.Translate(Texts.CancelToolTip));

            _dataGridView.Columns[0].Name = Languages.Translator.Translate(Texts.Path);
            _dataGridView.Refresh();
        }

        /// <summary>
        /// The view-model and language-event handlers are removed only when disposing is true. The
        /// grid row handlers are removed on either path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
	        if (disposing)
	        {
                if (components != null)
                {
                    components.Dispose();
                }

		        if (ViewModel != null)
			        ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;

		        if (_applicationLanguageChangedEvent != null)
			        _applicationLanguageChangedEvent.Unsubscribe(LanguageChanged);
            }

            if (_dataGridView != null)
            {
                _dataGridView.RowsAdded -= DataGridView_RowsAdded;
                _dataGridView.RowsRemoved -= DataGridView_RowsRemoved;
            }

            base.Dispose(disposing);
        }

        private void AddButtonClick(object sender, EventArgs e)
        {
	        AddPackages();
        }

	    /// <summary>
	    /// Only the first package read from the file is used. An empty result makes `First()`
	    /// throw, and the general catch shows that error. The specific catches come first: a
	    /// version mismatch opens the incompatibility dialog with its list, and a missing
	    /// declaration gets a translated message.
	    /// </summary>
	    private void AddPackages()
	    {
			if (OpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var package = _packageManager.ReadPackagesFromFile(OpenFileDialog.FileName).First();
					ViewModel.AddPackage(package);
					ViewModel.CheckIfShouldUnloadProject();
					_dataGridView.Refresh();
                }
                catch (Versioning.Exceptions.FileVersionIncompatibilityException exception)
                {
                    VersionIncompatibilitiesDialog.Incompatibilities = exception.Incompatibilities.ToArray();
                    VersionIncompatibilitiesDialog.ShowDialog();
                }
	            catch (MissingSoftwareTypeDeclarationException exception)
	            {
		            _uiService.ShowError(string.Format(Languages.Translator.Translate(PackagingLanguageResources.MissingSoftwareTypeMessage),
			            exception.Message));
	            }
                catch (Exception exception)
                {
                    _uiService.ShowError(exception.Message);
                }
            }
	    }

	    /// <summary>
	    /// The Apply button's `Enabled` state already follows `IsDirty` through
	    /// `ViewModelOnPropertyChanged`, and this check repeats that condition.
	    /// </summary>
	    private void ApplyButtonClick(object sender, EventArgs e)
		{
			if (ViewModel.IsDirty)
				SavePackages();
		}

		/// <summary>
		/// A failed save keeps the dialog open. `Close` raises `FormClosing`, which runs
		/// `Confirmation` before the form actually closes.
		/// </summary>
		private void DownloadButtonClick(object sender, EventArgs e)
		{
			if (ViewModel.IsDirty && !SavePackages())
				return;

			Close();
		}

		/// <summary>
		/// The button also has `DialogResult.Cancel` and is the form's `CancelButton`, so Escape or
		/// a click reverts through `ApplyDialog` and then closes a modal dialog, passing through
		/// `FormClosing`.
		/// </summary>
		private void CancelButtonClick(object sender, EventArgs e)
		{
			ApplyDialog();
		}

		/// <summary>
		/// Errors are shown rather than rethrown, and the boolean result lets Download decide
		/// whether to stay open.
		/// </summary>
		private bool SavePackages()
		{
			try
			{
				ViewModel.Apply();
			}
			catch (Exception exception)
			{
				_uiService.ShowError(exception.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Calls `ViewModel.Cancel` and only shows any exception, so callers always continue.
		/// </summary>
		private void ApplyDialog()
		{
			try
			{
				ViewModel.Cancel();
			}
			catch (Exception exception)
			{
				_uiService.ShowError(exception.Message);
			}
		}

		/// <summary>
		/// Setting `e.Cancel` to true keeps the form open. This happens only when the user picks
		/// Cancel in the save prompt.
		/// </summary>
		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			e.Cancel = !Confirmation();
		}

		/// <summary>
		/// A clean view model closes without a prompt. Yes saves, No reverts, and in both cases the
		/// form closes, while Cancel keeps it open.
		/// </summary>
		private bool Confirmation()
		{
			if (!ViewModel.IsDirty)
				return true;

			var dialogResult = MessageBox.Show(Languages.Translator.Translate(PackagingLanguageResources.SaveQuestionMessage),
				Languages.Translator.Translate(PackagingLanguageResources.SaveQuestionCaption), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (dialogResult == DialogResult.Cancel)
				return false;

			if (dialogResult == DialogResult.No)
				ApplyDialog();

			if (dialogResult == DialogResult.Yes)
				SavePackages();

			return true;
		}

		/// <summary>
		/// Hands the address to the shell, which opens it with the default handler.
		/// </summary>
		private void MVDrivesPortalLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(Texts.MVDrivesPortalAddress);
		}

		/// <summary>
		/// The description box shows a package only for a single selection. For example, with two
		/// rows selected the box is cleared, but Remove stays enabled because the count is above
		/// zero.
		/// </summary>
		private void DataGridView_SelectionChanged(object sender, EventArgs e)
		{
			_pathDisplayControl.Package = _dataGridView.SelectedRows.Count == 1 ? _dataGridView.SelectedRows[0].DataBoundItem as DriveStartupPackage : null;
			_removeButton.Enabled = _dataGridView.SelectedRows.Count > 0;
	    }

		/// <summary>
		/// Re-translates this form, every nested control implementing the interface, and the
		/// separate incompatibility dialog, which is not among this form's sub-controls.
		/// </summary>
		private void LanguageChanged(ApplicationLanguageChangedEventArgument argument)
		{
			InitializeComponentText();
			foreach (IComponentTextInitialization control in FormsExtensions.GetAllSubControls<IComponentTextInitialization>(this))
				control.InitializeComponentText();
			VersionIncompatibilitiesDialog.InitializeComponentText();
		}

        /// <summary>
        /// Only `IsDirty` changes are handled, and the Apply button's enabled state is set to match
        /// it.
        /// </summary>
        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "IsDirty")
                _applyButton.InvokeOnGui(a => a.Enabled = ViewModel.IsDirty);
        }

	    private void DataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
	    {
			UpdateRemoveButton();
	    }

	    private void DataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
	    {
		    UpdateRemoveButton();
	    }

	    /// <summary>
	    /// `RemovePanel` holds the "no packages" text and portal link. It is docked Fill in the
	    /// same panel as the grid and added before it, so it sits on top of the grid. It is visible
	    /// only while the grid has zero rows.
	    /// </summary>
	    private void UpdateRemoveButton()
	    {
			RemovePanel.Visible = _dataGridView.Rows.Count == 0;
	    }

	    /// <summary>
	    /// A `RowIndex` of -1 is the column header and is ignored. The package path is opened
	    /// through the shell, and any failure is logged and then shown in a message box.
	    /// </summary>
	    private void DataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
	    {
		    if (e.RowIndex < 0)
			    return;

		    var package = _dataGridView.Rows[e.RowIndex].DataBoundItem as DriveStartupPackage;
		    if (package != null)
		    {
		        try
		        {
		            System.Diagnostics.Process.Start(package.Path);
		        }
		        catch (Exception ex)
		        {                    
                    _loggerManager.LogError(ex, Texts.PackageFilePathTransation);
                    MessageBox.Show(ex.Message);
                }
		    }
        }

	    private void RemoveButton_Click(object sender, EventArgs e)
	    {
			RemovePackages();
	    }

	    /// <summary>
	    /// Rows whose bound item is not an `IPackage` are skipped. The unload check runs once after
	    /// all removals, and if the project would be unloaded the user is told with a message box.
	    /// </summary>
	    private void RemovePackages()
	    {
		    foreach (DataGridViewRow row in _dataGridView.SelectedRows)
		    {
			    var package = row.DataBoundItem as IPackage;
			    if (package == null)
				    continue;
			    ViewModel.RemoveSimilarPackages(package);
		    }
			ViewModel.CheckIfShouldUnloadProject();
			if (ViewModel.IfShouldUnloadProject)
			    MessageBox.Show(this, Languages.Translator.Translate(Texts.ProjectUnloadMessage),
				    Languages.Translator.Translate(Texts.ProjectUnloadCaption));
			_dataGridView.Refresh();
	    }

	    /// <summary>
	    /// The layout code suspends layout on each container before configuring it and resumes it
	    /// at the end, so positions are computed once. The initial texts set here are replaced by
	    /// translated ones in `InitializeComponentText`.
	    /// </summary>
	    private void InitializeComponent()
	    {
		    components = new Container();
		    _splitContainer = new DRAVEVIO.DriveStartup.Forms.SplitContainer();
		    RemovePanel = new DRAVEVIO.DriveStartup.Forms.Panel();
		    _mvDrivesPortalLinkLabel = new DRAVEVIO.DriveStartup.Forms.LinkLabel();
		    _infoLabel = new DRAVEVIO.DriveStartup.Forms.Label();
		    _dataGridView = new DRAVEVIO.DriveStartup.Forms.DataGridView();
		    _pathDisplayControl = new PackageDescriptionBox();
		    _buttonsPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
		    _downloadButton = new DRAVEVIO.DriveStartup.Forms.Button();
		    _applyButton = new DRAVEVIO.DriveStartup.Forms.Button();
		    _separatorPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
		    _cancelButton = new DRAVEVIO.DriveStartup.Forms.Button();
		    _addButton = new DRAVEVIO.DriveStartup.Forms.Button();
		    _removeButton = new DRAVEVIO.DriveStartup.Forms.Button();
		    _toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip(components);
		    ((ISupportInitialize)_splitContainer).BeginInit();
		    _splitContainer.Panel1.SuspendLayout();
		    _splitContainer.Panel2.SuspendLayout();
		    _splitContainer.SuspendLayout();
		    RemovePanel.SuspendLayout();
		    ((ISupportInitialize)_dataGridView).BeginInit();
		    _buttonsPanel.SuspendLayout();
		    SuspendLayout();

		    _splitContainer.Dock = DockStyle.Fill;
		    _splitContainer.Location = new Point(0, 0);
		    _splitContainer.Name = "_splitContainer";
		    _splitContainer.Panel1.Controls.Add(RemovePanel);
		    _splitContainer.Panel1.Controls.Add(_dataGridView);
		    _splitContainer.Panel2.Controls.Add(_pathDisplayControl);
		    _splitContainer.Size = new Size(984, 276);
		    _splitContainer.SplitterDistance = 662;
		    _splitContainer.TabIndex = 13;

		    RemovePanel.BackColor = SystemColors.Window;
		    RemovePanel.BorderStyle = BorderStyle.FixedSingle;
		    RemovePanel.Controls.Add(_mvDrivesPortalLinkLabel);
		    RemovePanel.Controls.Add(_infoLabel);
		    RemovePanel.Dock = DockStyle.Fill;
		    RemovePanel.Location = new Point(0, 0);
		    RemovePanel.Name = "RemovePanel";
		    RemovePanel.Size = new Size(662, 276);
		    RemovePanel.TabIndex = 1;

		    _mvDrivesPortalLinkLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		    _mvDrivesPortalLinkLabel.Location = new Point(21, 109);
		    _mvDrivesPortalLinkLabel.Name = "_mvDrivesPortalLinkLabel";
		    _mvDrivesPortalLinkLabel.Size = new Size(593, 102);
		    _mvDrivesPortalLinkLabel.TabIndex = 1;
		    _mvDrivesPortalLinkLabel.TabStop = true;
		    _mvDrivesPortalLinkLabel.Text = "Portal";
		    _mvDrivesPortalLinkLabel.TextAlign = ContentAlignment.MiddleCenter;
		    _mvDrivesPortalLinkLabel.LinkClicked += MVDrivesPortalLinkLabelLinkClicked;

		    _infoLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		    _infoLabel.DisabledColor = null;
		    _infoLabel.Location = new Point(18, 46);
		    _infoLabel.Name = "_infoLabel";
		    _infoLabel.Size = new Size(624, 56);
		    _infoLabel.TabIndex = 0;
		    _infoLabel.Text = "No packages";
		    _infoLabel.TextAlign = ContentAlignment.MiddleCenter;

		    _dataGridView.AllowUserToAddRows = false;
		    _dataGridView.AllowUserToDeleteRows = false;
		    _dataGridView.AllowUserToResizeRows = false;
		    _dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
		    _dataGridView.BackgroundColor = SystemColors.Window;
		    _dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		    _dataGridView.Dock = DockStyle.Fill;
		    _dataGridView.Location = new Point(0, 0);
		    _dataGridView.Name = "_dataGridView";
		    _dataGridView.RowHeadersVisible = false;
		    _dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		    _dataGridView.Size = new Size(662, 276);
		    _dataGridView.TabIndex = 0;
		    _dataGridView.CellMouseDoubleClick += DataGridView_CellMouseDoubleClick;
		    _dataGridView.SelectionChanged += DataGridView_SelectionChanged;

		    _pathDisplayControl.Dock = DockStyle.Fill;
		    _pathDisplayControl.Location = new Point(0, 0);
		    _pathDisplayControl.Name = "_pathDisplayControl";
		    _pathDisplayControl.Package = null;
		    _pathDisplayControl.Size = new Size(318, 276);
		    _pathDisplayControl.TabIndex = 4;

		    _buttonsPanel.Controls.Add(_downloadButton);
		    _buttonsPanel.Controls.Add(_applyButton);
		    _buttonsPanel.Controls.Add(_separatorPanel);
		    _buttonsPanel.Controls.Add(_cancelButton);
		    _buttonsPanel.Controls.Add(_addButton);
		    _buttonsPanel.Controls.Add(_removeButton);
		    _buttonsPanel.Dock = DockStyle.Bottom;
		    _buttonsPanel.Location = new Point(0, 276);
		    _buttonsPanel.Name = "_buttonsPanel";
		    _buttonsPanel.Size = new Size(984, 44);
		    _buttonsPanel.TabIndex = 12;

		    _downloadButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		    _downloadButton.FlatStyle = FlatStyle.Flat;
		    _downloadButton.Location = new Point(708, 14);
		    _downloadButton.Name = "_downloadButton";
		    _downloadButton.Size = new Size(102, 23);
		    _downloadButton.TabIndex = 13;
		    _downloadButton.Text = "Download";
		    _toolTip.SetToolTip(_downloadButton, "Download");
		    _downloadButton.UseVisualStyleBackColor = true;
		    _downloadButton.Click += DownloadButtonClick;

		    _applyButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		    _applyButton.Enabled = false;
		    _applyButton.FlatStyle = FlatStyle.Flat;
		    _applyButton.Location = new Point(816, 14);
		    _applyButton.Name = "_applyButton";
		    _applyButton.Size = new Size(75, 23);
		    _applyButton.TabIndex = 12;
		    _applyButton.Text = "Apply";
		    _toolTip.SetToolTip(_applyButton, "Apply");
		    _applyButton.UseVisualStyleBackColor = true;
		    _applyButton.Click += ApplyButtonClick;

		    _separatorPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		    _separatorPanel.BackColor = SystemColors.ControlDark;
		    _separatorPanel.Location = new Point(11, 7);
		    _separatorPanel.Name = "_separatorPanel";
		    _separatorPanel.RightToLeft = RightToLeft.Yes;
		    _separatorPanel.Size = new Size(961, 1);
		    _separatorPanel.TabIndex = 11;

		    _cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		    _cancelButton.DialogResult = DialogResult.Cancel;
		    _cancelButton.FlatStyle = FlatStyle.Flat;
		    _cancelButton.Location = new Point(897, 14);
		    _cancelButton.Name = "_cancelButton";
		    _cancelButton.Size = new Size(75, 23);
		    _cancelButton.TabIndex = 3;
		    _cancelButton.Text = "Cancel";
		    _toolTip.SetToolTip(_cancelButton, "Cancel");
		    _cancelButton.UseVisualStyleBackColor = true;
		    _cancelButton.Click += CancelButtonClick;

		    _addButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		    _addButton.FlatStyle = FlatStyle.Flat;
		    _addButton.Location = new Point(11, 14);
		    _addButton.Name = "_addButton";
		    _addButton.Size = new Size(75, 23);
		    _addButton.TabIndex = 1;
		    _addButton.Text = "Add";
		    _addButton.UseVisualStyleBackColor = true;
		    _addButton.Click += AddButtonClick;

		    _removeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		    _removeButton.FlatStyle = FlatStyle.Flat;
		    _removeButton.Location = new Point(92, 14);
		    _removeButton.Name = "_removeButton";
		    _removeButton.Size = new Size(75, 23);
		    _removeButton.TabIndex = 2;
		    _removeButton.Text = "Remove";
		    _removeButton.UseVisualStyleBackColor = true;
		    _removeButton.Click += RemoveButton_Click;

		    CancelButton = _cancelButton;
		    ClientSize = new Size(984, 320);
		    Controls.Add(_splitContainer);
		    Controls.Add(_buttonsPanel);
		    FormBorderStyle = FormBorderStyle.SizableToolWindow;
		    MinimumSize = new Size(655, 354);
		    Name = "PackageManagerDialog";
		    ShowInTaskbar = false;
		    StartPosition = FormStartPosition.CenterParent;
		    Text = "Package Manager";
		    FormClosing += OnFormClosing;
		    _splitContainer.Panel1.ResumeLayout(false);
		    _splitContainer.Panel2.ResumeLayout(false);
		    ((ISupportInitialize)_splitContainer).EndInit();
		    _splitContainer.ResumeLayout(false);
		    RemovePanel.ResumeLayout(false);
		    ((ISupportInitialize)_dataGridView).EndInit();
		    _buttonsPanel.ResumeLayout(false);
		    ResumeLayout(false);
	    }

		/// <summary>
		/// Paints the path column so long paths fit the cell. The base `Paint` call gets null
		/// values, so it draws only the background and borders. The text is then drawn with
		/// `PathEllipsis`, which shortens the middle of the path, and it uses `HighlightText` on
		/// selected rows so it stays readable on the selection color.
		/// </summary>
		public class DataGridViewPathCell : DataGridViewTextBoxCell
		{
			protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
				int rowIndex, DataGridViewElementStates cellState,
				object value, object formattedValue, string errorText,
				DataGridViewCellStyle cellStyle,
				DataGridViewAdvancedBorderStyle advancedBorderStyle,
				DataGridViewPaintParts paintParts)
			{
				base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, null, null, errorText, cellStyle,
					advancedBorderStyle, paintParts);

				var foreColor = (cellState & DataGridViewElementStates.Selected) != 0 ? SystemColors.HighlightText : cellStyle.ForeColor;
				TextRenderer.DrawText(graphics, formattedValue.ToString(), DataGridView.Font, cellBounds,
					foreColor,
					TextFormatFlags.PathEllipsis | TextFormatFlags.VerticalCenter);
			}
		}
	}
}
