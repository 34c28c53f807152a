/*
 * Shows the faults of an IFaultLogger in a read-only grid, with a toolbar to export, refresh and
 * filter them. Each fault is turned into a RowInfo and placed in _rowsList, which the grid is
 * bound to. The filter editor's bit mask decides which of those rows stay visible. The grid is
 * rebuilt from scratch when the logger is replaced or raises FaultOccured, and that event is
 * marshalled onto the UI thread first. Column order and widths are fixed up whenever the grid
 * becomes visible or its data member changes. Language changes re-translate the texts of the form
 * and of every nested control that supports it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using Microsoft.Practices.Prism.PubSubEvents;
using DataGridViewRow = System.Windows.Forms.DataGridViewRow;
using DataGridViewCellStyle = System.Windows.Forms.DataGridViewCellStyle;
using ToolStripSeparator = DRAVEVIO.DriveStartup.Forms.ToolStripSeparator;
using ToolStripDropDownButton = DRAVEVIO.DriveStartup.Forms.ToolStripDropDownButton;
using ToolStripButton = DRAVEVIO.DriveStartup.Forms.ToolStripButton;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    /// <summary>
    /// Wizard view hosting the fault grid; Channel supplies the title suffix, the board platform
    /// for icon choice and the export file name prefix.
    /// </summary>
    public class FaultLoggerDialog : ScalableForm, IWizardView, IComponentTextInitialization
    {
        #region private fields
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
        /// <summary>
        /// Holds every row built from the logger; ApplyFilter hides rows by predicate, so filter
        /// changes do not rebuild the list.
        /// </summary>
        private readonly FilterableBindingList<RowInfo> _rowsList = new FilterableBindingList<RowInfo>();
        private ToolStripDropDownEditor<FaultLoggerFilterEditor> _filterDropDownEditor;
        private IFaultLogger _faultLogger;
        /// <summary>
        /// Same editor instance as _filterDropDownEditor.Editor; IsRowVisibleByFilter reads its
        /// Filter on every evaluation.
        /// </summary>
        private FaultLoggerFilterEditor _filterEditor;
        private IContainer components;
        private DRAVEVIO.DriveStartup.Forms.DataGridView _statusdGridView;
        private DRAVEVIO.DriveStartup.Forms.ToolStrip _toolsStrip;
        private ToolStripButton _printToolStripButton;
        private ToolStripButton _refreshToolStripButton;
        private ToolStripSeparator _toolStripSeparator;
        private ToolStripDropDownButton _filterButton;
        #endregion

        #region ctors
        /// <summary>
        /// The order matters here. InitializeComponent must run first because it creates
        /// _filterButton, which receives the drop-down. The editor must exist before
        /// InitializeComponentText and any filtering. The language subscription passes true for
        /// keepSubscriberReferenceAlive, so Prism holds a strong reference and only the Unsubscribe
        /// in Dispose releases this form.
        /// </summary>
        public FaultLoggerDialog(ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
        {
            _applicationLanguageChangedEvent = applicationLanguageChangedEvent;

            InitializeComponent();
            _filterDropDownEditor = new ToolStripDropDownEditor<FaultLoggerFilterEditor>();
            _filterButton.DropDown = _filterDropDownEditor;
            _filterEditor = _filterDropDownEditor.Editor;
            _filterDropDownEditor.Apply += FilterDropDownEditor_Apply;
            InitializeGrid();
            InitializeComponentText();
            _applicationLanguageChangedEvent.Subscribe(ChangeTextForNewLanguage, ThreadOption.UIThread, true);
        }
        #endregion

        #region public properties
        public virtual IChannelInfo Channel { get; set; }

        public virtual Control Control => this;

        /// <summary>
        /// The old logger is detached before the swap so its faults stop rebuilding this grid.
        /// Setting null still rebuilds the grid, which then has no rows.
        /// </summary>
        public virtual IFaultLogger FaultLogger
        {
            get { return _faultLogger; }
            set
            {
                if (_faultLogger != null)
                    _faultLogger.FaultOccured -= FaultLogger_FaultOccured;
                _faultLogger = value;
                InitializeDataGrid();
                if (_faultLogger != null)
                    _faultLogger.FaultOccured += FaultLogger_FaultOccured;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// The channel name is appended directly after the translated title, with no separator
        /// added here.
        /// </summary>
        public virtual string CreateDialogText()
        {
            if (Channel == null)
                return Translator.Translate(Constants.DEFAULT_WINDOW_TITLE_TEXT);

            return Translator.Translate(Constants.DEFAULT_WINDOW_TITLE_TEXT) + Channel.Name;
        }

        public virtual void Download()
        {
            // Runs on the calling thread, so a click on Refresh blocks the UI until the download
            // returns.
            _faultLogger.Download();
        }

        public virtual void DownloadAsync()
        {
            // Runs the download on a dedicated long-running task; any FaultOccured raised from
            // that thread is marshalled back by FaultLogger_FaultOccured.
            Task.Factory.StartNew(() => _faultLogger.Download(), TaskCreationOptions.LongRunning);
        }

        public virtual void InitializeComponentText()
        {
            // A language change can arrive after the form is disposed; the guard skips touching
            // disposed controls.
            if (this.IsDisposed == false)
            {
                _printToolStripButton.ToolTipText = Translator.Translate(Constants.SAVE_TO_DESKTOP);

                _refreshToolStripButton.ToolTipText = Translator.Translate(Constants.REFRESH);

                _filterButton.ToolTipText = Translator.Translate("");

                Text = CreateDialogText();

                if (_filterDropDownEditor != null)
                    _filterDropDownEditor.InitializeComponentText();
            }
        }

        /// <summary>
        /// Handlers are removed before they are added so a repeated call leaves exactly one
        /// subscription of each.
        /// </summary>
        public virtual void InitializeGrid()
        {
            //Setting grid style
            _statusdGridView.AlternatingRowsDefaultCellStyle.BackColor = Color.Beige;
            _statusdGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _statusdGridView.BorderStyle = BorderStyle.None;
            _statusdGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;

            _statusdGridView.VisibleChanged -= _statusdGridView_VisibleChanged;
            _statusdGridView.DataMemberChanged -= StatusdGridView_DataMemberChanged;

            _statusdGridView.VisibleChanged += _statusdGridView_VisibleChanged;
            _statusdGridView.DataMemberChanged += StatusdGridView_DataMemberChanged;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Detaches from the editor, the grid, the logger and the strong Prism subscription so none
        /// of them keeps this form reachable after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _filterEditor = null;

                if (_filterDropDownEditor != null)
                {
                    _filterDropDownEditor.Apply -= FilterDropDownEditor_Apply;
                    _filterDropDownEditor.Dispose();
                }

                if (_statusdGridView != null)
                {
                    _statusdGridView.VisibleChanged -= _statusdGridView_VisibleChanged;

                    _statusdGridView.DataMemberChanged -= StatusdGridView_DataMemberChanged;
                }

                if (_faultLogger != null)
                    _faultLogger.FaultOccured -= FaultLogger_FaultOccured;

                _applicationLanguageChangedEvent?.Unsubscribe(ChangeTextForNewLanguage);

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Auto-size first computes natural widths, and then each column is frozen with
        /// AutoSizeMode None so the user can resize it. Column lookup by name in
        /// DataGridViewColumnCollection ignores case, so "Faultid" matches the FaultID property.
        /// Description keeps its fill width unless the longest text is narrower, in which case it
        /// shrinks to that text but never below half. For example, with width 400, a text of 150
        /// gives 200, while a text of 300 gives 300.
        /// </summary>
        private void ResizeColumns()
        {
            _statusdGridView.Columns["Description"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _statusdGridView.Columns["DriveTime"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            _statusdGridView.Columns["State"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            _statusdGridView.Columns["Type"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            _statusdGridView.Columns["Faultid"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

            int width = _statusdGridView.Columns["Description"].Width;
            int textWidth = (int)GetColumnDisplayWidth();

            // A measurement of 0 means disposal or a failure in GetColumnDisplayWidth, and it
            // leaves the fill width unchanged.
            if (textWidth > 0 && textWidth < width)
            {
                if (textWidth < width / 2)
                    width = width / 2;
                else
                    width = textWidth;
            }

            _statusdGridView.Columns["Description"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _statusdGridView.Columns["Description"].Width = width;
            _statusdGridView.Columns["Description"].MinimumWidth = 100;

            width = _statusdGridView.Columns["State"].Width;
            _statusdGridView.Columns["State"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _statusdGridView.Columns["State"].Width = width;
            _statusdGridView.Columns["State"].MinimumWidth = 50;

            width = _statusdGridView.Columns["Faultid"].Width;
            _statusdGridView.Columns["Faultid"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            _statusdGridView.Columns["Faultid"].Width = width;
            _statusdGridView.Columns["Faultid"].MinimumWidth = 50;

            // DriveTime stays in Fill mode so it takes up whatever space is left after the frozen
            // columns.
            _statusdGridView.Columns["DriveTime"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _statusdGridView.Columns["DriveTime"].MinimumWidth = 100;

            _statusdGridView.Columns["Type"].Resizable = DataGridViewTriState.False;

            _statusdGridView.RowHeadersWidth = 40;
            _statusdGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        }

        /// <summary>
        /// Puts the icon first and the time last, whatever order the properties produce when
        /// columns are generated.
        /// </summary>
        private void SetColumnsOrder()
        {
            _statusdGridView.Columns["Type"].DisplayIndex = 0;
            _statusdGridView.Columns["State"].DisplayIndex = 1;
            _statusdGridView.Columns["Description"].DisplayIndex = 2;
            _statusdGridView.Columns["Faultid"].DisplayIndex = 3;
            _statusdGridView.Columns["DriveTime"].DisplayIndex = 4;
        }

        private void ApplyFilter()
        {
            _rowsList.ApplyFilter(CreateFilter());
        }

        /// <summary>
        /// Picks the longest Description string by character count, starting from the header text,
        /// and measures it in pixels with the form font. Any exception, including a null cell
        /// value, yields 0.
        /// </summary>
        private float GetColumnDisplayWidth()
        {
            if (IsDisposed)
                return 0;

            try
            {
                var descColumnValue = _statusdGridView.Columns["Description"]?.HeaderText ?? string.Empty;

                foreach (DataGridViewRow row in _statusdGridView.Rows)
                {
                    var value = row.Cells["Description"].Value.ToString();

                    if (value.Length > descColumnValue.Length)
                        descColumnValue = value;
                }

                using (var g = CreateGraphics())
                {
                    var sizeF = g.MeasureString(descColumnValue, Font);
                    return sizeF.Width;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private void SaveFaultLog()
        {
            // DateTime.Now is formatted with a fixed pattern, so the file name does not depend on
            // the regional settings.
            string fileName = string.Format("{0}-{1:yyyy-MM-dd_HH-mm-ss}-FaultLog.txt", Channel.Name, DateTime.Now);
            _statusdGridView.SaveToTxt(fileName);
        }

        /// <summary>
        /// rows is a deferred query, so All and ToList each enumerate the logger and build their
        /// own RowInfo objects. All is true for an empty sequence, so with no faults the Faultid
        /// column is hidden as well. The filter is applied before binding so hidden rows never
        /// show, and FaultType is hidden because it only feeds the filter.
        /// </summary>
        private void InitializeDataGrid()
        {
            IEnumerable<RowInfo> rows = _faultLogger != null ? _faultLogger.Select(CreateRowInfo) : Enumerable.Empty<RowInfo>();
            bool noFaultIds = rows.All(row => string.IsNullOrEmpty(row.FaultID));

            _rowsList.Clear();
            rows.ToList().ForEach(row => _rowsList.Add(row));

            ApplyFilter();

            _statusdGridView.DataSource = _rowsList;
            _statusdGridView.Columns["Faultid"].Visible = !noFaultIds;
            _statusdGridView.Columns["FaultType"].Visible = false;
        }

        private Predicate<RowInfo> CreateFilter()
        {
            return row => IsRowVisibleByFilter(row);
        }

        private bool IsRowVisibleByFilter(RowInfo row)
        {
            // Visibility is a bitwise AND of the editor mask with the row's FaultType. For
            // example, with mask 5 a row with FaultType 4 gives 4 and shows, while FaultType 2
            // gives 0 and hides. A mask of 0 hides every row.
            uint mask = (uint)_filterEditor.Filter;
            var a = row.FaultType & (int)mask;

            return (a != 0);
        }

        private Image GetFaultImage(IFaultInfo fault)
        {
            FaultType faultType = fault.Type;

            // Faults and events use fault icons, and every other type uses warning icons. On drive
            // boards a FaultReset state counts as inactive. Any state other than activated or
            // deactivated falls through to the reset icon.
            if (faultType == FaultType.Fault || faultType == FaultType.Event)
            {
                if (Channel.BoardPlatform == BoardPlatformType.DRAVEVIO_Drive && fault.State == FaultState.Reset)
                    return Properties.Resources.FaultInactive;
                else if (fault.State == FaultState.Active)
                    return Properties.Resources.FaultActive;
                else if (fault.State == FaultState.Inactive)
                    return Properties.Resources.FaultInactive;

                return Properties.Resources.FaultReset;
            }

            if (fault.State == FaultState.Active)
                return Properties.Resources.WarningActive;
            else if (fault.State == FaultState.Inactive)
                return Properties.Resources.WarningInactive;

            return Properties.Resources.WarningReset;
        }

        /// <summary>
        /// FaultType is kept as an int for the mask test. Events get an empty State text. DriveTime
        /// uses a fixed day-first pattern independent of regional settings.
        /// </summary>
        private RowInfo CreateRowInfo(IFaultInfo a)
        {
            var row = new RowInfo();

            row.Type = GetFaultImage(a);
            row.FaultType = (int)a.Type;
            row.State = a.Type != FaultType.Event ? a.State.GetEnumLocalizedDisplayName() : string.Empty;
            row.Description = a.Description;
            row.FaultID = a.HexNumber;
            row.DriveTime = a.Time.ToString("dd.MM.yyyy / HH:mm:ss");

            return row;
        }

        /// <summary>
        /// The toolstrip is added after the grid, which puts it behind in z-order. WinForms docks
        /// it first, so it takes its own strip and the Fill-docked grid takes the remaining area.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FaultLoggerDialog));
            _statusdGridView = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            _toolsStrip = new DRAVEVIO.DriveStartup.Forms.ToolStrip();
            _printToolStripButton = new ToolStripButton();
            _refreshToolStripButton = new ToolStripButton();
            _toolStripSeparator = new ToolStripSeparator();
            _filterButton = new ToolStripDropDownButton();
            ((ISupportInitialize)_statusdGridView).BeginInit();
            _toolsStrip.SuspendLayout();
            SuspendLayout();
            //
            // _statusdGridView
            //
            _statusdGridView.AllowUserToAddRows = false;
            _statusdGridView.AllowUserToDeleteRows = false;
            _statusdGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = SystemColors.Control;
            columnHeaderStyle.Font = new Font(Constants.FONT_FORMAT, 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)238);
            columnHeaderStyle.ForeColor = SystemColors.WindowText;
            columnHeaderStyle.SelectionBackColor = Color.FromArgb(181, 186, 214);
            columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = DataGridViewTriState.True;
            _statusdGridView.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            _statusdGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _statusdGridView.Dock = DockStyle.Fill;
            _statusdGridView.Location = new Point(0, 25);
            _statusdGridView.Name = "_statusdGridView";
            _statusdGridView.ReadOnly = true;
            _statusdGridView.Size = new Size(387, 171);
            _statusdGridView.TabIndex = 0;
            //
            // _toolsStrip
            //
            _toolsStrip.Items.AddRange(new ToolStripItem[] {
                _printToolStripButton,
                _refreshToolStripButton,
                _toolStripSeparator,
                _filterButton});
            _toolsStrip.Location = new Point(0, 0);
            _toolsStrip.Name = "_toolsStrip";
            _toolsStrip.Size = new Size(387, 25);
            _toolsStrip.TabIndex = 1;
            _toolsStrip.Text = "";
            //
            // _printToolStripButton
            //
            _printToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _printToolStripButton.Image = (Image)resources.GetObject("_printToolStripButton.Image");
            _printToolStripButton.ImageTransparentColor = Color.Magenta;
            _printToolStripButton.Name = "_printToolStripButton";
            _printToolStripButton.Size = new Size(23, 22);
            _printToolStripButton.ToolTipText = "";
            _printToolStripButton.Click += PrintToolStripButton_Click;
            //
            // _refreshToolStripButton
            //
            _refreshToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _refreshToolStripButton.Image = Properties.Resources.Refresh;
            _refreshToolStripButton.ImageTransparentColor = Color.Magenta;
            _refreshToolStripButton.Name = "_refreshToolStripButton";
            _refreshToolStripButton.Size = new Size(23, 22);
            _refreshToolStripButton.ToolTipText = "";
            _refreshToolStripButton.Click += RefreshToolStripButton_Click;
            //
            // _toolStripSeparator
            //
            _toolStripSeparator.Name = "_toolStripSeparator";
            _toolStripSeparator.Size = new Size(6, 25);
            //
            // _filterButton
            //
            _filterButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _filterButton.Image = (Image)resources.GetObject("_filterButton.Image");
            _filterButton.ImageTransparentColor = Color.Magenta;
            _filterButton.Name = "_filterButton";
            _filterButton.Size = new Size(29, 22);
            _filterButton.ToolTipText = "";
            //
            // FaultLoggerDialog
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(387, 196);
            Controls.Add(_statusdGridView);
            Controls.Add(_toolsStrip);
            Name = "FaultLoggerDialog";
            Text = "";
            ((ISupportInitialize)_statusdGridView).EndInit();
            _toolsStrip.ResumeLayout(false);
            _toolsStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Rebinding regenerates columns, so their fixed widths must be recomputed.
        /// </summary>
        private void StatusdGridView_DataMemberChanged(object sender, EventArgs e)
        {
            ResizeColumns();
        }

        /// <summary>
        /// Reorders and resizes only while the grid is shown, each time it becomes visible again.
        /// </summary>
        private void _statusdGridView_VisibleChanged(object sender, EventArgs e)
        {
            if (_statusdGridView.Visible)
            {
                SetColumnsOrder();
                ResizeColumns();
            }
        }

        private void RefreshToolStripButton_Click(object sender, EventArgs e)
        {
            Download();
        }

        /// <summary>
        /// Re-translates this form and then every nested control that implements
        /// IComponentTextInitialization, such as the filter editor.
        /// </summary>
        private void ChangeTextForNewLanguage(ApplicationLanguageChangedEventArgument argument)
        {
            InitializeComponentText();

            foreach (IComponentTextInitialization control in this.GetAllSubControls<IComponentTextInitialization>())
            {
                control.InitializeComponentText();
            }
        }

        /// <summary>
        /// The logger may raise this event from a worker thread, for example during DownloadAsync.
        /// BeginInvoke re-enters this handler on the UI thread without waiting, and only there is
        /// the grid rebuilt.
        /// </summary>
        private void FaultLogger_FaultOccured(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => FaultLogger_FaultOccured(sender, e)));
            }
            else
            {
                InitializeDataGrid();
            }
        }

        private void PrintToolStripButton_Click(object sender, EventArgs e)
        {
            SaveFaultLog();
        }

        /// <summary>
        /// Re-runs the predicate over the existing rows with the editor's new mask; the rows
        /// themselves are not rebuilt.
        /// </summary>
        private void FilterDropDownEditor_Apply(object sender, EventArgs e)
        {
            ApplyFilter();
        }
        #endregion

        #region Nested Class definitions

        /// <summary>
        /// Grid row model whose columns are named after these properties. Renaming a property
        /// breaks the lookups by column name in ResizeColumns, SetColumnsOrder and
        /// InitializeDataGrid.
        /// </summary>
        private class RowInfo
        {
            #region public properties
            [AttachToFile(false)]
            [LocalizedDisplayName("DS.FaultLoggerDialog.RowInfo.Type")]
            public virtual Image Type { get; set; }

            [AttachToFile(true)]
            [LocalizedDisplayName("DS.FaultLoggerDialog.RowInfo.State")]
            public virtual string State { get; set; }

            /// <summary>
            /// Stored as the integer value of the fault type so IsRowVisibleByFilter can AND it
            /// with the filter mask; its column is hidden.
            /// </summary>
            [AttachToFile(false)]
            [LocalizedDisplayName("DS.FaultLoggerDialog.RowInfo.FaultType")]
            public virtual int FaultType { get; set; }

            [AttachToFile(true)]
            [LocalizedDisplayName("DS.FaultLoggerDialog.RowInfo.FaultID")]
            public virtual string FaultID { get; set; }

            [AttachToFile(true)]
            [LocalizedDisplayName("DS.FaultLoggerDialog.RowInfo.Description")]
            public virtual string Description { get; set; }

            [AttachToFile(true)]
            [LocalizedDisplayName("DS.FaultLoggerDialog.RowInfo.DriveTime")]
            public virtual string DriveTime { get; set; }
            #endregion
        }
        #endregion
    }
}
