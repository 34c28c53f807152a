/*
 * Presents the settings of one signal chosen from a combined list where plain signals come first
 * and arithmetic signals follow. An index below Signals.Count picks a plain signal, and any higher
 * index picks ArithmeticSignals[index - Signals.Count]. RenewComboBoxSignals fills the selector. A
 * change of selection runs comboSignal_SelectedIndexChanged, which copies the chosen signal's
 * visibility, min/max, range and statistics into labels, lays them out in a row, and shows its
 * dash style, width and colour. The Paint handler draws a sample line in the active signal's pen,
 * and the Visible check box writes back to the model's check box for the selected index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter,IDisposable
    {
        #region Communication between view and model
        #region Event handler
        /// <summary>
        /// Occurs when the active signal panel is repainted.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void panelActiveSignal_Paint(object sender, PaintEventArgs e)
        {
            if (_view == null) return;
            if (e == null) return;
            if (_disposed) return;
            if (_model.IsLocked) return;
            // Nothing is drawn when there are no plain signals, even if arithmetic signals exist.
            if (_model.Signals.Count == 0) return;
            Pen pen;
            // The sample line starts 2 px right of the panel at its vertical centre and runs 30
            // px; for example, Top 10, Height 20 and Right 100 give a line from (102,20) to
            // (132,20).
            var y = _view.PanelActiveSignal.Top + _view.PanelActiveSignal.Height / 2;
            var x = _view.PanelActiveSignal.Right + 2;
            // An out-of-range active index wraps to 0 and is stored back into the model; with 3
            // signals and 2 arithmetic signals, 5 becomes 0 while 4 selects arithmetic signal 1.
            if (_model.ActiveSignal >= _model.Signals.Count + _model.ArithmeticSignals.Count)
            {
                _model.ActiveSignal = 0;
            }
            if (_model.ActiveSignal < _model.Signals.Count)
            {
                // A new pen is built from the signal's colour, width and dash style, so the
                // Dispose below releases only this pen. Plain signals hold a wrapped Pen, while
                // arithmetic signals expose colour and dash style on SignalPen directly.
                pen = new Pen(_model.Signals[_model.ActiveSignal].SignalPen.Pen.Color, _model.Signals[_model.ActiveSignal].SignalPen.Width);
                pen.DashStyle = _model.Signals[_model.ActiveSignal].SignalPen.Pen.DashStyle;
            }
            else
            {
                pen = new Pen(_model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].SignalPen.Color, _model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].SignalPen.Width);
                pen.DashStyle = _model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].SignalPen.DashStyle;
            }
            e.Graphics.DrawLine(pen, new Point(x, y), new Point(x + 30, y));
            pen.Dispose();
        }

        /// <summary>
        /// Occurs when the Visible check box changes its state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void checkBoxVisible_CheckedChanged(object sender, EventArgs e)
        {
            if (_view == null) return;
            if (_disposed) return;
            if (_model.IsLocked) return;

            // The combo index uses the same combined numbering as the model lists, so it indexes
            // CheckBoxes directly; an index outside both lists is ignored.
            var index = _view.ComboSignal.SelectedIndex;
            if (index < 0) return;
            if (index >= _model.Signals.Count + _model.ArithmeticSignals.Count) return;
            _model.CheckBoxes[index].Checked = _view.CheckBoxSignalVisible.Checked;
        }
        #endregion Event handler

        #region Private method
        /// <summary>
        /// Renew the combo box which list up the signal.
        /// </summary>
        private void RenewComboBoxSignals()
        {
            if (_view == null) return;
            // Plain signals are added as a pair of a "Signal n" key and the name (empty when
            // null), while arithmetic signals are added as their bare name, so the items are of
            // two kinds.
            _view.ComboSignal.Items.Clear();
            for (int i = 0; i < _model.Signals.Count; i++)
            {
                _view.ComboSignal.Items.Add(new KeyValuePair<string, string>(string.Format("Signal {0}", i), _model.Signals[i].Name ?? ""));
            }
            foreach (var item in _model.ArithmeticSignals)
            {
                _view.ComboSignal.Items.Add(item.Name);
            }
            // The first entry is selected only when there is at least one plain signal; with only
            // arithmetic signals no entry is selected here.
            if (_model.Signals.Count <= 0) return;
            _view.ComboSignal.SelectedIndex = 0;
        }

        /// <summary>
        /// Renew the signal information on the panel big.
        /// </summary>
        private void RenewSignalPanel()
        {
            string minValue;
            string maxValue;
            string rangeMin;
            string rangeMax;
            if (_view == null) return;
            // CheckBoxes, ActualMin, ActualMax and the statistic lists are all read at the
            // combined index, so each must hold an entry for every plain and arithmetic signal.
            var id = _view.ComboSignal.SelectedIndex;
            if (id < 0) return;
            if (id >= _model.Signals.Count + _model.ArithmeticSignals.Count) return;
            try
            {
                _view.CheckBoxSignalVisible.Checked = _model.CheckBoxes[id].Checked;
                // The range strings stay null for arithmetic signals, which hides the range labels
                // below.
                rangeMin = null;
                rangeMax = null;
                if (id < _model.Signals.Count)
                {
                    minValue = _model.Signals[id].GetValueAsString(_model.ActualMin[id]);
                    maxValue = _model.Signals[id].GetValueAsString(_model.ActualMax[id]);
                    rangeMin = _model.Signals[id].GetValueAsString(_model.Signals[id].MinValue);
                    rangeMax = _model.Signals[id].GetValueAsString(_model.Signals[id].MaxValue);
                }
                else
                {
                    minValue = _model.ArithmeticSignals[id - _model.Signals.Count].GetValueAsString(_model.ActualMin[id]);
                    maxValue = _model.ArithmeticSignals[id - _model.Signals.Count].GetValueAsString(_model.ActualMax[id]);
                }
                _view.LabelSignalMin.Text = string.Concat(GetLangString("MinValue"), ": ", minValue);
                _view.LabelSignalMax.Text = string.Concat(GetLangString("MaxValue"), ": ", maxValue);
                if (rangeMin != null)
                {
                    _view.LabelSignalAlarmLow.Visible = true;
                    _view.LabelSignalAlarmHigh.Visible = true;
                    _view.LabelSignalAlarmLow.Text = string.Concat(GetLangString("RangeMin"), ": ", rangeMin);
                    _view.LabelSignalAlarmHigh.Text = string.Concat(GetLangString("RangeMax"), ": ", rangeMax);
                }
                else
                {
                    // The layout below still places the hidden range fields, so their width stays
                    // in the row.
                    _view.LabelSignalAlarmLow.Visible = false;
                    _view.LabelSignalAlarmHigh.Visible = false;
                }
                _view.LabelSignalY1.Text = "Avg: " + _model.AverageValues[id].ToString();
                _view.LabelSignalY2.Text = "Rms: " + _model.RmsValues[id].ToString();
                _view.LabelSignalY2Y1.Text = "Peak: " + _model.PeakValues[id].ToString();
                _view.LabelSignalX2X1.Text = "Current: " + _model.CurrentValues[id].ToString();
            }
            catch (Exception ex)
            {
                // An error while reading the model is logged, and labels not yet reached keep
                // their old text, but the layout below still runs.
                _logger.Error("Unexpected error detected" + ex.Message);
            }
            // Each control is placed 4 px right of the previous one, and the order matters because
            // every line reads the Right of a control already moved; for example,
            // ComboSignal.Right 120 gives ComboColor.Left 124, and with a width of 80
            // ComboLineStyle.Left becomes 208.
            _view.ComboColor.Left = _view.ComboSignal.Right + 4;
            _view.ComboLineStyle.Left = _view.ComboColor.Right + 4;
            _view.ComboLineWidth.Left = _view.ComboLineStyle.Right + 4;
            _view.CheckBoxSignalVisible.Left = _view.ComboLineWidth.Right + 4;
            _view.LabelSignalMin.Left = _view.CheckBoxSignalVisible.Right + 4;
            _view.LabelSignalMax.Left = _view.LabelSignalMin.Right + 4;
            _view.LabelSignalAlarmLow.Left = _view.LabelSignalMax.Right + 4;
            _view.LabelSignalAlarmHigh.Left = _view.LabelSignalAlarmLow.Right + 4;
            _view.LabelSignalY1.Left = _view.LabelSignalAlarmHigh.Right + 4;
            _view.LabelSignalY2.Left = _view.LabelSignalY1.Right + 4;
            _view.LabelSignalY2Y1.Left = _view.LabelSignalY2.Right + 4;
            _view.LabelSignalX2X1.Left = _view.LabelSignalY2Y1.Right + 4;
        }

        /// <summary>
        /// Occurs when the selected index on the combo box changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void comboSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_disposed) return;
            if (_model.IsLocked) return;
            // The panel texts and layout are renewed before the style and width texts, and the
            // colour entry is selected last.
            RenewSignalPanel();
            RenewDrawingStyle();
            RenewDrawingWidth();
            load_color();
        }

        /// <summary>
        /// Update the drawing style of the selected signal.
        /// </summary>
        private void RenewDrawingStyle()
        {
            if (_view == null) return;
            var index = _view.ComboSignal.SelectedIndex;
            if (index < 0) return;
            if (index >= _model.Signals.Count + _model.ArithmeticSignals.Count) return;
            System.Drawing.Drawing2D.DashStyle dashStyle;
            if (index < _model.Signals.Count)
            {
                // Plain signals keep the style on a wrapped Pen, arithmetic signals on SignalPen
                // itself; the combo shows the enum name, such as Dash.
                dashStyle = _model.Signals[index].SignalPen.Pen.DashStyle;
            }
            else
            {
                dashStyle = _model.ArithmeticSignals[index - _model.Signals.Count].SignalPen.DashStyle;
            }
            _view.ComboLineStyle.Text = dashStyle.ToString();
        }

        /// <summary>
        /// Update the drawing width of the selected signal.
        /// </summary>
        private void RenewDrawingWidth()
        {
            if (_view == null) return;
            var index = _view.ComboSignal.SelectedIndex;
            if (index < 0) return;
            if (index >= _model.Signals.Count + _model.ArithmeticSignals.Count) return;
            float width;
            if (index < _model.Signals.Count)
            {
                width = _model.Signals[index].SignalPen.Pen.Width;
            }
            else
            {
                width = _model.ArithmeticSignals[index - _model.Signals.Count].SignalPen.Width;
            }
            // The width is truncated to a whole pixel count, so 2.7 shows as "2px".
            _view.ComboLineWidth.Text = ((int)width).ToString() + "px";
        }
        #endregion Private method
        #endregion Communication between view and model
    }
}
