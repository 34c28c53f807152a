/*
 * Main window of the parameter comparer. It lays out a comparison table, a marker bar beside it,
 * and menus and toolbars, then binds most menu items and buttons to ParameterComparerCommands
 * through a CommandExtender. The table and the marker bar keep each other in step: scrolling or
 * resizing re-selects the visible rows on the bar, and choosing on the bar scrolls the table, with
 * _suppressResults stopping the echo back. The filter box runs FilterParametersCommand when Enter
 * is pressed. Window size and location are restored on Load and saved on FormClosed.
 * SetCommandRepository must be called before any command is looked up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.ParameterComparer.Commands;
using DRAVEVIO.ParameterComparer.Controls;
using DRAVEVIO.ParameterComparer.Properties;

namespace DRAVEVIO.ParameterComparer
{
    /// <summary>
    /// Acts as both the comparer host, exposing source, target, results and commands, and the
    /// application shell, exposing itself as the main form.
    /// </summary>
    public class ParameterComparerShell : global::DRAVEVIO.DriveStartup.Forms.ScalableForm, IParameterComparerHost, global::DRAVEVIO.DriveStartup.Forms.IShell
    {
        #region Constructors
        /// <summary>
        /// _loggerManager is stored before InitializeComponent, but the table only exists after
        /// InitializeComponent, so the logger is passed to it afterwards. Both the marker bar's
        /// Resize and the table's ScrollResultsTable go to one handler, so a resize re-syncs the
        /// bar's selection the same way a scroll does.
        /// </summary>
        [DebuggerNonUserCode]
        public ParameterComparerShell(IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            this.InitializeComponent();
            _comparisonTable.LoggerManager = _loggerManager;
            _markerBar.Resize += this.ParameterComparerShell_ScrollResultsTable;
            _comparisonTable.ScrollResultsTable += this.ParameterComparerShell_ScrollResultsTable;
            _suppressResults = false;
        }
        #endregion

        #region Properties

        /// <summary>
		/// Gets and sets the comparison results.
		/// </summary>

		public ComparisonResult[] ComparisonResults { get; internal set; }

        /// <summary>
        /// Gets the comparison results table.
        /// </summary>

        public ComparisonResultsTable ComparisonResultsTable => _comparisonTable;

        /// <summary>
        /// Gets and sets the filter.
        /// </summary>

        public string Filter
        {
            // Setting the text does not filter anything by itself; in this form only pressing
            // Enter in the box runs the filter command.
            get { return _filter.Text; }
            set { _filter.Text = value; }
        }

        /// <summary>
        /// Gets the marker bar.
        /// </summary>

        public ParameterComparerMarkerBar MarkerBar => _markerBar;
        #endregion

        /// <summary>
        /// Starts with an empty delegate, so the event can be raised even when nothing has
        /// subscribed.
        /// </summary>
        public event EventHandler ParametersLoaded = delegate { };
        #region IParameterComparerHost Members

        /// <summary>
        /// Gets the command extender.
        /// </summary>

        public CommandExtender CommandExtender => _commandExtender;

        /// <summary>
        /// Gets the command repository.
        /// </summary>

        public ICommandRepository Commands => _commandExtender.CommandRepository;

        /// <summary>
        /// Gets and sets the source parameters.
        /// </summary>

        public IParameterSource Source { get; internal set; }

        /// <summary>
        /// Gets and sets the target parameters.
        /// </summary>

        public IParameterSource Target { get; internal set; }

        /// <summary>
        /// Gets the UI extensions sites.
        /// </summary>
        public IEnumerable<IUIExtensionSite> UIExtensionSites { get; internal set; }
        #endregion

        #region Event handling
        /// <summary>
        /// Passes on the caller's sender and arguments unchanged, so subscribers see the original
        /// sender rather than the shell.
        /// </summary>
        [DebuggerNonUserCode]
        public void ParametersLoadedEvent(object sender, EventArgs e)
        {
            // Raise event
            this.ParametersLoaded?.Invoke(sender, e);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Commands reads straight through to this repository, and InitializeComponent sets it to
        /// null. Any command lookup before this call, such as the filter lookup on Enter, therefore
        /// has no repository to use.
        /// </summary>
        [DebuggerNonUserCode]
        internal void SetCommandRepository(ICommandRepository c)
        {
            _commandExtender.CommandRepository = c;
        }
        #endregion

        #region Event handling
        [DebuggerNonUserCode]
        private void _cancelButton_Click(object c, EventArgs e)
        {
            // Used by the Close menu item; closing raises FormClosed, which is where the window
            // settings are saved.
            this.Close();
        }
        #endregion

        #region Event handling
        [DebuggerNonUserCode]
        private void _filter_KeyDown(object c, KeyEventArgs e)
        {
            // KeyData includes the modifier keys, so only a plain Enter matches; Shift+Enter or
            // Ctrl+Enter do not. Nothing runs until ComparisonResults has been set.
            if (e.KeyData == Keys.Return && ComparisonResults != null)
            {
                // The argument carries the box text exactly as typed, so an empty box sends an
                // empty value.
                var command = Commands.GetCommand<FilterParametersCommand>();
                var arg = new FilterParametersCommandArgument { Value = _filter.Text };
                command.Execute(arg);
            }
        }
        #endregion

        #region Event handling
        [DebuggerNonUserCode]
        private void ParameterComparerShell_FormClosed(object c, FormClosedEventArgs e)
        {
            // Save user settings
            Settings.Default.Location = this.Location;
            // Saves the location and size that were current when the window closed, to be restored
            // in the Load handler the next time.
            Settings.Default.Size = this.Size;
            // Without Save the changed settings would stay in memory and be lost when the process
            // ends.
            Settings.Default.Save();
        }
        #endregion

        #region Event handling
        [DebuggerNonUserCode]
        private void ParameterComparerShell_Load(object c, EventArgs e)
        {
            // Blocks the UI thread for 3000 ms (3 s) before anything below runs. The splash screen
            // therefore stays up for that time and the window does not respond.
            Thread.Sleep(3000);

            // Restore user settings
            this.Size = Settings.Default.Size;
            // Size is set before Location, and both replace the designer values with the stored
            // ones.
            this.Location = Settings.Default.Location;

            // Close splash screen
            if (global::DRAVEVIO.DriveStartup.Controls.SplashScreen.IsVisible)
            {
                global::DRAVEVIO.DriveStartup.Controls.SplashScreen.CloseForm();
            }

            // Brings the shell to the front after the splash is closed.
            this.Activate();
        }
        #endregion

        #region Event handling
        [DebuggerNonUserCode]
        private void MarkerBar_SelectionChanged(object c, SelectionEventArgs e)
        {
            // The flag is raised around the scroll, so a ScrollResultsTable event raised by
            // setting the row index returns early instead of re-selecting on the marker bar. That
            // would overwrite the range the user just picked.
            _suppressResults = true;
            _comparisonTable.FirstDisplayedScrollingRowIndex = e.StartIndex;
            // The flag must be cleared again, or later scrolling would stop updating the marker
            // bar.
            _suppressResults = false;
        }
        #endregion

        #region Event handling
        [DebuggerNonUserCode]
        private void ParameterComparerShell_ScrollResultsTable(object c, EventArgs e)
        {
            // True only while MarkerBar_SelectionChanged is moving the table.
            if (_suppressResults)
            {
                return;
            }
            // Marks the rows now in view on the bar. Example: if rows 10 through 29 are visible,
            // this calls Select(10, 29).
            _markerBar.Select(_comparisonTable.FirstDisplayedScrollingRowIndex, _comparisonTable.LastDisplayedScrollingRowIndex);
        }
        #endregion

        #region IShell Members

        /// <summary>
        /// Gets the instance as a <see cref="global::DRAVEVIO.DriveStartup.Forms.ScalableForm"/>.
        /// </summary>
        [DebuggerNonUserCode]
        public global::DRAVEVIO.DriveStartup.Forms.ScalableForm MainForm => this;
        #endregion

        #region IShell Members

        /// <summary>
        /// Gets and sets the status.
        /// </summary>
        public string Status
        {
            // Status text is not stored: reads always return string.Empty and writes are
            // discarded.
            [DebuggerNonUserCode]
			get { return string.Empty; }
            [DebuggerNonUserCode]
			set { }
        }
        #endregion

        #region Additional methods
        /// <summary>
        /// The cast makes the call resolve on Control, where the FormsExtensions extension method
        /// applies. Without the cast, the instance method on this class would win and the method
        /// would call itself.
        /// </summary>
        [DebuggerNonUserCode]
        public void BeginInvokeOnGui(Action<Control> action)
        {
            ((Control)this).BeginInvokeOnGui(action);
        }
        #endregion

        #region Additional methods
        /// <summary>
        /// Same cast as in BeginInvokeOnGui, here for the synchronous variant.
        /// </summary>
        [DebuggerNonUserCode]
        public void InvokeOnGui(Action<Control> action)
        {
            ((Control)this).InvokeOnGui(action);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ParameterComparerShell"/> and
        /// optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only when disposal is explicit, not when it comes from a
            // finalizer.
            if (disposing)
            {
                if (this._components != null)
                {
                    _components.Dispose();
                }
            }
            // The base class still runs in both cases and releases the form and its child
            // controls.
            base.Dispose(disposing);
        }
        #endregion

        #region Private method
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterComparerShell));
            this.menuStrip1 = new global::DRAVEVIO.DriveStartup.Forms.MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.loadValuesFromDriveToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this._closeToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.undoToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.redoToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new global::DRAVEVIO.DriveStartup.Forms.ToolStripSeparator();
            this.reloadValuesFromDriveToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new ToolStripSeparator();
            this.markDifferentParametersToolStripMenuItem = new ToolStripMenuItem();
            this.acceptToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.nextDifferenceToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.previousDifferenceToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.saveChangesToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.viewsToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.objectsWithChangesToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.objetsWithChangesAndEqualsToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.userManualToolStripMenuItem = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.GroupsToolStrip = new global::DRAVEVIO.DriveStartup.Forms.ToolStrip();
            this._filterToolStripLabel = new ToolStripLabel();
            this._filter = new ToolStripTextBox();
            this._copyButton = new global::DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this._selectAllButton = new global::DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this._undoButton = new global::DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this._redoButton = new global::DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this._reloadValuesButton = new global::DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this._functionsAssignedToObjectButton = new global::DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this._replaceWizardButton = new global::DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this._previousDifferenceButton = new global::DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this._nextDifferenceButton = new global::DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.ToolBarPanel = new global::DRAVEVIO.DriveStartup.Forms.Panel();
            this._markerBar = new ParameterComparerMarkerBar();
            this._menuContextComparisonTable = new global::DRAVEVIO.DriveStartup.Forms.ContextMenuStrip();
            this._copyContextMenuItem = new ToolStripMenuItem();
            this._selectAllContextMenuItem = new ToolStripMenuItem();
            this._toolStripSeparator6 = new ToolStripSeparator();
            this._reloadValuesContextMenuItem = new ToolStripMenuItem();
            this._menuFunctionsAssignedToObject = new global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem();
            this._comparisonTable = new MainComparisionResultTable();
            this._commandExtender = new CommandExtender();
            this.menuStrip1.SuspendLayout();
            this.GroupsToolStrip.SuspendLayout();
            this.ToolBarPanel.SuspendLayout();
            this._menuContextComparisonTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
				this.fileToolStripMenuItem,
				this.editToolStripMenuItem,
				this.viewsToolStripMenuItem,
				this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(581, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.loadValuesFromDriveToolStripMenuItem,
				this.toolStripSeparator5,
				this._closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // loadValuesFromDriveToolStripMenuItem
            // 
            this.loadValuesFromDriveToolStripMenuItem.Image = Resources.GetImage1();
            this.loadValuesFromDriveToolStripMenuItem.Name = "loadValuesFromDriveToolStripMenuItem";
            this.loadValuesFromDriveToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.loadValuesFromDriveToolStripMenuItem.Text = "Load values from drive";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(149, 6);
            // 
            // _closeToolStripMenuItem
            // 
            this._closeToolStripMenuItem.Name = "_closeToolStripMenuItem";
            this._closeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this._closeToolStripMenuItem.Text = "Close";
            this._closeToolStripMenuItem.Click += this._cancelButton_Click;
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.undoToolStripMenuItem,
				this.redoToolStripMenuItem,
				this.toolStripSeparator11,
				this.reloadValuesFromDriveToolStripMenuItem,
				this.toolStripSeparator12,
				this.markDifferentParametersToolStripMenuItem,
				this.acceptToolStripMenuItem,
				this.nextDifferenceToolStripMenuItem,
				this.previousDifferenceToolStripMenuItem,
				this.saveChangesToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.ShortcutKeys = Keys.Z | Keys.Control;
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Enabled = false;
            this.undoToolStripMenuItem.Image = (System.Drawing.Image)(resources.GetObject("undoToolStripMenuItem.Image"));
            this.undoToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.ShortcutKeys = Keys.Z | Keys.Control;
            this.undoToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.undoToolStripMenuItem.Text = "Undo";
            // 
            // redoToolStripMenuItem
            // 
            this.redoToolStripMenuItem.Enabled = false;
            this.redoToolStripMenuItem.Image = (System.Drawing.Image)(resources.GetObject("redoToolStripMenuItem.Image"));
            this.redoToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            this.redoToolStripMenuItem.ShortcutKeys = Keys.Y | Keys.Control;
            this.redoToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.redoToolStripMenuItem.Text = "Redo";
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(141, 6);
            // 
            // reloadValuesFromDriveToolStripMenuItem
            // 
            this.reloadValuesFromDriveToolStripMenuItem.Enabled = false;
            this.reloadValuesFromDriveToolStripMenuItem.Image = Resources.Update;
            this.reloadValuesFromDriveToolStripMenuItem.Name = "reloadValuesFromDriveToolStripMenuItem";
            this.reloadValuesFromDriveToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.reloadValuesFromDriveToolStripMenuItem.Text = "Reload values from drive";
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(141, 6);
            // 
            // markDifferentParametersToolStripMenuItem
            // 
            this.markDifferentParametersToolStripMenuItem.Name = "markDifferentParametersToolStripMenuItem";
            this.markDifferentParametersToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.markDifferentParametersToolStripMenuItem.Text = "Mark parameter groups different";
            // 
            // acceptToolStripMenuItem, nextDifferenceToolStripMenuItem, previousDifferenceToolStripMenuItem, saveChangesToolStripMenuItem
            // 
            this.acceptToolStripMenuItem.Enabled = false;
            this.acceptToolStripMenuItem.Name = "acceptToolStripMenuItem";
            this.acceptToolStripMenuItem.Text = "Accept";
            this.nextDifferenceToolStripMenuItem.Name = "nextDifferenceToolStripMenuItem";
            this.nextDifferenceToolStripMenuItem.Text = "Next difference";
            this.previousDifferenceToolStripMenuItem.Name = "previousDifferenceToolStripMenuItem";
            this.previousDifferenceToolStripMenuItem.Text = "Previous difference";
            this.saveChangesToolStripMenuItem.Enabled = false;
            this.saveChangesToolStripMenuItem.Name = "saveChangesToolStripMenuItem";
            this.saveChangesToolStripMenuItem.Text = "Save changes";
            // 
            // viewsToolStripMenuItem
            // 
            this.viewsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.objectsWithChangesToolStripMenuItem,
				this.objetsWithChangesAndEqualsToolStripMenuItem,
				this.compareByAddressMenuItem,
				this.compareByNameMenuItem});
            this.viewsToolStripMenuItem.Name = "viewsToolStripMenuItem";
            this.viewsToolStripMenuItem.Size = new System.Drawing.Size(84, 20);
            this.viewsToolStripMenuItem.Text = "Views";
            // 
            // objectsWithChangesToolStripMenuItem
            // 
            this.objectsWithChangesToolStripMenuItem.Name = "objectsWithChangesToolStripMenuItem";
            this.objectsWithChangesToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.objectsWithChangesToolStripMenuItem.Text = "Objects with changes";
            // 
            // objetsWithChangesAndEqualsToolStripMenuItem
            // 
            this.objetsWithChangesAndEqualsToolStripMenuItem.Name = "objetsWithChangesAndEqualsToolStripMenuItem";
            this.objetsWithChangesAndEqualsToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.objetsWithChangesAndEqualsToolStripMenuItem.Text = "Objects with changes and their equals objects";
            // The comparison key: the comparison command checks the one in use.
            this.compareByAddressMenuItem.Text = "Compare by address";
            this.compareByNameMenuItem.Text = "Compare by name";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.userManualToolStripMenuItem,
				this.toolStripSeparator4});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // userManualToolStripMenuItem
            // 
            this.userManualToolStripMenuItem.Image = Resources.Help;
            this.userManualToolStripMenuItem.Name = "userManualToolStripMenuItem";
            this.userManualToolStripMenuItem.ShortcutKeys = Keys.F1;
            this.userManualToolStripMenuItem.Size = new System.Drawing.Size(272, 22);
            this.userManualToolStripMenuItem.Tag = Settings.Default.UserManual;
            this.userManualToolStripMenuItem.Text = "User manual (PDF)";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(269, 6);
            // 
            // GroupsToolStrip
            // 
            this.GroupsToolStrip.Items.AddRange(new ToolStripItem[] {
				this._filterToolStripLabel,
				this._filter,
				this._copyButton,
				this._selectAllButton,
				this.toolStripSeparator1,
				this._undoButton,
				this._redoButton,
				this.toolStripSeparator2,
				this._reloadValuesButton,
				this._functionsAssignedToObjectButton,
				this._replaceWizardButton,
				this.toolStripSeparator3,
				this._previousDifferenceButton,
				this._nextDifferenceButton});
            this.GroupsToolStrip.Location = new System.Drawing.Point(0, 24);
            this.GroupsToolStrip.Name = "GroupsToolStrip";
            this.GroupsToolStrip.Size = new System.Drawing.Size(581, 25);
            this.GroupsToolStrip.TabIndex = 1;
            this.GroupsToolStrip.Text = "GroupsToolStrip";
            // 
            // _filterToolStripLabel
            // 
            this._filterToolStripLabel.Name = "_filterToolStripLabel";
            this._filterToolStripLabel.Size = new System.Drawing.Size(36, 22);
            this._filterToolStripLabel.Text = "Filter";
            // 
            // _filter
            // 
            this._filter.Name = "_filter";
            this._filter.Size = new System.Drawing.Size(100, 25);
            this._filter.KeyDown += this._filter_KeyDown;
            // 
            // _copyButton
            // 
            this._copyButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._copyButton.Image = Resources.GetImage2();
            this._copyButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._copyButton.Name = "_copyButton";
            this._copyButton.Size = new System.Drawing.Size(23, 22);
            this._copyButton.Text = "Copy";
            // 
            // _selectAllButton
            // 
            this._selectAllButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._selectAllButton.Image = Resources.GetImage3();
            this._selectAllButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._selectAllButton.Name = "_selectAllButton";
            this._selectAllButton.Size = new System.Drawing.Size(23, 22);
            this._selectAllButton.Text = "Select All";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // _undoButton
            // 
            this._undoButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._undoButton.Enabled = false;
            this._undoButton.Image = (System.Drawing.Image)(resources.GetObject("_undoButton.Image"));
            this._undoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._undoButton.Name = "_undoButton";
            this._undoButton.Size = new System.Drawing.Size(23, 22);
            this._undoButton.Text = "Undo";
            // 
            // _redoButton
            // 
            this._redoButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._redoButton.Enabled = false;
            this._redoButton.Image = (System.Drawing.Image)(resources.GetObject("_redoButton.Image"));
            this._redoButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._redoButton.Name = "_redoButton";
            this._redoButton.Size = new System.Drawing.Size(23, 22);
            this._redoButton.Text = "Redo";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // _reloadValuesButton
            // 
            this._reloadValuesButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._reloadValuesButton.Enabled = false;
            this._reloadValuesButton.Image = Resources.Update;
            this._reloadValuesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._reloadValuesButton.Name = "_reloadValuesButton";
            this._reloadValuesButton.Size = new System.Drawing.Size(23, 22);
            this._reloadValuesButton.Text = "Reload values from drive";
            // 
            // _functionsAssignedToObjectButton
            // 
            this._functionsAssignedToObjectButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._functionsAssignedToObjectButton.Enabled = false;
            this._functionsAssignedToObjectButton.Image = Resources.GetImage4();
            this._functionsAssignedToObjectButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._functionsAssignedToObjectButton.Name = "_functionsAssignedToObjectButton";
            this._functionsAssignedToObjectButton.Size = new System.Drawing.Size(23, 22);
            this._functionsAssignedToObjectButton.Text = "Function assigned to Object";
            // 
            // _replaceWizardButton
            // 
            this._replaceWizardButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._replaceWizardButton.Enabled = false;
            this._replaceWizardButton.Image = (System.Drawing.Image)(resources.GetObject("_replaceWizardButton.Image"));
            this._replaceWizardButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._replaceWizardButton.Name = "_replaceWizardButton";
            this._replaceWizardButton.Size = new System.Drawing.Size(23, 22);
            this._replaceWizardButton.Text = "Replace";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // _previousDifferenceButton, _nextDifferenceButton
            // 
            this._previousDifferenceButton.Name = "_previousDifferenceButton";
            this._previousDifferenceButton.Text = "Previous difference";
            this._nextDifferenceButton.Name = "_nextDifferenceButton";
            this._nextDifferenceButton.Text = "Next difference";
            // 
            // ToolBarPanel
            // 
            this.ToolBarPanel.AutoSize = true;
            this.ToolBarPanel.Controls.Add(this._markerBar);
            this.ToolBarPanel.Dock = DockStyle.Left;
            this.ToolBarPanel.Location = new System.Drawing.Point(0, 49);
            this.ToolBarPanel.Name = "ToolBarPanel";
            this.ToolBarPanel.Size = new System.Drawing.Size(50, 353);
            this.ToolBarPanel.TabIndex = 4;
            // 
            // _markerBar
            // 
            this._markerBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._markerBar.BorderPadding = new Padding(10);
            this._markerBar.ComparisonResults = null;
            this._markerBar.Location = new System.Drawing.Point(0, 23);
            this._markerBar.MarkerHeight = 4;
            this._markerBar.Name = "_markerBar";
            this._markerBar.Size = new System.Drawing.Size(50, 308);
            this._markerBar.TabIndex = 3;
            this._markerBar.SelectionChanged += this.MarkerBar_SelectionChanged;
            // 
            // _menuContextComparisonTable
            // 
            this._menuContextComparisonTable.Items.AddRange(new ToolStripItem[] {
				this._copyContextMenuItem,
				this._selectAllContextMenuItem,
				this._toolStripSeparator6,
				this._reloadValuesContextMenuItem,
				this._menuFunctionsAssignedToObject});
            this._menuContextComparisonTable.Name = "_menuContextComparisonTable";
            this._menuContextComparisonTable.Size = new System.Drawing.Size(177, 98);
            // 
            // _copyContextMenuItem
            // 
            this._copyContextMenuItem.Image = Resources.GetImage2();
            this._copyContextMenuItem.Name = "_copyContextMenuItem";
            this._copyContextMenuItem.Size = new System.Drawing.Size(176, 22);
            this._copyContextMenuItem.Text = "Copy";
            // 
            // _selectAllContextMenuItem
            // 
            this._selectAllContextMenuItem.Image = Resources.GetImage3();
            this._selectAllContextMenuItem.Name = "_selectAllContextMenuItem";
            this._selectAllContextMenuItem.Size = new System.Drawing.Size(176, 22);
            this._selectAllContextMenuItem.Text = "Select All";
            // 
            // _toolStripSeparator6
            // 
            this._toolStripSeparator6.Name = "_toolStripSeparator6";
            this._toolStripSeparator6.Size = new System.Drawing.Size(173, 6);
            // 
            // _reloadValuesContextMenuItem
            // 
            this._reloadValuesContextMenuItem.Image = Resources.Update;
            this._reloadValuesContextMenuItem.Name = "_reloadValuesContextMenuItem";
            this._reloadValuesContextMenuItem.Size = new System.Drawing.Size(176, 22);
            this._reloadValuesContextMenuItem.Text = "Reload values";
            // 
            // _menuFunctionsAssignedToObject
            // 
            this._menuFunctionsAssignedToObject.Image = Resources.GetImage4();
            this._menuFunctionsAssignedToObject.Name = "_menuFunctionsAssignedToObject";
            this._menuFunctionsAssignedToObject.Size = new System.Drawing.Size(176, 22);
            this._menuFunctionsAssignedToObject.Text = "Functions assigned to Object";
            // 
            // _comparisonTable
            // 
            this._comparisonTable.ContextMenuStrip = this._menuContextComparisonTable;
            this._comparisonTable.DisplayStatus = true;
            this._comparisonTable.DisplayTitle = true;
            this._comparisonTable.Dock = DockStyle.Fill;
            this._comparisonTable.FirstDisplayedScrollingRowIndex = -1;
            this._comparisonTable.Location = new System.Drawing.Point(50, 49);
            this._comparisonTable.Name = "_comparisonTable";
            this._comparisonTable.ReferenceStatus = "";
            this._comparisonTable.ReferenceTitle = "";
            this._comparisonTable.Size = new System.Drawing.Size(531, 353);
            this._comparisonTable.SourceStatus = "";
            this._comparisonTable.SourceTitle = "";
            this._comparisonTable.TabIndex = 2;
            // 
            // _commandExtender
            // 
            this._commandExtender.CommandRepository = null;
            this._commandExtender.CommandSource = typeof(ParameterComparerCommands);
            // The ids name the commands of ParameterComparerCommands; items for which the comparer has no command
            // (reload values, copy, select all, functions assigned, replace, mark groups) stay unbound.
            this._commandExtender.SetCommandId(this.loadValuesFromDriveToolStripMenuItem, ParameterComparerCommands.LoadAndCompare);
            this._commandExtender.SetCommandId(this.undoToolStripMenuItem, ParameterComparerCommands.Undo);
            this._commandExtender.SetCommandId(this.redoToolStripMenuItem, ParameterComparerCommands.Redo);
            this._commandExtender.SetCommandId(this._undoButton, ParameterComparerCommands.Undo);
            this._commandExtender.SetCommandId(this._redoButton, ParameterComparerCommands.Redo);
            this._commandExtender.SetCommandId(this.acceptToolStripMenuItem, ParameterComparerCommands.Accept);
            this._commandExtender.SetCommandId(this.nextDifferenceToolStripMenuItem, ParameterComparerCommands.NextDifference);
            this._commandExtender.SetCommandId(this.previousDifferenceToolStripMenuItem, ParameterComparerCommands.PreviousDifference);
            this._commandExtender.SetCommandId(this.saveChangesToolStripMenuItem, ParameterComparerCommands.SaveChanges);
            this._commandExtender.SetCommandId(this._nextDifferenceButton, ParameterComparerCommands.NextDifference);
            this._commandExtender.SetCommandId(this._previousDifferenceButton, ParameterComparerCommands.PreviousDifference);
            // 
            // ParameterComparerShell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(581, 402);
            this.Controls.Add(this._comparisonTable);
            this.Controls.Add(this.ToolBarPanel);
            this.Controls.Add(this.GroupsToolStrip);
            this.Controls.Add(this.menuStrip1);
            this.Icon = (System.Drawing.Icon)(resources.GetObject("$this.Icon"));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ParameterComparerShell";
            this.Text = "ParameterComparerShell";
            this.FormClosed += this.ParameterComparerShell_FormClosed;
            this.Load += this.ParameterComparerShell_Load;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.GroupsToolStrip.ResumeLayout(false);
            this.GroupsToolStrip.PerformLayout();
            this.ToolBarPanel.ResumeLayout(false);
            this._menuContextComparisonTable.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Fields
        /// <summary>
        /// Contains the logger manager.
        /// </summary>
        private readonly IDSLoggerManager _loggerManager;
        /// <summary>
        /// Contains true if the synchronizing should be suppressed.
        /// </summary>
        private bool _suppressResults;
        /// <summary>
        /// The container for the components.
        /// </summary>

        private System.ComponentModel.IContainer _components;

        /// <summary>
        /// The file menu.
        /// </summary>

        private ToolStripMenuItem fileToolStripMenuItem;

        /// <summary>
        /// The load values from drive menu item.
        /// </summary>
        private ToolStripMenuItem loadValuesFromDriveToolStripMenuItem;

        /// <summary>
        /// The separator in the file menu.
        /// </summary>
		private ToolStripSeparator toolStripSeparator5;

        /// <summary>
        /// The close menu item.
        /// </summary>
        private ToolStripMenuItem _closeToolStripMenuItem;

        /// <summary>
        /// The help menu.
        /// </summary>
		private ToolStripMenuItem helpToolStripMenuItem;

		/// <summary>
		/// The tool strip.
		/// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ToolStrip GroupsToolStrip;

		/// <summary>
        /// The report table.
        /// </summary>

        private MainComparisionResultTable _comparisonTable;

		/// <summary>
		/// The text box to filter the parameter.
		/// </summary>
		private ToolStripTextBox _filter;

		/// <summary>
		/// The label for the filter text.
		/// </summary>
		private ToolStripLabel _filterToolStripLabel;

        /// <summary>
        /// The marker bar.
        /// </summary>

        private ParameterComparerMarkerBar _markerBar;

        /// <summary>
        /// The reload values from drive button.
        /// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ToolStripButton _reloadValuesButton;

        /// <summary>
        /// The replace wizard button.
        /// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ToolStripButton _replaceWizardButton;

        /// <summary>
        /// The separator in the toolbar.
        /// </summary>
        private ToolStripSeparator toolStripSeparator1;

        /// <summary>
        /// The copy button.
        /// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ToolStripButton _copyButton;

        /// <summary>
        /// The select all button.
        /// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ToolStripButton _selectAllButton;

		/// <summary>
		/// The panel holding the marker bar.
		/// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.Panel ToolBarPanel;

        /// <summary>
        /// The separator in the toolbar.
        /// </summary>
		private ToolStripSeparator toolStripSeparator3;

		/// <summary>
		/// The context menu strip.
		/// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ContextMenuStrip _menuContextComparisonTable;

        /// <summary>
        /// The menu item to copy parameters.
        /// </summary>
		private ToolStripMenuItem _copyContextMenuItem;

        /// <summary>
        /// The menu item to select all parameters.
        /// </summary>
		private ToolStripMenuItem _selectAllContextMenuItem;

        /// <summary>
        /// The separator in the context menu.
        /// </summary>
        private ToolStripSeparator _toolStripSeparator6;

        /// <summary>
        /// The reload values context menu item.
        /// </summary>
        private ToolStripMenuItem _reloadValuesContextMenuItem;

        /// <summary>
        /// The functions assigned to object button.
        /// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ToolStripButton _functionsAssignedToObjectButton;

        /// <summary>
        /// Menu item to show the functions assigned to the object.
        /// </summary>

        private global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem _menuFunctionsAssignedToObject;

        /// <summary>
        /// The separator in the help menu.
        /// </summary>
        private ToolStripSeparator toolStripSeparator4;

        /// <summary>
        /// The undo button.
        /// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ToolStripButton _undoButton;

        /// <summary>
        /// The redo button.
        /// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ToolStripButton _redoButton;

        /// <summary>
        /// The separator in the toolbar.
        /// </summary>
        private ToolStripSeparator toolStripSeparator2;

        /// <summary>
        /// The edit menu.
        /// </summary>

        private global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem editToolStripMenuItem;

        /// <summary>
        /// The undo menu item.
        /// </summary>
        private global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem undoToolStripMenuItem;

        /// <summary>
        /// The redo menu item.
        /// </summary>
        private global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem redoToolStripMenuItem;

        /// <summary>
        /// The separator in the edit menu.
        /// </summary>

        private global::DRAVEVIO.DriveStartup.Forms.ToolStripSeparator toolStripSeparator11;

        /// <summary>
        /// The reload values from drive menu item.
        /// </summary>
		private global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem reloadValuesFromDriveToolStripMenuItem;

        /// <summary>
        /// Contains the command extender.
        /// </summary>

		private CommandExtender _commandExtender;

        /// <summary>
        /// The user manual item.
        /// </summary>
		internal global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem userManualToolStripMenuItem;

        /// <summary>
        /// The main menu.
		/// </summary>

        internal global::DRAVEVIO.DriveStartup.Forms.MenuStrip menuStrip1;

        /// <summary>
        /// The views menu.
        /// </summary>

        private global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem viewsToolStripMenuItem;

        /// <summary>
        /// The objects with changes menu item.
        /// </summary>

        internal global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem objectsWithChangesToolStripMenuItem;

        /// <summary>
        /// The objects with changes and their equals objects menu item.
        /// </summary>
		internal global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem objetsWithChangesAndEqualsToolStripMenuItem;

		/// <summary>
		/// Created in a field initializer, so it exists before the constructor body calls
		/// InitializeComponent, which adds it to the Views menu. Compare by address starts checked,
		/// making it the default comparison key.
		/// </summary>
		internal readonly ToolStripMenuItem compareByAddressMenuItem = new ToolStripMenuItem { Checked = true };

		/// <summary>
		/// Also created in a field initializer for the same reason; it starts unchecked.
		/// </summary>
		internal readonly ToolStripMenuItem compareByNameMenuItem = new ToolStripMenuItem();

        /// <summary>
        /// The separator in the edit menu.
        /// </summary>

        private ToolStripSeparator toolStripSeparator12;

        /// <summary>
        /// The menu item used to mark different parameters. 
        /// </summary>
        private ToolStripMenuItem markDifferentParametersToolStripMenuItem;

        /// <summary>
        /// The accept, next difference, previous difference and save changes menu items.
        /// </summary>
        internal global::DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem acceptToolStripMenuItem, nextDifferenceToolStripMenuItem, previousDifferenceToolStripMenuItem, saveChangesToolStripMenuItem;

        /// <summary>
        /// The previous and next difference buttons.
        /// </summary>
        internal global::DRAVEVIO.DriveStartup.Forms.ToolStripButton _previousDifferenceButton, _nextDifferenceButton;
        #endregion
    }
}
