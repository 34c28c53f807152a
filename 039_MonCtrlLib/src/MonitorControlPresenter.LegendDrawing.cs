/*
 * Owner-draws the legend list view of a monitor chart and ties its row selection to the chart. In
 * column 1, each cell gets a horizontal sample line drawn with the pen of the signal that row
 * stands for. Cells in other columns get a filled background, a border in the grid color and the
 * default text. Rows map first onto the model's Signals and then onto its ArithmeticSignals, and
 * the row whose index equals SelectedSignal is drawn with the alarmed pen instead. Selecting a row
 * stores its index in the model and refreshes the chart control, and every handler returns early
 * once disposed, while printing or on null event data.
 */
namespace MonCtrlLib
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Class MonitorControlPresenter.
    /// Implements the <see cref="IMonitorControlPresenter" />
    /// </summary>
    /// <seealso cref="IMonitorControlPresenter" />
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// listViewLegends the draw sub item.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void listViewLegend_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // The guards run in this order: no view, disposed, printing, null arguments, legend
            // being updated. Any one of them skips all drawing for this cell.
            if (this._view == null)
            {
                return;
            }

            if (this._disposed)
            {
                return;
            }

            if (this._model.IsPrinting)
            {
                return;
            }

            if (null == e)
            {
                return;
            }

            if (this._model.IsUpdatingLegend)
            {
                return;
            }

            // The list view's own background is set to the style color on every cell paint, so a
            // changed style color takes effect on the next redraw.
            this._view.ListViewLegend.BackColor = this.MonCtrlStyle.LegendBackGroundColor;

            TextFormatFlags flags = TextFormatFlags.Default;
            Rectangle bounds = e.Bounds;

            // Each cell is painted into a bounds-sized rectangle. A zero width or height gets no
            // bitmap, and this bitmap is never drawn to.
            using (Bitmap bitmap = (bounds.Width > 0 && bounds.Height > 0) ? new Bitmap(bounds.Width, bounds.Height) : null)
            using (StringFormat sf = new StringFormat())
            {
                // Any alignment other than Left, such as Center or Right, is drawn centered, and
                // the flags chosen here are the ones DrawText uses at the end.
                if (HorizontalAlignment.Left != e.Header.TextAlign)
                {
                    sf.Alignment = StringAlignment.Center;
                    flags = TextFormatFlags.HorizontalCenter;
                }
                else
                {
                    sf.Alignment = StringAlignment.Near;
                    flags = TextFormatFlags.Default;
                }

                // Column 1 holds the line sample and returns once it is drawn, so this column
                // never gets text or a border.
                if (e.ColumnIndex == 1)
                {
                    SolidBrush lineBackBrush = new SolidBrush(this.MonCtrlStyle.LegendBackGroundColor);
                    e.Graphics.FillRectangle(lineBackBrush, bounds);
                    lineBackBrush.Dispose();

                    Pen pen = null;
                    // The selected row takes precedence over the signal's own style, so the
                    // highlighted line always uses AlarmedSignalPen.
                    if (e.ItemIndex == this._model.SelectedSignal)
                    {
                        Pen selectedPen = new Pen(this.MonCtrlStyle.AlarmedSignalPen.Color, this.MonCtrlStyle.AlarmedSignalPen.Width);
                        selectedPen.DashStyle = this.MonCtrlStyle.AlarmedSignalPen.DashStyle;
                        pen = selectedPen;
                    }
                    else if (e.ItemIndex < this._model.Signals.Count)
                    {
                        ISignal signal = this._model.Signals[e.ItemIndex];
                        // Color, width and dash style are copied into a new pen, so disposing it
                        // below leaves the signal's own pen untouched.
                        Pen signalPen = new Pen(signal.SignalPen.Color, signal.SignalPen.Width);
                        signalPen.DashStyle = signal.SignalPen.DashStyle;
                        pen = signalPen;
                    }
                    else if (e.ItemIndex < this._model.Signals.Count + this._model.ArithmeticSignals.Count)
                    {
                        IArithmeticSignal arithmeticSignal = this._model.ArithmeticSignals[e.ItemIndex - this._model.Signals.Count];
                        // Only color and dash style are copied, so arithmetic signal samples are
                        // drawn at the default pen width of 1.
                        Pen arithmeticPen = new Pen(arithmeticSignal.SignalPen.Color);
                        arithmeticPen.DashStyle = arithmeticSignal.SignalPen.DashStyle;
                        pen = arithmeticPen;
                    }

                    if (pen != null)
                    {
                        // The line spans the full cell width at its vertical middle. With Top 20
                        // and Height 17, integer division gives y = 20 + 8 = 28.
                        e.Graphics.DrawLine(pen, bounds.X, bounds.Top + bounds.Height / 2, bounds.X + bounds.Width, bounds.Top + bounds.Height / 2);
                    }

                    if (pen != null)
                    {
                        pen.Dispose();
                    }

                    return;
                }

                SolidBrush cellBackBrush = new SolidBrush(this.MonCtrlStyle.LegendBackGroundColor);
                e.SubItem.ForeColor = this.MonCtrlStyle.LegendTextColor;
                // The built-in grid lines are switched off because each cell draws its own border
                // in LegendGridColor.
                this._view.ListViewLegend.GridLines = false;

                using (Pen borderPen = new Pen(this.MonCtrlStyle.LegendGridColor))
                {
                    e.Graphics.FillRectangle(cellBackBrush, bounds);
                    e.Graphics.DrawRectangle(borderPen, bounds);
                }

                cellBackBrush.Dispose();
                // The text is drawn by the default renderer, using the ForeColor set above and the
                // alignment flags taken from the column header.
                e.DrawText(flags);
            }
        }

        /// <summary>
        /// listViewLegends the draw column header.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void listViewLegend_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            if (this._disposed)
            {
                return;
            }

            if (this._model.IsPrinting)
            {
                return;
            }

            if (null == e)
            {
                return;
            }

            // The legend's row controls are laid out again (AdjustLabels) before each column header is painted.
            this.AdjustLabels(false);

            using (StringFormat sf = new StringFormat())
            {
                if (HorizontalAlignment.Left != e.Header.TextAlign)
                {
                    sf.Alignment = StringAlignment.Center;
                }
                else
                {
                    sf.Alignment = StringAlignment.Near;
                }

                // The default background is drawn first, so a header with no width still shows it
                // but gets no title text.
                e.DrawBackground();

                var ccBounds = e.Bounds;

                if (ccBounds.Width <= 0)
                {
                    return;
                }

                // The title is drawn in LegendTitleFont with a fixed black brush, using the
                // alignment chosen from the header.
                e.Graphics.DrawString(e.Header.Text, this.MonCtrlStyle.LegendTitleFont, Brushes.Black, e.Bounds, sf);
            }
        }



        /// <summary>
        /// listViewLegends the item selection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void listViewLegend_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (this._view == null)
            {
                return;
            }

            if (this._disposed)
            {
                return;
            }

            if (this._model.IsPrinting)
            {
                return;
            }

            if (e == null)
            {
                return;
            }

            // The index is stored whenever the selection of an item changes, whether it became
            // selected or deselected. The chart is then refreshed so its highlighted signal
            // matches.
            this._model.SelectedSignal = e.Item.Index;
            this._view.ChartCtrl.Refresh();
        }
    }
}
