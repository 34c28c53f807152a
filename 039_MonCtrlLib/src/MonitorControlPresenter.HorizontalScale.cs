/*
 * Paints the horizontal time scale under the chart. It fills the strip, then places gridPoints+1
 * evenly spaced x positions across the chart width. At each position it draws a vertical grid line
 * and a vertical time label taken from GetLowerRasterTime. The mouse and combo handlers move focus
 * or change the model's selected signal and then redraw the views that depend on it.
 * GraphSignalRenderer rebuilds the combo's item list from the enabled plain and arithmetic signals
 * and keeps the model's selection in step with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
    /// <summary>
    /// Class MonitorControlPresenter.
    /// Implements the <see cref="MonCtrlLib.IMonitorControlPresenter" />
    /// </summary>
    /// <seealso cref="MonCtrlLib.IMonitorControlPresenter" />
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region Events
        /// <summary>
        /// Handles the Paint event of the horzScale control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void horzScale_Paint(object sender, PaintEventArgs e)
        {
            if (_view == null || e == null)
                return;

            // A locked or disposed presenter paints nothing, and neither does an uninitialised or
            // paused model.
            if (_disposed || _model.IsLocked)
                return;

            if (!_model.IsInitialized || (_model.MonitorState == MonitorState.paused))
                return;

            // The background is sized from the chart control rather than from the scale control,
            // so the strip lines up with the chart's width, plus one pixel.
            Rectangle borderRectangle = new Rectangle(0, 0, _view.ChartCtrl.Width + 1, _view.ChartCtrl.Height);
            SolidBrush backBrush = new SolidBrush(this.MonCtrlStyle.TimeScaleBackgroundColor);
            e.Graphics.FillRectangle(backBrush, borderRectangle);
            backBrush.Dispose();

            // With no grid lines configured, 10 intervals are used; otherwise there is one more
            // interval than there are lines.
            int gridPoints = 10;
            if (this.MonCtrlStyle.VerticalGridLines > 0)
            {
                gridPoints = this.MonCtrlStyle.VerticalGridLines + 1;
            }

            // Called once per paint, before any pixel column is converted to a time.
            GetSamplesPerPixel();

            // The bound is inclusive, so both edges get a position. Example: VerticalGridLines 4
            // and chart width 501 give gridPoints 5 and x = i*500/5, that is 0, 100, 200, 300,
            // 400, 500, using integer division.
            for (int i = 0; i <= gridPoints; i++)
            {
                Point bottomGridLoc = new Point(i * (_view.ChartCtrl.Width - 1) / (this.MonCtrlStyle.VerticalGridLines + 1), _view.ChartCtrl.Height);
                Point topGridLoc = new Point(i * (_view.ChartCtrl.Width - 1) / (this.MonCtrlStyle.VerticalGridLines + 1), 0);

                // The left edge at x 0 gets a label but no grid line.
                if (i > 0)
                {
                    e.Graphics.DrawLine(new Pen(this.MonCtrlStyle.VerticalGridPen.Color), bottomGridLoc, topGridLoc);
                }

                // The time comes from the bottom x of this grid position.
                double unboundedScale = GetLowerRasterTime(bottomGridLoc.X);
                string scaleValue;

                // Every branch formats with "#,#0" under the invariant culture, so 12345.6 becomes
                // "12,346" whatever the user's locale.
                if (this._model.HorizontalScale % 1000000 == 0)
                {
                    scaleValue = unboundedScale.ToString("#,#0", CultureInfo.InvariantCulture);
                }
                else if (this._model.HorizontalScale % 100000 == 0)
                {
                    scaleValue = unboundedScale.ToString("#,#0", CultureInfo.InvariantCulture);
                }
                else if (this._model.HorizontalScale % 10000 == 0)
                {
                    scaleValue = unboundedScale.ToString("#,#0", CultureInfo.InvariantCulture);
                }
                else if (this._model.HorizontalScale % 1000 == 0)
                {
                    scaleValue = unboundedScale.ToString("#,#0", CultureInfo.InvariantCulture);
                }
                else if (this._model.HorizontalScale % 100 == 0)
                {
                    scaleValue = unboundedScale.ToString("#,#0", CultureInfo.InvariantCulture);
                }
                else if (this._model.HorizontalScale % 10 == 0)
                {
                    scaleValue = unboundedScale.ToString("#,#0", CultureInfo.InvariantCulture);
                }
                else
                {
                    scaleValue = unboundedScale.ToString("#,#0", CultureInfo.InvariantCulture);
                }

                // Written as a negation so that NaN, for which every comparison is false, is
                // skipped along with negative times; those positions keep their grid line but get
                // no label.
                if (!(unboundedScale >= 0))
                    continue;

                // Every label except the last starts at its grid line's x.
                if (i != gridPoints)
                {
                    SolidBrush textBrush = new SolidBrush(this.MonCtrlStyle.TimeScaleTextColor);
                    DrawVertText(e.Graphics, scaleValue, this.MonCtrlStyle.TimeScaleFont, textBrush, topGridLoc.X, 1.0F);
                    textBrush.Dispose();
                }
                else
                {
                    // The last label sits at the right edge, so it is shifted left by its measured
                    // width plus 3 pixels to keep it inside the strip.
                    SizeF scaleSize = e.Graphics.MeasureString(scaleValue, this.MonCtrlStyle.TimeScaleFont);
                    SolidBrush foreBrush = new SolidBrush(this.MonCtrlStyle.TimeScaleTextColor);
                    DrawVertText(e.Graphics, scaleValue, this.MonCtrlStyle.TimeScaleFont, foreBrush, topGridLoc.X - scaleSize.Width - 3f, 1.0F);
                    foreBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Handles the MouseDown event of the horzScale control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void horzScale_MouseDown(object sender, MouseEventArgs e)
        {
            if (_view == null)
                return;

            if (this._disposed)
                return;

            // Clicking the scale hands keyboard focus to the chart unless the model is locked.
            if (!_model.IsLocked)
            {
                _view.ChartCtrl.Focus();
            }
        }
        #endregion


        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboActiveSignal control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void comboActiveSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_view == null)
                return;

            if (this._disposed)
                return;

            if (_model.IsLocked)
                return;

            try
            {
                // Each item key holds the overall signal number as text. A null selection, a
                // failed cast or a non-numeric key throws here and falls back to signal 0.
                _model.SelectedSignal = int.Parse(((KeyValuePair<string, string>)_view.ComboActiveSignal.SelectedItem).Key);
            }
            catch (Exception)
            {
                this._model.SelectedSignal = 0;
            }

            // Everything that shows the selected signal is redrawn: scales, legend, chart and
            // cursor labels. A failure is logged and not rethrown.
            try
            {
                _view.VertScaleLeft.Invalidate();
                _view.HorzScale.Invalidate();
                OpenLegend(true);
                _view.ChartCtrl.Invalidate();
                _view.ListViewLegend.Invalidate();
                _view.CursorCtrl.Invalidate();
                UpdateCursorLabels(true);
            }
            catch (Exception ex)
            {
                _logger.Error($"Got error selecting Signal, {ex.Message}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GraphSignalRenderer()
        {
            if (this._view == null)
                return;

            // Ends up as the number of the last enabled signal listed; it is only used when
            // exactly one item is listed.
            int selectedSignal = 0;
            // The list is rebuilt from scratch, which also drops the combo's current selection.
            _view.ComboActiveSignal.Items.Clear();

            // Plain signals come first, then arithmetic signals, numbered after them
            // (Signals.Count + i), so CheckBoxes must hold an entry for both. Only enabled
            // ones are listed; each item key holds the overall signal number as text.
            for (int idx = 0; idx < this._model.Signals.Count; idx++)
            {
                if (!this._model.CheckBoxes[idx].Checked)
                    continue;

                _view.ComboActiveSignal.Items.Add(new KeyValuePair<string, string>(string.Format("{0}", idx), string.Format("[{0}] {1}", idx, this._model.Signals[idx].Name)));
                selectedSignal = idx;

                // The combo selection is restored to the model's SelectedSignal if that signal is
                // still enabled.
                if (idx == this._model.SelectedSignal)
                {
                    _view.ComboActiveSignal.SelectedIndex = _view.ComboActiveSignal.Items.Count - 1;
                }
            }

            for (int i = 0; i < this._model.ArithmeticSignals.Count; i++)
            {
                // Arithmetic signals are numbered after the plain ones, so with 3 plain signals,
                // arithmetic index 1 becomes 4.
                int signalNumber = this._model.Signals.Count + i;

                if (!this._model.CheckBoxes[signalNumber].Checked)
                    continue;

                _view.ComboActiveSignal.Items.Add(new KeyValuePair<string, string>(string.Format("{0}", signalNumber), string.Format("[{0}] {1}", signalNumber, this._model.ArithmeticSignals[i].Name)));
                selectedSignal = signalNumber;

                if (signalNumber == this._model.SelectedSignal)
                {
                    _view.ComboActiveSignal.SelectedIndex = _view.ComboActiveSignal.Items.Count - 1;
                }
            }

            // With exactly one enabled signal, the model is forced onto it (for example, only
            // signal 4 enabled sets SelectedSignal to 4). With none listed, or several listed and
            // no match, nothing is selected here.
            if (_view.ComboActiveSignal.Items.Count == 1)
            {
                this._model.SelectedSignal = selectedSignal;
                _view.ComboActiveSignal.SelectedIndex = 0;
            }
        }
    }
}
