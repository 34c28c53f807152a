using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.ParameterComparer.Controls;

namespace DRAVEVIO.ParameterComparer
{
    public class MainComparisionResultTable : ComparisonResultsTable
    {
        #region Constructor
        /// <summary>
        /// Construct the table.
        /// </summary>
        public MainComparisionResultTable()
        {
            InitializeComponent();
        }
        #endregion

        #region Events
        /// <summary>
        /// Paints a narrow colored strip at the start of a row, depending on the state of the target parameter.
        /// </summary>
        /// <param name="e"></param>
        private void MainComparisionResultTable_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            ParameterSourceItem psi = null;
            // Negative row indexes are skipped, since they cannot index ComparisonResults.
            if (e.RowIndex >= 0)
            {
                // Rows are looked up by RowIndex in ComparisonResults, so the grid rows and that
                // list must stay in the same order and count.
                psi = ComparisonResults[e.RowIndex].Target as ParameterSourceItem;
                // The default state draws no strip, so only parameters with a set state are
                // marked.
                if (psi != null && psi.State != default(ParameterState))
                {
                    RectangleF backgroundColorRect = e.RowBounds;
                    Brush lineBrush;
                    // The strip keeps the row's top, left and height but is only 4 pixels wide, so
                    // it covers the start of the row.
                    backgroundColorRect.Width = 4;
                    // Values generated from motor nameplate data show yellow; every other
                    // non-default state shows light green.
                    if (psi.State == ParameterState.GeneratedFromMotorNameplateData)
                    {
                        lineBrush = new SolidBrush(Color.Yellow);
                    }
                    else
                    {
                        lineBrush = new SolidBrush(Color.LightGreen);
                    }

                    // Fill rectangle based on the information above
                    try { e.Graphics.FillRectangle(lineBrush, backgroundColorRect); }
                    finally { lineBrush.Dispose(); }
                }
            }
        }
        #endregion

        ///<summary>
        /// Custom paint
        ///</summary>
        ///<remarks>Paints only the background of row header cells, light blue when selected</remarks>
        private void MainComparisionResultTable_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only the row header column (index -1) is custom painted; all other cells keep
            // default painting.
            if (e.ColumnIndex != -1) { return; }
            // Header rows with a negative index keep default painting.
            if (e.RowIndex <= -1) { return; }
            e.CellStyle.SelectionBackColor = Color.LightBlue;
            // Only the background is painted, so row header glyphs and text are not drawn.
            e.PaintBackground(e.CellBounds, true);
            // Marking the event handled stops the grid from painting the row header cell itself.
            e.Handled = true;
        }


        #region Private Methods
        /// <summary>
        /// Initialize the components of the table.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.None;
            this.ReferenceGrid.RowPostPaint += new DataGridViewRowPostPaintEventHandler(this.MainComparisionResultTable_RowPostPaint);
            this.ReferenceGrid.CellPainting += new DataGridViewCellPaintingEventHandler(this.MainComparisionResultTable_CellPainting);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// (from base class) Handles disposition of the table.
        /// </summary>
        /// <param name="disposing">Should we dispose components?</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region Private Fields
        private IContainer components;
        #endregion

    }
}
