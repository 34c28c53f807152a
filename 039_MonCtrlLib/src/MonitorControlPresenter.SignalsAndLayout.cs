using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

// ReSharper disable LocalizableElement

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        public void SetSignals(List<ISignal> signalList)
        {
            // Without a view or a list the current signals are kept.
            if (_view == null || signalList == null)
                return;

            // Reset signal list
            while (_model.Signals.Count > 0)
                _model.Signals.RemoveAt(0);

            // Add new signals
            foreach (var t in signalList)
            {
                _model.Signals.Add(t);

                // The limits are written at the index of the signal just added, so signal i always
                // has ActualMin[i] and ActualMax[i].
                _model.ActualMin[_model.Signals.Count - 1] =
                    t.MinValue;
                _model.ActualMax[_model.Signals.Count - 1] =
                    t.MaxValue;

                _view.ComboActiveSignal.Items.Add(new KeyValuePair<string, string>(
                    $"{_model.Signals.Count - 1}",
                    $"{_model.Signals.Count - 1} : {t.FaceName}"));

                // Only the first signal added becomes the active signal, and the combo box is
                // selected to match.
                if (_model.Signals.Count != 1)
                    continue;

                _view.ComboActiveSignal.SelectedIndex = 0;
                _model.ActiveSignal = 0;
            }

            ClearBuffers();

            // Arithmetic signals are cleared because they may depend on the signals that were
            // replaced.
            _model.ArithmeticSignals.Clear();

            _view.PanelActiveSignal.Invalidate();

            GraphSignalRenderer();
            RenewComboBoxSignals();
            InitLegend(false);
            OpenLegend(true);
            LayoutControls();
        }

        /// <summary>
        /// Returns true, after logging and showing a dialog, when the signal count has reached
        /// MaxSignals. Callers should check it before adding a signal, because at the limit the
        /// count already equals the maximum.
        /// </summary>
        protected bool CheckAndDisplayExcessSignalsAddition()
        {
            var returnStatus = false;

            // Check whether no more than the maximum possible number of signals were added 
            if (_model.Signals.Count < _model.MaxNumberOfSignals) return returnStatus;

            _logger.Debug(GetLangString("STRING_ERR_TOO_MANY_SIGNALS_ADDED") ?? "");

            _messageWindowService.ShowDialog(DialogType.Information,
                new DialogConfiguration(GetLangString("STRING_ERR_TOO_MANY_SIGNALS_ADDED"),
                    GetLangString("STRING_WIN_SPEC_TITLE"),
                    new Guid("e84b15d2-11eb-71fc-8336-00204820030b"), MessageBoxButton.OK));
            returnStatus = true;

            return returnStatus;
        }

        public void textBoxScaleX_KeyDown(object sender, KeyEventArgs e)
        {
            if (_view == null || _hasCorrectedInput || _model.TVIsTimeBase || e == null)
                return;

            // The flag is cleared on every key down and set again only for a rejected key, so
            // KeyPress sees the decision for this key alone.
            _model.ScaleXExpanded = false;

            // Backspace is always accepted so the user can delete digits even when the box is
            // full.
            if (e.KeyCode != Keys.Back)
            {
                var textBox = _view.TextBoxScaleX;

                // Any key is accepted while fewer than three digits are typed or while a selection
                // will be overwritten. Otherwise the text already holds three digits, the most
                // that fits the upper limit of 120.
                if (textBox.Text.Length <= 2 || textBox.SelectionLength > 0)
                {
                    // Only digits of the main keyboard or the number pad are allowed
                    if ((e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9) &&
                        (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9))
                    {
                        _model.ScaleXExpanded = true;
                    }
                }
                else
                {
                    // No more than three digits are allowed
                    _model.ScaleXExpanded = true;
                }
            }

            // Return is rejected as a character on key down, yet it still applies the typed zoom.
            if (e.KeyCode == Keys.Return)
                UpdateView();
        }

        public void textBoxScaleX_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (_hasCorrectedInput || _model.TVIsTimeBase || e == null)
                return;

            // Swallow the character of a key that was rejected on key down
            if (_model.ScaleXExpanded)
                e.Handled = true;
        }

        private void UpdateView()
        {
            if (_view == null)
                return;

            var iNewZoom = 0;
            var zoomCorrected = false;

            try
            {
                // Empty or non-numeric text, or a value outside the Int32 range, throws here. The
                // dialog is shown and the zoom is left unchanged.
                iNewZoom = Convert.ToInt32(_view.TextBoxScaleX.Text);
            }
            catch (Exception ex)
            {
                _logger.Debug(string.Concat(GetLangString("STRING_ERR_INCORRECT_ZOOM"), ": ", ex.Message));
                _messageWindowService.ShowDialog(DialogType.Information,
                    new DialogConfiguration(GetLangString("STRING_ERR_INCORRECT_ZOOM"),
                        GetLangString("STRING_WIN_SPEC_TITLE"),
                        new Guid("963e2679-b337-3a90-2f1b-5db31813701d"), MessageBoxButton.OK));
                return;
            }

            // Limit the zoom to the range from 1 to 120
            if (iNewZoom < 1 || iNewZoom > 120)
            {
                _logger.Debug(GetLangString("STRING_ERR_INCORRECT_ZOOM") ?? "");
                _messageWindowService.ShowDialog(DialogType.Information,
                    new DialogConfiguration(GetLangString("STRING_ERR_INCORRECT_ZOOM"),
                        GetLangString("STRING_WIN_SPEC_TITLE"),
                        new Guid("874c876b-64d1-494d-867a-5234a0a020ea"), MessageBoxButton.OK));

                // Out-of-range input is clamped to the nearest limit, e.g. 0 becomes 1 and 500
                // becomes 120. zoomCorrected forces the view to refresh even if the clamped value
                // equals the current zoom, so the text box is rewritten.
                iNewZoom = iNewZoom < 1 ? 1 : 120;
                zoomCorrected = true;
            }

            // Nothing is redrawn when the zoom is unchanged and valid.
            if (MonCtrlStyle.TimeScaleLength == iNewZoom && !zoomCorrected)
                return;

            // Time in the middle of the view before zooming
            var dEndPosition = GetTimeAtPosition(_view.HScrollBar.Maximum / 2);

            MonCtrlStyle.TimeScaleLength = iNewZoom;
            _view.TextBoxScaleX.Text = MonCtrlStyle.TimeScaleLength.ToString();

            ClearDisplay();
            FetchDataIntoDisplayBuffer(-1);
            _view.ChartCtrl.Invalidate();

            GraphSignalRenderer();
            RenewComboBoxSignals();
            InitLegend(false);
            OpenLegend(true);
            LayoutControls();

            var scrollBar = _view.HScrollBar;

            // A disabled scroll bar means all the data fits in the view, so there is nothing to
            // realign.
            if (!scrollBar.Enabled)
                return;

            if (_model.MonitorMode == MonitorMode.OnLineData && scrollBar.Value == 0)
                return;

            // Scroll so that the time in the middle of the view stays the same
            var iStep = 1000;
            // Coarse-to-fine search: step sizes 100, 10 and 1, each pass moving forward while the
            // middle time is past the target and back while it is before it. The view ends within
            // one scroll unit of the old middle time.
            while (iStep > 1)
            {
                iStep /= 10;

                var dTime = GetTimeAtPosition(_view.HScrollBar.Maximum / 2);
                // Each loop also stops at the scroll bar limits, so it ends even when the target
                // time cannot be reached.
                while (dTime > dEndPosition && scrollBar.Value < scrollBar.Maximum)
                {
                    scrollBar.Value = scrollBar.Value + iStep <= scrollBar.Maximum
                        ? scrollBar.Value + iStep
                        : scrollBar.Maximum;
                    dTime = GetTimeAtPosition(_view.HScrollBar.Maximum / 2);
                }

                dTime = GetTimeAtPosition(_view.HScrollBar.Maximum / 2);
                while (dTime < dEndPosition && scrollBar.Value > 0)
                {
                    scrollBar.Value = scrollBar.Value - iStep >= 0
                        ? scrollBar.Value - iStep
                        : 0;
                    dTime = GetTimeAtPosition(_view.HScrollBar.Maximum / 2);
                }
            }

            // Make sure the view does not start before time zero
            var dStartTime = GetTimeAtPosition(0d);
            // Steps back one unit at a time after the coarse search, which may have left the first
            // visible time below zero.
            while (dStartTime < 0d && scrollBar.Value > 0)
            {
                scrollBar.Value -= 1;
                dStartTime = GetTimeAtPosition(0d);
            }
        }

        /// <summary>
        /// Lays the controls out around the chart (035's layout step): the toolbox or its mini bar on the
        /// left, the legend, splitter and cursor bar above, the left scale, the right scale (shown while a
        /// signal's scale box is ticked) and the scroll bar beside it, the time scale and scroll bar below.
        /// </summary>
        private void LayoutControls()
        {
            if (_view == null)
                return;
            var v = _view;
            bool anyChecked = false;
            v.PanelMiniToolbox.Left = 0;
            v.PanelMiniToolbox.Visible = !v.PanelToolbox.Visible;
            v.HScrollBar.Top = v.Height - v.HScrollBar.Height - 3;
            v.HorzScale.Top = v.HScrollBar.Top - v.HorzScale.Height;
            v.VertScaleLeft.Left = v.PanelToolbox.Visible ? v.PanelToolbox.Right : v.PanelMiniToolbox.Right;
            v.PanelScaleX.Width = v.PanelToolbox.Visible ? v.PanelToolbox.Width + 3 : v.ToolboxButtonShowControls.Width + 6;
            v.ChartCtrl.Left = v.VertScaleLeft.Right;
            v.HorzScale.Left = v.ChartCtrl.Left;
            v.HScrollBar.Left = v.ChartCtrl.Left;
            v.SignalPanel.Top = v.ListViewLegend.Top;
            // The right scale is shown only while at least one signal has its scale box ticked.
            for (int i = 0; i < _model.Signals.Count + _model.ArithmeticSignals.Count && !anyChecked; i++)
                anyChecked = _model.CheckBoxShowSignal?[i].Checked == true;
            v.VertScaleRight.Visible = anyChecked;
            v.ChartCtrl.Width = v.Width - 1 - (anyChecked ? v.VertScaleRight.Width : 0) - v.VScrollBar.Width - v.ChartCtrl.Left;
            v.ListViewLegend.Width = v.ClientRectangle.Right - v.ListViewLegend.Left - 1;
            v.HScrollBar.Width = v.ChartCtrl.Width;
            v.HorzScale.Width = v.ChartCtrl.Width;
            v.SplitCtrl.Top = v.ListViewLegend.Bottom;
            v.CursorCtrl.Top = v.ListViewLegend.Visible ? v.SplitCtrl.Bottom + 5 : v.SignalPanel.Bottom;
            // The chart's top follows the cursor bar, which follows the legend or the signal panel,
            // and the chart fills the gap down to the time scale.
            v.ChartCtrl.Top = v.CursorCtrl.Bottom;
            v.ChartCtrl.Height = v.HorzScale.Top - v.ChartCtrl.Top;
            v.VertScaleLeft.Top = v.ChartCtrl.Top;
            v.VertScaleLeft.Height = v.ChartCtrl.Height;
            v.VertScaleRight.Left = v.ChartCtrl.Right;
            v.VertScaleRight.Top = v.ChartCtrl.Top;
            v.VertScaleRight.Height = v.ChartCtrl.Height;
            v.VScrollBar.Top = v.ChartCtrl.Top;
            v.VScrollBar.Height = v.ChartCtrl.Height;
            v.ToolboxButtonCloseLegend.Top = v.ToolboxButtonOpenLegend.Top;
            v.ToolboxButtonCloseLegend.Left = v.ToolboxButtonOpenLegend.Left;
            v.PanelToolbox.Top = v.ChartCtrl.Top;
            v.PanelMiniToolbox.Top = v.ChartCtrl.Top;
            // The chart's margins to the control's edges, which the cursor bar and labels are placed by.
            _model.Position = v.ChartCtrl.Left;
            _model.GraphRightMargin = v.Width - v.ChartCtrl.Right;
            v.PanelScaleX.Top = v.HorzScale.Top + 3;
            v.PanelToolbox.Height = v.PanelScaleX.Top - v.PanelToolbox.Top - 10;
            v.PanelMiniToolbox.Height = v.PanelToolbox.Height;
            v.LabelTitle.Left = v.ClientRectangle.Left + (v.Width - v.LabelTitle.Width) / 2;
            v.LabelTitle.Top = v.CursorCtrl.Top + 5;
            v.CursorCtrl.Invalidate();
            v.ChartCtrl.Invalidate();
        }
    }
}
