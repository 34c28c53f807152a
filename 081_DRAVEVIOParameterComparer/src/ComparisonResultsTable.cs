/*
 * Shows comparison results as two side-by-side grids: SourceGrid lists each result's Source object
 * and ReferenceGrid lists its Target object, with one row per result in both. Assigning
 * ComparisonResults detaches the data and selection handlers, rebuilds both column sets from the
 * browsable properties of the first non-null Source and Target, resizes both grids and reattaches
 * the handlers. Cell values are then supplied on demand through CellValueNeeded by reading those
 * properties with reflection. A selection in either grid is copied to the other, with a shared
 * Padlock stopping the copy from echoing back. Text is coloured by mismatch type, array values
 * show as "..." and open a detail dialog on double-click, and the navigation methods jump to the
 * previous or next row that holds a property-level difference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;

namespace DRAVEVIO.ParameterComparer
{
    /// <summary>
    /// Row i of both grids and element i of _comparisonResults always refer to the same result, and
    /// every handler below relies on that index match.
    /// </summary>
    public class ComparisonResultsTable : Controls.BaseComparisonTable
    {
        // Fields
        private ComparisonResult[] _comparisonResults;
        /// <summary>
        /// Held while one grid's selection is being copied to the other, so the SelectionChanged
        /// raised by that copy returns at once instead of copying back.
        /// </summary>
        private Padlock updaterPadlock;
        /// <summary>
        /// Column j of SourceGrid shows sourceProps[j], and column j of ReferenceGrid shows
        /// targetProps[j]; both arrays are rebuilt only when a non-empty result array is assigned.
        /// </summary>
        private PropertyInfo[] sourceProps;
        private PropertyInfo[] targetProps;

        /// <summary>
        /// Optional; reflection errors are logged only when a logger has been set, and otherwise
        /// they are silently turned into empty cells.
        /// </summary>
        private IDSLoggerManager logger;

        private System.ComponentModel.IContainer components;

        // Constructor
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated Code")]
        public ComparisonResultsTable()
        {
            // Created before any handler is attached, because both SelectionChanged handlers read
            // it.
            this.updaterPadlock = new Padlock();
            // Starts as an empty delegate, so the field is never null when ReferenceGrid.KeyDown
            // is forwarded to it.
            this.TargetKeyDown = delegate { };
            // The designer setup has to run before the grids are styled.
            this.InitializeComponent();
            // These handlers are attached once for the control's lifetime and are never removed by
            // RemoveEvents, so calling InitializeGridStyle again on the same grid would attach
            // each of them a second time.
            InitializeGridStyle(SourceGrid);
            InitializeGridStyle(ReferenceGrid);
        }        

        // Key event handler
        public event KeyEventHandler TargetKeyDown;

        // Property
        /// <summary>
        /// Data structure to store Comparison results display on grid.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated Code")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ComparisonResult[] ComparisonResults
        {
            // Only the getter is restricted; any caller may assign a new result array.
            protected internal get
            {
                return _comparisonResults;
            }
            set
            {
                // A null assignment is ignored, and the previous results and columns stay on
                // screen.
                if (value == null)
                {
                    return;
                }

                // The handlers come off before the array, columns and row counts change, so no
                // value or selection callback runs against a half-updated state; AttachEvents puts
                // them back once all three agree.
                this.RemoveEvents();
                _comparisonResults = value;
                // An empty array skips the column rebuild, which GetResultType would fail on, and
                // only empties both grids through RowCount 0, keeping the old columns.
                if (value.Length != 0)
                {
                    // Columns follow the ColumnIndexAttributeHelper.OrdeyKeySelector order, so a
                    // property's column index and its index in sourceProps are the same number.
                    this.sourceProps = this.GetSourceType().GetBrowsableProperties().OrderBy(p => ColumnIndexAttributeHelper.OrdeyKeySelector(p)).ToArray();
                    this.targetProps = this.GetDestinationType().GetBrowsableProperties().OrderBy(p => ColumnIndexAttributeHelper.OrdeyKeySelector(p)).ToArray();
                    this.SetupHeaders(this.SourceGrid, this.sourceProps);
                    this.SetupHeaders(this.ReferenceGrid, this.targetProps);
                }

                // Both grids get the same row count, which keeps the row index match that
                // selection mirroring and navigation depend on.
                this.SourceGrid.RowCount = value.Length;
                this.ReferenceGrid.RowCount = value.Length;
                this.AttachEvents();
            }
        }

        public IDSLoggerManager LoggerManager
        {
            get
            {
                return this.logger;
            }
            set
            {
                this.logger = value;
            }
        }

        public DataGridViewSelectedCellCollection SelectedCells
        {
            get
            {
                // Only SourceGrid's selection is exposed; because selections are mirrored, it
                // normally matches ReferenceGrid for the columns both grids share.
                return this.SourceGrid.SelectedCells;
            }
        }

        public ComparisonResult[] SelectedRows
        {
            get
            {
                List<ComparisonResult> list = new List<ComparisonResult>();
                foreach (DataGridViewRow row in this.SourceGrid.SelectedRows)
                {
                    // Each selected grid row is mapped back to its result by row index, in the
                    // order the grid reports its selected rows.
                    list.Add(this._comparisonResults.ElementAt(row.Index));
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// Go to previous mismatch in result set.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated Code")]
        public void GoPreviousDifference()
        {
            // Navigation reads SelectedCells[0], so at least one cell must be selected when
            // results exist.
            if (this._comparisonResults != null && this._comparisonResults.Count() > 0)
            {
                // Counts rows from the end through the selected row. With 10 rows and row 4
                // selected, rowsToSkip is 6, and the reversed sequence skipped by 6 yields rows 3, 2, 1
                // and 0, nearest first.
                int rowsToSkip = (this._comparisonResults.Count() - this.SourceGrid.SelectedCells[0].RowIndex);
                // rowsToSkip reaches the count only when row 0 is selected, and then there is nothing
                // before it to search.
                if (rowsToSkip < this._comparisonResults.Count())
                {
                    // Only rows whose own type is Property are searched, and GetFirstDifference
                    // then keeps the nearest one that also has a Property sub-comparison; if none
                    // qualifies, the selection is left unchanged.
                    IEnumerable<ComparisonResult> source = from x in Enumerable.Reverse(this._comparisonResults).Skip(rowsToSkip)
                        where x.MismatchType == MismatchType.Property
                        select x;
                    ComparisonResult lastDiff = this.GetFirstDifference(source);
                    this.OverWriteSelectedRows(lastDiff);
                }
            }
        }

        /// <summary>
        /// Go to next mismatch in result set.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated Code")]
        public void GoToNextDifference()
        {
            if (this._comparisonResults != null && this._comparisonResults.Count() > 0)
            {
                // The search starts at the row after the selected one. With 10 rows and row 4
                // selected, rows 5 to 9 are searched; with row 9 selected, rowsToSkip is 10 and
                // nothing is searched.
                int rowsToSkip = this.SourceGrid.SelectedCells[0].RowIndex + 1;
                if (rowsToSkip < this._comparisonResults.Count())
                {
                    IEnumerable<ComparisonResult> source = from x in this._comparisonResults.Skip(rowsToSkip)
                        where x.MismatchType == MismatchType.Property
                        select x;
                    ComparisonResult lastDiff = this.GetFirstDifference(source);
                    this.OverWriteSelectedRows(lastDiff);
                }
            }
        }

        /// <summary>
        /// Initializes the grid style.
        /// </summary>
        /// <param name="dataGridView">The data grid view.</param>
        public void InitializeGridStyle(DataGridView dataGridView)
        {
            // Formatting, painting and mouse handlers serve both grids alike and work out which
            // grid raised them from the sender.
            dataGridView.CellFormatting += (this.datagridview_CellFormatting);
            dataGridView.CellMouseEnter += (this.datagridview_CellMouseEnter);
            dataGridView.CellMouseLeave += (this.datagridview_CellMouseLeave);
            dataGridView.CellPainting += (this.CellPainting);
            dataGridView.CellMouseDoubleClick += this.datagridview_CellMouseDoubleClick;
        }

        /// <summary>
        /// This must stay the exact mirror of RemoveEvents, because every assignment to
        /// ComparisonResults runs both; a handler added here but not removed there would be
        /// subscribed once more on each assignment.
        /// </summary>
        protected override void AttachEvents()
        {
            base.AttachEvents();
            this.SourceGrid.SelectionChanged += (this.targetGrid_SelectionChanged);
            this.SourceGrid.CellValueNeeded += (this.DataGridView_CellValueNeeded);
            this.ReferenceGrid.SelectionChanged += (this.referenceGrid_SelectionChanged);
            this.ReferenceGrid.CellValueNeeded += (this.DataGridView_CellValueNeededForDestination);
            this.ReferenceGrid.KeyDown += (this.ReferenceGrid_KeyDown);
        }

        protected override void RemoveEvents()
        {
            base.RemoveEvents();
            this.SourceGrid.SelectionChanged -= (this.targetGrid_SelectionChanged);
            this.SourceGrid.CellValueNeeded -= (this.DataGridView_CellValueNeeded);
            this.ReferenceGrid.SelectionChanged -= (this.referenceGrid_SelectionChanged);
            this.ReferenceGrid.CellValueNeeded -= (this.DataGridView_CellValueNeededForDestination);
            this.ReferenceGrid.KeyDown -= (this.ReferenceGrid_KeyDown);
        }

        private void ReferenceGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses in ReferenceGrid reach TargetKeyDown subscribers with the grid as
            // sender; the empty delegate set in the constructor keeps this call valid when nobody
            // has subscribed.
            this.TargetKeyDown(sender, e);
        }

        /// <summary>
        /// Wraps each raw array element in its own ComparisonResult so the detail dialog can list
        /// it. For an int array {1, 2} with OnlySource, this gives two results whose Source values
        /// are 1 and 2.
        /// </summary>
        private ComparisonResult[] GetArrayElements(Array array, MismatchType mismatchType)
        {
            ComparisonResult[] retList = new ComparisonResult[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                Type type = array.GetType().GetElementType();
                ComparisonResult detailsObject = new ComparisonResult(type);
                detailsObject.MismatchType = mismatchType;

                // OnlyReference elements go into Target and every other mismatch type into Source,
                // which follows the rule by which GetRowData and GetRowDataSource blank the side
                // that a mismatch lacks.
                if (MismatchType.OnlyReference == mismatchType)
                {
                    detailsObject.Target = (array.GetValue(i));
                }
                else
                {
                    detailsObject.Source = (array.GetValue(i));
                }

                retList[i] = detailsObject;
            }

            return retList;
        }

        /// <summary>
        /// Datagridview_s the cell formatting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridViewCellFormattingEventArgs"/> instance containing the event data.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1062:Validate arguments of public methods", Justification = "Generated Code")]
        private void datagridview_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Array values are replaced in the display only, with "..." when they are non-empty
            // and blank when they are empty; the loop body returns at once, so it runs at most
            // once. Any other value is left to the grid's normal formatting.
            Array array = e.Value as Array;
            while (array != null)
            {
                e.Value = (array.Length == 0) ? string.Empty : "...";
                e.FormattingApplied = true;
                return;
            }
        }

        /// <summary>
        /// Datagridviews the cell mouse double click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridViewCellMouseEventArgs"/> instance containing the event data.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1062:Validate arguments of public methods", Justification = "Generated Code")]
        private void datagridview_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DisplayNameAttribute dn;
            Array array;
            SubComparisonResultsDialog dialog;
            ComparisonResult[] results;
            // Header cells report an index of -1 and are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            // Only a non-empty array cell opens the dialog, which is the same rule that gives such
            // a cell the hand cursor.
            DataGridView gridView = (DataGridView)sender;
            if (gridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value is Array && ((Array)(gridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)).Length > 0)
            {
                array = ((Array)(gridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value));
                dialog = new SubComparisonResultsDialog();
                // The row's result is looked up by row index and the sub-comparison by column
                // index, so this assumes a result's SubComparisions follow the same order as the
                // grid columns.
                ComparisonResult rowObject = this._comparisonResults[e.RowIndex];
                // When the row has no sub-result for this column, the raw array elements are listed
                // with the row's mismatch type. Otherwise the column's nested results are used
                // when present, and its raw elements with the column's mismatch type when they are
                // not.
                if (rowObject.SubComparisions.Count <= e.ColumnIndex)
                {
                    results = this.GetArrayElements(array, rowObject.MismatchType);
                }
                else if (rowObject.SubComparisions[e.ColumnIndex].SubComparisions.Count != 0)
                {
                    results = rowObject.SubComparisions[e.ColumnIndex].SubComparisions.ToArray();
                }
                else
                {
                    results = this.GetArrayElements(array, rowObject.SubComparisions[e.ColumnIndex].MismatchType);
                }

                // The dialog title comes from the source property at this column index, even when
                // the double-click was in ReferenceGrid.
                dn = this.sourceProps[e.ColumnIndex].GetCustomAttributes(typeof(DisplayNameAttribute), true).SingleOrDefault() as DisplayNameAttribute;
                if (dn != null)
                {
                    dialog.Text = dn.DisplayName;
                }

                // Centres the dialog over this control. If the control is 800 wide and the dialog
                // 300 wide, the dialog's left edge sits 400 - 150 = 250 pixels right of the
                // computed origin.
                Point location = this.PointToScreen(this.Location);
                int locX = location.X + this.Width / 2 - dialog.Width / 2;
                int locY = location.Y + this.Height / 2 - dialog.Height / 2;
                dialog.Location = new Point(locX, locY);
                dialog.UpdateGrid(results);
                // The dialog is modal, so this handler does not return until the dialog closes.
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Datagridview_s the cell mouse enter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridViewCellEventArgs"/> instance containing the event data.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1062:Validate arguments of public methods", Justification = "Generated Code")]
        private void datagridview_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView gridView = (DataGridView)sender;
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                Array array = gridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as Array;
                if (array != null && array.Length > 0)
                {
                    // The hand cursor marks a cell that a double-click can expand; CellMouseLeave
                    // sets it back to the default.
                    gridView.Cursor = Cursors.Hand;
                }
            }
        }

        /// <summary>
        /// Datagridview_s the cell mouse leave.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridViewCellEventArgs"/> instance containing the event data.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1062:Validate arguments of public methods", Justification = "Generated Code")]
        private void datagridview_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            ((DataGridView)sender).Cursor = Cursors.Default;
        }

        /// <summary>
        /// Cells the painting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridViewCellPaintingEventArgs"/> instance containing the event data.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1062:Validate arguments of public methods", Justification = "Generated Code")]
        private void CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            ComparisonResult detailsObject;
            // Row-header cells and column-header cells, and any painting before results are
            // assigned, keep the grid's own styling.
            if (e.ColumnIndex < 0)
            {
                return;
            }

            if (e.RowIndex >= 0 && this._comparisonResults != null)
            {
                detailsObject = this._comparisonResults[e.RowIndex];
            }
            else
            {
                return;
            }

            // A row with a property mismatch is coloured cell by cell from its sub-comparisons. If
            // column 2's sub-result is OnlySource, only that cell turns green. Rows of any other
            // type are coloured as a whole.
            if (detailsObject.MismatchType == MismatchType.Property)
            {
                // Columns beyond the sub-comparison list fall back to the enum's default value and
                // get whatever colour GetTextColor gives it.
                MismatchType mTypeFromSubcomparer = e.ColumnIndex < detailsObject.SubComparisions.Count
                    ? detailsObject.SubComparisions[e.ColumnIndex].MismatchType
                    : default(MismatchType);
                e.CellStyle.ForeColor = GetTextColor(mTypeFromSubcomparer);
                // The selection colour is set too, so a selected cell keeps its mismatch colour.
                e.CellStyle.SelectionForeColor = GetTextColor(mTypeFromSubcomparer);
            }
            else
            {
                e.CellStyle.ForeColor = GetTextColor(detailsObject.MismatchType);
                e.CellStyle.SelectionForeColor = GetTextColor(detailsObject.MismatchType);
            }
        }

        /// <summary>
        /// Returns the first result in the given order that has at least one Property
        /// sub-comparison, or null when none does; the caller's ordering decides which one is
        /// nearest.
        /// </summary>
        private ComparisonResult GetFirstDifference(IEnumerable<ComparisonResult> matches)
        {
            foreach (ComparisonResult detailsObject in matches)
            {
                foreach (ComparisonResult detailsObject2 in detailsObject.SubComparisions)
                {
                    if (detailsObject2.MismatchType == MismatchType.Property)
                    {
                        return detailsObject;
                    }
                }
            }
            return null;
        }

        private System.Type GetResultType()
        {
            // First() would throw on an empty array, and the setter's length check keeps this from
            // being reached with one.
            return this._comparisonResults.First().Type;
        }

        /// <summary>
        /// Blue is used for reference-only, green for source-only, red for property differences,
        /// and black for everything else.
        /// </summary>
        private Color GetTextColor(MismatchType type)
        {
            switch (type)
            {
                case MismatchType.OnlyReference:
                    return Color.Blue;
                case MismatchType.OnlySource:
                    return Color.Green;
                case MismatchType.Property:
                    return Color.Red;
                default:
                    return Color.Black;
            }
        }

        /// <summary>
        /// Gets the target value shown in the given cell.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1062:Validate arguments of public methods", Justification = "Generated Code")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated Code")]
        private object GetRowData(int row, int column)
        {
            object retData;
            // Cells requested before any results exist show blank.
            if (null == this._comparisonResults)
            {
                return string.Empty;
            }

            ComparisonResult sr = this._comparisonResults[row];

            // A source-only result has nothing on the reference side, so its cells stay blank.
            if (sr.MismatchType == MismatchType.OnlySource)
            {
                return string.Empty;
            }

            try
            {
                // Reads the column's property from the result's Target by reflection.
                retData = this.targetProps[column].GetValue(sr.Target, null);
            }
            catch (Exception exc)
            {
                // Any reflection failure, such as a Target of a different type than the one
                // targetProps was built from, is logged when possible and shown as a blank cell
                // instead of being thrown into the grid's paint cycle.
                if (this.LoggerManager is object)
                {
                    this.LoggerManager.LogError(exc.ToString());
                }

                return string.Empty;
            }

            return retData;
        }

        /// <summary>
        /// Gets the source value shown in the given cell.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA1062:Validate arguments of public methods", Justification = "Generated Code")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated Code")]
        private object GetRowDataSource(int row, int column)
        {
            object retData;
            if (null == this._comparisonResults)
            {
                return string.Empty;
            }

            ComparisonResult sr = this._comparisonResults[row];

            // A reference-only result has nothing on the source side, so its cells stay blank.
            if (sr.MismatchType == MismatchType.OnlyReference)
            {
                return string.Empty;
            }

            try
            {
                // Reads the column's property from the result's Source by reflection, and failures
                // are handled the same way as in GetRowData.
                retData = this.sourceProps[column].GetValue(sr.Source, null);
            }
            catch (Exception exc)
            {
                if (this.LoggerManager is object)
                {
                    this.LoggerManager.LogError(exc.ToString());
                }

                return string.Empty;
            }

            return retData;
        }

        private System.Type GetSourceType()
        {
            // Columns are taken from the runtime type of the first Source that NotNull yields, so
            // results whose objects are of other types can fail in GetRowDataSource.
            IEnumerable<object> sources = this._comparisonResults.Select(r => r.Source).NotNull();
            if (sources.Any())
            {
                return sources.First().GetType();
            }

            // When no Source exists at all, the result's own Type is used so headers can still be
            // built.
            return this.GetResultType();
        }

        private System.Type GetDestinationType()
        {
            // The reference grid's columns are chosen the same way as the source grid's, but from
            // Target objects.
            IEnumerable<object> targets = this._comparisonResults.Select(r => r.Target).NotNull();
            if (targets.Any())
            {
                return targets.First().GetType();
            }

            return this.GetResultType();
        }

        private void OverWriteSelectedRows(ComparisonResult detailsObject)
        {
            // A null result means the search found nothing, and the current selection is kept.
            if (detailsObject == null)
            {
                return;
            }

            // Scrolls the found row to the top and makes it the only selected row. Selecting it in
            // SourceGrid raises targetGrid_SelectionChanged, which selects the same row in
            // ReferenceGrid.
            int number = Array.IndexOf(this._comparisonResults, detailsObject);
            this.SourceGrid.FirstDisplayedScrollingRowIndex = number;
            this.SourceGrid.ClearSelection();
            this.SourceGrid.Rows[number].Selected = true;
        }

        private void DataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            e.Value = this.GetRowDataSource(e.RowIndex, e.ColumnIndex);
        }

        private void referenceGrid_SelectionChanged(object sender, EventArgs e)
        {
            // This selection change was caused by the copy from SourceGrid, so copying it back is
            // skipped.
            if (this.updaterPadlock.IsLocked)
            {
                return;
            }

            // The lock is held for the whole copy and released by the using block, even if the
            // copy throws.
            using (IDisposable padlock = this.updaterPadlock.Lock())
            {
                // Whole-row selections are copied by row index first.
                this.SourceGrid.ClearSelection();
                foreach (DataGridViewRow item in this.ReferenceGrid.SelectedRows)
                {
                    this.SourceGrid.Rows[item.Index].Selected = true;
                }

                foreach (DataGridViewCell cell in this.ReferenceGrid.SelectedCells)
                {
                    // The grids can have different column counts because their property lists
                    // differ; a selected cell whose column is missing on the other side is not
                    // copied. With 6 reference columns and 4 source columns, a selection in column
                    // 5 stays on one side.
                    if (cell.ColumnIndex < this.SourceGrid.ColumnCount)
                    {
                        this.SourceGrid[cell.ColumnIndex, cell.RowIndex].Selected = true;
                    }
                }
            }
        }

        private void DataGridView_CellValueNeededForDestination(object sender, DataGridViewCellValueEventArgs e)
        {
            e.Value = this.GetRowData(e.RowIndex, e.ColumnIndex);
        }

        private void targetGrid_SelectionChanged(object sender, EventArgs e)
        {
            // This mirrors referenceGrid_SelectionChanged in the other direction and shares the
            // same padlock, so at most one copy runs at a time.
            if (this.updaterPadlock.IsLocked)
            {
                return;
            }

            using (IDisposable padlock = this.updaterPadlock.Lock())
            {
                this.ReferenceGrid.ClearSelection();
                foreach (DataGridViewRow item in this.SourceGrid.SelectedRows)
                {
                    this.ReferenceGrid.Rows[item.Index].Selected = true;
                }

                foreach (DataGridViewCell cell in this.SourceGrid.SelectedCells)
                {
                    // Cells outside the reference grid's column range are skipped, just as in the
                    // opposite direction.
                    if (cell.ColumnIndex < this.ReferenceGrid.ColumnCount)
                    {
                        this.ReferenceGrid[cell.ColumnIndex, cell.RowIndex].Selected = true;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed components are released on an explicit dispose, before the base class
            // cleans up.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        // InitializeComponent method

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.None;
        }
    }
}
