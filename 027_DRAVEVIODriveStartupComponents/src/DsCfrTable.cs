using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Services.CommonFieldReport;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Core.Lib.Utils;
using DataGridView = DRAVEVIO.DriveStartup.Forms.DataGridView;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// Represents a component that wraps a DataGridView for displaying connected fields.
    /// </summary>
    [ReportElement("CfrTable")]
    [ReportParentElement("Section")]
    [ComponentConfigurator(typeof(DsCfrDataGridViewConfigurator))]
    public class DsCfrTable : DsGenericComponent<DataGridView, DsCfrTableConfig>, Controls.Api.Controls.ICfrTableDataControl
    {
        private readonly CfrDataTableViewModel _cfrDataTableViewModel = new CfrDataTableViewModel(string.Empty);
        private IProjectManagementService _projectManagementService;

        /// <summary>
        /// Gets whether the row in the CFR data table is being edited or not.
        /// </summary>
        public virtual bool IsEditing
        {
            get { return _cfrDataTableViewModel.IsEditing; }
            private set { _cfrDataTableViewModel.IsEditing = value; }
        }

        /// <summary>
        /// Gets the index of the selected row in the grid.
        /// </summary>
        public virtual int SelectedRowIndex => _cfrDataTableViewModel.CurrentIndex();

        /// <summary>
        /// Gets/sets the component value.
        /// </summary>
        public override string Value
        {
            // Before the control exists the value comes from the configuration, because the view
            // model is only filled once the control is created.
            get { return IsControlCreated ? (string)_cfrDataTableViewModel.Value : (string)GetConfigValue(); }
            set
            {
                _cfrDataTableViewModel.Value = (string)value;
                // The raw string is stored first, then the grid data is rebuilt from it, so Value
                // and the displayed rows reflect the same content.
                SetDataFromValue(value);
            }
        }

        /// <summary>
        /// Adds a new row to the CFR Value that has been raised by the data control.
        /// </summary>
        public virtual void AddRow(IList<object> args)
        {
            // Null entries become empty strings, so a row always has one string for each argument
            // given, with no nulls in it.
            var valueList = args.Select(v => v?.ToString() ?? string.Empty).ToList();
            _cfrDataTableViewModel.AddRow(valueList);
            OnValueChanged(new ValueChangeEventArgs(true));
        }

        /// <summary>
        /// Commits a given row to the CFR table data.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="values"></param>
        public virtual void CommitGivenRow(int rowIndex, IList<object> values)
        {
            var valueList = values.Select(v => v?.ToString() ?? string.Empty).ToList();
            _cfrDataTableViewModel.UpdateGivenRow(rowIndex, valueList);
            OnValueChanged(new ValueChangeEventArgs(true));
        }

        /// <summary>
        /// Commits the current row to the CFR Value that has been raised by the data control.
        /// </summary>
        public virtual void CommitRow(IList<object> values)
        {
            var valueList = values.Select(v => v?.ToString() ?? string.Empty).ToList();
            _cfrDataTableViewModel.UpdateCurrentRow(valueList);
            OnValueChanged(new ValueChangeEventArgs(true));
        }

        /// <summary>
        /// Connects the component to the wizard engine context and obtains the project management service.
        /// </summary>
        /// <param name="context">The wizard engine context.</param>
        public override void Connect(IWizardContext context)
        {
            base.Connect(context);

            _projectManagementService = context.Resolve<IProjectManagementService>();
        }

        /// <summary>
        /// Deletes the row from CFR DatatTable.
        /// </summary>
        public virtual void DeleteRow()
        {
            _cfrDataTableViewModel.RemoveCurrentRow();
            OnValueChanged(new ValueChangeEventArgs(true));
        }

        /// <summary>
        /// Shows the component on the step.
        /// </summary>
        public override void Display()
        {
            // The view model is connected before base.Display so that the data source is already
            // live when the control is shown.
            _cfrDataTableViewModel.Connect();

            base.Display();

            // Each handler is removed before it is added, so calling Display more than once never
            // attaches a handler twice or makes it fire twice.
            Control.SelectionChanged -= DataGridView_SelectionChanged;
            Control.SelectionChanged += DataGridView_SelectionChanged;
            Control.ColumnHeaderMouseClick -= DataGridView_ColumnHeaderMouseClick;
            Control.ColumnHeaderMouseClick += DataGridView_ColumnHeaderMouseClick;
            Control.DataBindingComplete -= DataGridView_DataBindingComplete;
            Control.DataBindingComplete += DataGridView_DataBindingComplete;
            Control.CellContentDoubleClick -= DataGridView_CellContentDoubleClick;
            Control.CellContentDoubleClick += DataGridView_CellContentDoubleClick;
        }

        /// <summary>
        /// Returns total number of columns in underlying CFR datatable
        /// </summary>
        /// <returns>int</returns>
        public virtual int GetColumnCount()
        {
            return _cfrDataTableViewModel.GetColumnCount();
        }

        /// <summary>
        /// Returns total number of rows in underlying CFR datatable
        /// </summary>
        /// <returns>int</returns>
        public virtual int GetRowCount()
        {
            return _cfrDataTableViewModel.GetRowCount();
        }

        /// <summary>
        /// Returns the specified row values of underlying CFR datatable
        /// </summary>
        /// <returns>item array of row</returns>
        public virtual IEnumerable<string> GetRowValues(int rowIndex)
        {
            return _cfrDataTableViewModel.GetRowValues(rowIndex);
        }

        /// <summary>
        /// Returns the current selected row of underlying CFR datatable
        /// </summary>
        /// <returns>item array of selected row</returns>
        public virtual IEnumerable<string> GetSelectedRow()
        {
            return _cfrDataTableViewModel.GetSelectedValues();
        }

        /// <summary>
        /// Hides the component from the step.
        /// </summary>
        public override void Hide()
        {
            // The view model is disconnected first. Control may be null if the component was never
            // displayed, so the handler cleanup is guarded.
            _cfrDataTableViewModel.Disconnect();

            if (Control != null)
            {
                // Editing is reset on hide so a later SelectionChanged is not suppressed by an
                // edit left unfinished.
                IsEditing = false;

                Control.ColumnHeaderMouseClick -= DataGridView_ColumnHeaderMouseClick;
                Control.SelectionChanged -= DataGridView_SelectionChanged;
                Control.DataBindingComplete -= DataGridView_DataBindingComplete;
                Control.CellContentDoubleClick -= DataGridView_CellContentDoubleClick;
            }

            base.Hide();
        }

        /// <summary>
        /// Sets the edit mode on component. This is a virtual method that can be overridden
        /// to implement custom editing behaviors in the data control.
        /// </summary>
        public virtual void SetEditMode(bool isEdit)
        {
            IsEditing = isEdit;
        }

        /// <summary>
        /// Sets readonly value on control
        /// </summary>
        public virtual void SetReadOnly(bool value)
        {
            Control.ReadOnly = value;
        }

        private void DataGridView_CellContentDoubleClick(object c, DataGridViewCellEventArgs e)
        {
            var dataGridView = c as DataGridView;

            if (dataGridView == null || e.RowIndex < 0 || e.RowIndex >= dataGridView.Rows.Count)
                return;

            var dataGridViewRow = dataGridView.Rows[e.RowIndex];

            DataGridViewCell cell = null;

            if (dataGridViewRow == null || e.ColumnIndex < 0 || e.ColumnIndex >= dataGridViewRow.Cells.Count)
                return;

            cell = dataGridViewRow.Cells[e.ColumnIndex];

            if (cell == null)
                return;

            string value = cell.Value?.ToString() ?? string.Empty;

            // Only values recognized as file links are resolved against the project folder;
            // anything else falls through to the hyperlink check, so a plain text cell opens
            // nothing.
            if (StringUtils.IsFileLink(value))
            {
                var project = (ProjectInfo)_projectManagementService.CurrentProject;
                var projectDirectory = Path.GetDirectoryName(project.Location);
                // When the project location has no directory part, links resolve against the
                // process working directory instead, so the same link can open different files
                // depending on how the application was started.
                var baseDirectory = string.IsNullOrEmpty(projectDirectory)
                    ? Directory.GetCurrentDirectory()
                    : Path.GetFullPath(projectDirectory);
                // GetFullPath collapses ".." segments before the containment check below, so a
                // link that climbs out of the project folder is compared by its real location, not
                // by its text.
                var filePath = Path.GetFullPath(Path.Combine(baseDirectory, StringUtils.ParseFileLink(value)));

                // Files resolving outside the base directory are ignored without any message to
                // the user.
                if (!IsInsideDirectory(filePath, baseDirectory))
                    return;

                Process.Start(filePath);
            }
            else if (StringUtils.IsHyperlink(value))
            {
                Process.Start(value);
            }
        }

        private static bool IsInsideDirectory(string path, string directory)
        {
            // The trailing separator is added so that a sibling folder sharing the prefix, for
            // example "Proj2" next to "Proj", does not count as inside "Proj". The comparison
            // ignores case.
            var root = directory.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? directory
                : directory + Path.DirectorySeparatorChar;
            return path.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Handles the control initialization any time the data source/config parameters change
        /// e.g. language change or project save.
        /// </summary>
        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();

            try
            {
                Control.SuspendLayout();
                Control.AutoSize = false;

                Control.AllowUserToOrderColumns = false;
                Control.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
                Control.MultiSelect = false;
                Control.AllowUserToAddRows = false;
                Control.AllowUserToDeleteRows = false;
                // Editing is allowed only when the configuration permits it. SetReadOnly can
                // override this until the next initialization.
                Control.ReadOnly = !Config.AllowEdit;
                Control.ShowEditingIcon = false;

                if (IsDesignMode)
                {
                    // In design mode no runtime value is pushed in, so the grid is filled from the
                    // current Value to give a preview.
                    SetDataFromValue(Value);
                }

                // Setting the source to null first forces a full rebind, so columns are
                // regenerated even when the binding source object is unchanged.
                Control.DataSource = null;
                Control.DataSource = _cfrDataTableViewModel.BindingSource;

                InitUi();
            }
            finally
            {
                Control.ResumeLayout();
            }
        }

        private void DataGridView_ColumnHeaderMouseClick(object c, DataGridViewCellMouseEventArgs e)
        {
            var dataGridView = c as DataGridView;

            if (dataGridView == null)
                return;

            // Clicking a column toggles between descending and ascending; the first click on an
            // unsorted column, and any click after ascending, sorts descending.
            var sortOrder = SortOrder.Descending;
            if (dataGridView.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection == SortOrder.Descending)
            {
                sortOrder = SortOrder.Ascending;
            }

            _cfrDataTableViewModel.Sort(e.ColumnIndex, sortOrder);
            // Sorting reorders the bound rows, so the selected row is refreshed right after the
            // sort to keep it in step with the new order.
            _cfrDataTableViewModel.RefreshSelectedRow();
            dataGridView.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = sortOrder;
        }

        private void DataGridView_DataBindingComplete(object c, DataGridViewBindingCompleteEventArgs e)
        {
            var dataGridView = (DataGridView)c;
            // Switching to Fill and straight back to None sizes the columns to the grid width
            // once, then frees them so the user can resize them by hand.
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

            // The grid must not sort on its own; sorting goes through the view model so the data
            // source order and the sort glyph stay consistent.
            foreach (var column in dataGridView.Columns)
                ((System.Windows.Forms.DataGridViewColumn)column).SortMode = DataGridViewColumnSortMode.Programmatic;

            // Blue underlined text in the link cell
            foreach (System.Windows.Forms.DataGridViewRow dataGridViewRow in dataGridView.Rows)
            {
                // Cells holding a hyperlink are replaced with link cells so they are drawn as
                // links. Each replacement puts a new cell object at that index of the row.
                for (var i = dataGridViewRow.Cells.Count - 1; i >= 0; i--)
                {
                    var value = dataGridViewRow.Cells[i].Value?.ToString() ?? string.Empty;
                    if (StringUtils.IsHyperlink(value))
                    {
                        dataGridViewRow.Cells[i] = new Forms.DataGridViewLinkCell();
                    }
                }
            }

            // Rebinding recreates the columns, so hidden columns must be hidden again after every
            // binding pass.
            InitUi();
        }

        /// <summary>
        /// Hides the columns that are in ColumnsToHide list
        /// </summary>
        private void InitUi()
        {
            // Hiding columns while in Fill mode lets the remaining visible columns take up the
            // freed width before sizing is frozen again with None.
            Control.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            foreach (string columnName in _cfrDataTableViewModel.ColumnsToHide)
            {
                // Empty names are skipped, and names with no matching column are ignored, so the
                // hide list may name columns the current data lacks.
                if (string.IsNullOrEmpty(columnName))
                    continue;

                var column = Control.Columns[columnName];

                if (column != null)
                {
                    column.Visible = false;
                }
            }

            Control.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        }

        private void DataGridView_SelectionChanged(object c, EventArgs e)
        {
            // Selection changes while a row is being edited are not reported; outside editing they
            // raise a change flagged false, unlike the true flag used for data changes.
            if (!IsEditing)
            {
                OnValueChanged(new ValueChangeEventArgs(false));
            }
        }

        private void SetDataFromValue(string value)
        {
            // Existing rows are cleared first, so setting a value replaces the table contents
            // instead of appending to them.
            _cfrDataTableViewModel.Clear();

            _cfrDataTableViewModel.SetValueInDataSource(value, Config.Columns);
        }
    }
}
