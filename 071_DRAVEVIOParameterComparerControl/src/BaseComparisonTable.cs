/*
 * A user control that shows two read-only virtual-mode grids side by side in a split container,
 * each with a gradient title panel above it and a status strip below it. The constructor builds
 * the child controls and then applies shared styling to both grids. The protected SetupHeaders
 * overload rebuilds a grid's columns from property metadata. AttachEvents keeps the reference grid
 * at the same first row as the source grid and forwards the source grid's scroll and selection
 * events to this control's events. GetStringValues and GetRowStringValues join the text of both
 * grids row by row into one flat sequence of strings per row.
 */
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;
using DataGridViewRow = System.Windows.Forms.DataGridViewRow;
using DataGridViewTextBoxColumn = DRAVEVIO.DriveStartup.Forms.DataGridViewTextBoxColumn;

namespace DRAVEVIO.ParameterComparer.Controls
{
    /// <summary>
    /// Displays source and reference datagridviews
    /// </summary>
    public class BaseComparisonTable : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Backing value for DisplayStatus; the constructor sets it to true to match the status
        /// strips, which start out visible.
        /// </summary>
        private bool _displayStatus;
        /// <summary>
        /// Backing value for DisplayTitle; the constructor sets it to true to match the title
        /// panels, which start out visible.
        /// </summary>
        private bool _displayTitle;

        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.SplitContainer _splitContainer;
        private DRAVEVIO.DriveStartup.Forms.DataGridView _sourceGrid;
        private DRAVEVIO.DriveStartup.Forms.DataGridView _referenceGrid;
        private System.Windows.Forms.StatusStrip _statusStripSource;
        private System.Windows.Forms.StatusStrip _statusStripReference;
        private System.Windows.Forms.Panel _sourcePanel;
        private System.Windows.Forms.Panel _referencePanel;
        private DRAVEVIO.DriveStartup.Forms.ToolStripStatusLabel _sourceStatusLabel;
        private DRAVEVIO.DriveStartup.Controls.GradientLabel _labelDataFileSource;
        private System.Windows.Forms.ToolStripStatusLabel _referenceStatusLabel;
        private DRAVEVIO.DriveStartup.Controls.GradientLabel _labelDataFileReference;

        /// <summary>
        /// Event fires when scroll position changes in the source result table.
        /// </summary>
        public event ScrollEventHandler ScrollResultsTable;

        /// <summary>
        /// Event fires when there is a selection change in the source result table.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseComparisonTable()
        {
            _displayStatus = true;
            _displayTitle = true;

            InitializeComponent();
            // This must come after InitializeComponent, because the grids are only created there
            // and would still be null before it.
            SetupHeaders(_sourceGrid);
            SetupHeaders(_referenceGrid);
        }

        /// <summary>
        /// Attach events from the control if needed
        /// </summary>
        protected virtual void AttachEvents()
        {
            // Each grid copies its first displayed row to the other grid, so the two tables scroll
            // as a pair.
            _sourceGrid.Scroll += new ScrollEventHandler(_sourceGrid_Scroll);
            _referenceGrid.Scroll += new ScrollEventHandler(_dataReferenceView_Scroll);
            _sourceGrid.RowPostPaint += new DataGridViewRowPostPaintEventHandler(DataGridView_RowPostPaint);
            // This adds the delegate that ScrollResultsTable holds at the moment of the call.
            // Handlers added to ScrollResultsTable or SelectionChanged after AttachEvents runs are
            // not forwarded, so subscribe to them first.
            _sourceGrid.Scroll += ScrollResultsTable;
            _sourceGrid.SelectionChanged += SelectionChanged;
        }

        /// <summary>
        /// Paints a 1-based row number into the source grid's row header, so row index 0 shows "1".
        /// It uses the header style's font and fore colour.
        /// </summary>
        private void DataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            var headerStyle = _sourceGrid.RowHeadersDefaultCellStyle;

            using (var p = new Pen(headerStyle.ForeColor))
            {
                RectangleF r = e.RowBounds;
                // Narrows the rectangle to the header column, so the number is centred in the
                // header and not across the whole row.
                r.Width = _sourceGrid.RowHeadersWidth;
                var sf = StringFormat.GenericTypographic;
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString((e.RowIndex + 1).ToString(), headerStyle.Font, p.Brush, r, sf);
            }
        }

        /// <summary>
        /// Source grid
        /// </summary>
        public DRAVEVIO.DriveStartup.Forms.DataGridView SourceGrid => _sourceGrid;
        /// <summary>
        /// Reference grid
        /// </summary>
        public DRAVEVIO.DriveStartup.Forms.DataGridView ReferenceGrid => _referenceGrid;
        /// <summary>
        /// Split container holding the source and reference grids
        /// </summary>
        protected System.Windows.Forms.SplitContainer SplitContainer => _splitContainer;

        /// <summary>
        /// Remove events from the control if needed
        /// </summary>
        protected virtual void RemoveEvents()
        {
            // Only the two sync handlers are removed. A new delegate for the same instance and
            // method counts as equal, so these removals work. The row painting and forwarded event
            // subscriptions stay attached.
            _sourceGrid.Scroll -= new ScrollEventHandler(_sourceGrid_Scroll);
            _referenceGrid.Scroll -= new ScrollEventHandler(_dataReferenceView_Scroll);
        }

        private void _dataReferenceView_Scroll(object sender, ScrollEventArgs e)
        {
            // FirstDisplayedScrollingRowIndex is -1 when no row is displayed, and copying -1 to
            // the other grid is skipped.
            if (_referenceGrid.FirstDisplayedScrollingRowIndex > -1)
                _sourceGrid.FirstDisplayedScrollingRowIndex = _referenceGrid.FirstDisplayedScrollingRowIndex;
        }

        private void _sourceGrid_Scroll(object sender, ScrollEventArgs e)
        {
            if (_sourceGrid.FirstDisplayedScrollingRowIndex > -1)
                _referenceGrid.FirstDisplayedScrollingRowIndex = _sourceGrid.FirstDisplayedScrollingRowIndex;
        }

        /// <summary>
        /// Shared look for both grids. In VirtualMode the grid does not store cell values itself,
        /// so they must be supplied through its virtual-mode events.
        /// </summary>
        private void SetupHeaders(DRAVEVIO.DriveStartup.Forms.DataGridView c)
        {
            c.AllowUserToResizeRows = false;
            c.CellBorderStyle = DataGridViewCellBorderStyle.None;
            c.VirtualMode = true;
            c.BorderStyle = BorderStyle.None;
            c.AlternatingRowsDefaultCellStyle.BackColor = Color.Beige;
            c.DefaultCellStyle.SelectionBackColor = Color.LightBlue;
            c.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
        }

        /// <summary>
        /// Creates the columns of a grid from the given properties
        /// </summary>
        /// <param name="dataGridView">Grid whose columns are created</param>
        /// <param name="properties">Properties that become columns</param>
        protected void SetupHeaders(DRAVEVIO.DriveStartup.Forms.DataGridView dataGridView, PropertyInfo[] properties)
        {
            // Clears all rows and columns first, so each call rebuilds the grid from scratch from
            // the given properties.
            dataGridView.RowCount = 0;
            dataGridView.Columns.Clear();
            foreach (PropertyInfo item in properties)
            {
                // A property marked Browsable(false) gets no column; a property with no Browsable
                // attribute is shown.
                var isBrowsable = item.GetCustomAttributes(typeof(System.ComponentModel.BrowsableAttribute), true).SingleOrDefault() as System.ComponentModel.BrowsableAttribute;
                if (isBrowsable != null && !isBrowsable.Browsable)
                    continue;

                DataGridViewColumn col;
                // A ColumnFilterAttribute on the property selects the filtering column type;
                // otherwise the column is a plain text column.
                if (item.GetCustomAttributes(typeof(ColumnFilterAttribute), true).SingleOrDefault() is ColumnFilterAttribute)
                {
                    col = new DataGridViewFilterTextBoxColumn();
                }
                else
                {
                    col = new DataGridViewTextBoxColumn();
                }
                // The property name becomes the header text, which GetRowStringValues returns for
                // row -1.
                col.HeaderText = item.Name;

                var columnWidth = item.GetCustomAttributes(typeof(ColumnWidthAttribute), true).SingleOrDefault() as ColumnWidthAttribute;
                // Without a ColumnWidthAttribute the column keeps its default width.
                if (columnWidth != null)
                {
                    col.Width = columnWidth.ColumnWidth;
                }

                dataGridView.Columns.Add(col);
            }
        }

        /// <summary>
        /// Size of source and reference grids
        /// </summary>
        public Size InnerGridSize
        {
            get
            {
                // Width is every column width in both grids plus both row header widths. For
                // example, two 100-pixel columns per grid and 41-pixel row headers give 482.
                var width = _sourceGrid.Columns.OfType<DataGridViewColumn>().Sum(c => c.Width)
                    + _referenceGrid.Columns.OfType<DataGridViewColumn>().Sum(c => c.Width)
                    + _sourceGrid.RowHeadersWidth
                    + _referenceGrid.RowHeadersWidth;

                // Height comes from the source grid alone: the row heights plus the header height,
                // so 10 rows of 22 with a 23-pixel header give 243. The title panels, status
                // strips and splitter are not counted.
                var height = _sourceGrid.Rows.OfType<DataGridViewRow>().Sum(x => x.Height)
                        + _sourceGrid.ColumnHeadersHeight;

                return new Size(width, height);
            }
        }

        /// <summary>
        /// Data Source Caption
        /// </summary>
        public string SourceTitle
        {
            get { return _labelDataFileSource.Text; }
            set { _labelDataFileSource.Text = value; }
        }

        /// <summary>
        /// Data Reference Caption
        /// </summary>
        public string ReferenceTitle
        {
            get { return _labelDataFileReference.Text; }
            set { _labelDataFileReference.Text = value; }
        }
        /// <summary>
        /// Data Source Status
        /// </summary>
        public string SourceStatus
        {
            get { return _sourceStatusLabel.Text; }
            set { _sourceStatusLabel.Text = value; }
        }

        /// <summary>
        /// Data Reference Status
        /// </summary>
        public string ReferenceStatus
        {
            get { return _referenceStatusLabel.Text; }
            set { _referenceStatusLabel.Text = value; }
        }

        /// <summary>
        /// Display status bar in comparison result
        /// </summary>
        public bool DisplayStatus
        {
            get { return _displayStatus; }
            set
            {
                // Visibility is applied on every set, even when the value is unchanged.
                if (_displayStatus != value)
                {
                    _displayStatus = value;
                }

                _statusStripSource.Visible = value;
                _statusStripReference.Visible = value;
            }
        }

        /// <summary>
        /// Display title in comparison result
        /// </summary>
        public bool DisplayTitle
        {
            get { return _displayTitle; }
            set
            {
                if (_displayTitle != value)
                {
                    _displayTitle = value;
                }

                // Hides or shows the title panels that hold the source and reference captions.
                _referencePanel.Visible = value;
                _sourcePanel.Visible = value;
            }
        }

        /// <summary>
        /// Display first scrolling row in result tables
        /// </summary>
        public int FirstDisplayedScrollingRowIndex
        {
            get { return _sourceGrid.FirstDisplayedScrollingRowIndex; }
            set
            {
                // Values outside 0 to RowCount-1 are ignored without any error. Only the source
                // grid is positioned here, and both grids are then repainted.
                if (value >= 0 && value < _sourceGrid.RowCount)
                {
                    _sourceGrid.FirstDisplayedScrollingRowIndex = value;
                    _sourceGrid.Refresh();
                    _referenceGrid.Refresh();
                }
            }
        }
        /// <summary>
        /// Return index of last full displayed row in result tables  
        /// </summary>
        public int LastDisplayedScrollingRowIndex
        {
            get
            {
                // The result is the first index plus the number of fully displayed rows, minus one:
                // first row 5 with 20 fully displayed gives 24. With no full row shown it is the
                // first index, so the range never ends before it starts.
                return FirstDisplayedScrollingRowIndex + Math.Max(_sourceGrid.DisplayedRowCount(false) - 1, 0);
            }
        }
        /// <summary>
        /// Return the string representation of source and reference grids.
        /// </summary>
        public IEnumerable<IEnumerable<string>> GetStringValues()
        {
            // Counts rows in the source grid only. The reference grid is read at the same index,
            // so it needs at least as many rows. Row -1 (the headers) is not part of this
            // sequence.
            for (int i = 0; i < _sourceGrid.Rows.Count; i++)
            {
                yield return GetRowStringValues(i);
            }
        }
        /// <summary>
        /// Return the string representation of source and reference grids.
        /// </summary>
        public IEnumerable<string> GetRowStringValues(int row)
        {
            // Row -1 means the header row: the column header texts of the source grid, followed by
            // those of the reference grid.
            if (row == -1)
                return GetRowStringValues(SourceGrid).Concat(GetRowStringValues(ReferenceGrid));

            // Source cells come first, then reference cells, so each sequence holds the source
            // column count plus the reference column count of values.
            return GetRowStringValues(SourceGrid, row).Concat(GetRowStringValues(ReferenceGrid, row));
        }

        /// <summary>
        /// Yields header texts in the order of the Columns collection.
        /// </summary>
        private IEnumerable<string> GetRowStringValues(DRAVEVIO.DriveStartup.Forms.DataGridView dataGridView)
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                yield return column.HeaderText;
            }
        }

        private IEnumerable<string> GetRowStringValues(DRAVEVIO.DriveStartup.Forms.DataGridView dataGridView, int row)
        {
            // Because this is an iterator, an invalid row index only throws when the sequence is
            // enumerated, not when the method is called.
            foreach (DataGridViewCell cell in dataGridView.Rows[row].Cells)
            {
                yield return GetDataGridViewCellText(cell);
            }
        }

        /// <summary>
        /// Gets the text of a DataGridView cell
        /// </summary>
        /// <param name="cell">Cell whose text to retrieve</param>
        /// <returns>Text of the cell</returns>
        protected virtual string GetDataGridViewCellText(DataGridViewCell cell)
        {
            // A null value becomes an empty string. Line breaks are removed so each value stays on
            // one line: "a\r\nb" becomes "ab".
            if (cell.Value is null)
            {
                return string.Empty;
            }

            return cell.Value.ToString().Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>
        /// Frees the resources of current instance
        /// </summary>
        /// <param name="disposing">true if resources should be disposed, false otherwise</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the child controls while layout is suspended. In each split panel
        /// the Fill-docked grid is added before the status strip and the Top-docked title panel.
        /// The grid is therefore docked last and takes the space left between them. Only the
        /// reference grid gets its own row header style; the source grid keeps the default style,
        /// which its row number painting reads.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this._splitContainer = new DRAVEVIO.DriveStartup.Forms.SplitContainer();
            this._sourceGrid = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            this._statusStripSource = new System.Windows.Forms.StatusStrip();
            this._sourceStatusLabel = new DRAVEVIO.DriveStartup.Forms.ToolStripStatusLabel();
            this._sourcePanel = new System.Windows.Forms.Panel();
            this._labelDataFileSource = new DRAVEVIO.DriveStartup.Controls.GradientLabel();
            this._referenceGrid = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            this._statusStripReference = new System.Windows.Forms.StatusStrip();
            this._referenceStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._referencePanel = new System.Windows.Forms.Panel();
            this._labelDataFileReference = new DRAVEVIO.DriveStartup.Controls.GradientLabel();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._sourceGrid)).BeginInit();
            this._statusStripSource.SuspendLayout();
            this._sourcePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._referenceGrid)).BeginInit();
            this._statusStripReference.SuspendLayout();
            this._referencePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.Location = new System.Drawing.Point(0, 0);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Panel1.Controls.Add(this._sourceGrid);
            this._splitContainer.Panel1.Controls.Add(this._statusStripSource);
            this._splitContainer.Panel1.Controls.Add(this._sourcePanel);
            this._splitContainer.Panel2.Controls.Add(this._referenceGrid);
            this._splitContainer.Panel2.Controls.Add(this._statusStripReference);
            this._splitContainer.Panel2.Controls.Add(this._referencePanel);
            this._splitContainer.Size = new System.Drawing.Size(560, 320);
            this._splitContainer.SplitterDistance = 278;
            this._splitContainer.TabIndex = 0;
            // 
            // _sourceGrid
            // 
            this._sourceGrid.AllowUserToAddRows = false;
            this._sourceGrid.AllowUserToDeleteRows = false;
            this._sourceGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._sourceGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sourceGrid.Location = new System.Drawing.Point(0, 21);
            this._sourceGrid.Name = "_sourceGrid";
            this._sourceGrid.ReadOnly = true;
            this._sourceGrid.Size = new System.Drawing.Size(278, 277);
            this._sourceGrid.TabIndex = 0;
            // 
            // _statusStripSource
            // 
            this._statusStripSource.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this._sourceStatusLabel });
            this._statusStripSource.Location = new System.Drawing.Point(0, 298);
            this._statusStripSource.Name = "_statusStripSource";
            this._statusStripSource.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this._statusStripSource.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._statusStripSource.Size = new System.Drawing.Size(278, 22);
            this._statusStripSource.TabIndex = 1;
            this._statusStripSource.Text = "statusStrip1";
            // 
            // _sourceStatusLabel
            // 
            this._sourceStatusLabel.Name = "_sourceStatusLabel";
            this._sourceStatusLabel.Size = new System.Drawing.Size(80, 17);
            this._sourceStatusLabel.Text = "Source status";
            // 
            // _sourcePanel
            // 
            this._sourcePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._sourcePanel.Controls.Add(this._labelDataFileSource);
            this._sourcePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._sourcePanel.Location = new System.Drawing.Point(0, 0);
            this._sourcePanel.Name = "_sourcePanel";
            this._sourcePanel.Size = new System.Drawing.Size(278, 21);
            this._sourcePanel.TabIndex = 2;
            // 
            // _labelDataFileSource
            // 
            this._labelDataFileSource.ColorLeft = System.Drawing.Color.LightSteelBlue;
            this._labelDataFileSource.ColorRight = System.Drawing.Color.RoyalBlue;
            this._labelDataFileSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this._labelDataFileSource.ForeColor = System.Drawing.Color.White;
            this._labelDataFileSource.Location = new System.Drawing.Point(0, 0);
            this._labelDataFileSource.Name = "_labelDataFileSource";
            this._labelDataFileSource.Size = new System.Drawing.Size(276, 19);
            this._labelDataFileSource.TabIndex = 0;
            this._labelDataFileSource.Text = "Source";
            this._labelDataFileSource.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _referenceGrid
            // 
            this._referenceGrid.AllowUserToAddRows = false;
            this._referenceGrid.AllowUserToDeleteRows = false;
            this._referenceGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._referenceGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._referenceGrid.Location = new System.Drawing.Point(0, 21);
            this._referenceGrid.Name = "_referenceGrid";
            this._referenceGrid.ReadOnly = true;
            dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._referenceGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle;
            this._referenceGrid.Size = new System.Drawing.Size(278, 277);
            this._referenceGrid.TabIndex = 0;
            // 
            // _statusStripReference
            // 
            this._statusStripReference.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this._referenceStatusLabel });
            this._statusStripReference.Location = new System.Drawing.Point(0, 298);
            this._statusStripReference.Name = "_statusStripReference";
            this._statusStripReference.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this._statusStripReference.Size = new System.Drawing.Size(278, 22);
            this._statusStripReference.TabIndex = 1;
            this._statusStripReference.Text = "statusStrip1";
            // 
            // _referenceStatusLabel
            // 
            this._referenceStatusLabel.Name = "_referenceStatusLabel";
            this._referenceStatusLabel.Size = new System.Drawing.Size(95, 17);
            this._referenceStatusLabel.Text = "Reference status";
            // 
            // _referencePanel
            // 
            this._referencePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._referencePanel.Controls.Add(this._labelDataFileReference);
            this._referencePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._referencePanel.Location = new System.Drawing.Point(0, 0);
            this._referencePanel.Name = "_referencePanel";
            this._referencePanel.Size = new System.Drawing.Size(278, 21);
            this._referencePanel.TabIndex = 3;
            // 
            // _labelDataFileReference
            // 
            this._labelDataFileReference.ColorLeft = System.Drawing.Color.LightSteelBlue;
            this._labelDataFileReference.ColorRight = System.Drawing.Color.RoyalBlue;
            this._labelDataFileReference.Dock = System.Windows.Forms.DockStyle.Fill;
            this._labelDataFileReference.ForeColor = System.Drawing.Color.White;
            this._labelDataFileReference.Location = new System.Drawing.Point(0, 0);
            this._labelDataFileReference.Name = "_labelDataFileReference";
            this._labelDataFileReference.Size = new System.Drawing.Size(276, 19);
            this._labelDataFileReference.TabIndex = 1;
            this._labelDataFileReference.Text = "Reference";
            this._labelDataFileReference.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BaseComparisonTable
            // 
            this.Controls.Add(this._splitContainer);
            this.Name = "BaseComparisonTable";
            this.Size = new System.Drawing.Size(560, 320);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.Panel2.PerformLayout();
            this._splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._sourceGrid)).EndInit();
            this._statusStripSource.ResumeLayout(false);
            this._statusStripSource.PerformLayout();
            this._sourcePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._referenceGrid)).EndInit();
            this._statusStripReference.ResumeLayout(false);
            this._statusStripReference.PerformLayout();
            this._referencePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
