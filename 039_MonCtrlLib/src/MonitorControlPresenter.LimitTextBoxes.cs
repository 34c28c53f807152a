/*
 * Handles the inline text boxes in which a user edits the alarm limits and scale limits of the
 * chart's active signal. ActiveSignal picks a regular signal when it is below Signals.Count, and
 * otherwise an arithmetic signal at ActiveSignal minus Signals.Count. Each Leave handler parses
 * the box text through that signal's GetStringAsValue, where zero means success; the result goes
 * into the model, then UpdateLegendValues runs and the chart is invalidated. A failed parse is
 * logged, shown in an error dialog and returns without a redraw. The KeyPress handlers share the
 * _hasCorrectedInput flag with the Leave handlers, so text abandoned with Escape is never applied.
 */
using System;
using System.Windows.Forms;
using Core.Lib.UserControls.MessageWindowServices;
using System.Windows;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region Private Events

        #region Alarm Low Methods

        /// <summary>
        /// Applies the alarm low text to the active signal when the box loses focus. This handler
        /// hides the box before parsing, so after a parse error the box is gone and the limit keeps
        /// its old value.
        /// </summary>
        public void textBoxAlarmLow_Leave(
            object sender,
            EventArgs e)
        {
            var value = 0.0;

            if (_view == null) return;
            // _hasCorrectedInput is true only while an Escape press is hiding a box, so this
            // return drops the text the user is abandoning.
            if (_hasCorrectedInput) return;
            // While the model is locked the edit is ignored, the box stays as it is and nothing is
            // stored.
            if (_model.IsLocked) return;

            _view.TextBoxAlarmLow.Visible = false;

            // Indices from 0 to Signals.Count - 1 address regular signals, and higher ones map
            // into ArithmeticSignals by subtracting Signals.Count. For example, with 4 regular
            // signals, ActiveSignal 5 edits ArithmeticSignals[1].
            if (_model.ActiveSignal < _model.Signals.Count)
            {
                // Regular Signals
                if (_model.Signals[_model.ActiveSignal].GetStringAsValue(
                        _view.TextBoxAlarmLow.Text, out value) == 0)
                {
                    // Regular signals keep this limit in AlarmLimitLow, while arithmetic signals
                    // use AlarmLow.
                    _model.Signals[_model.ActiveSignal].AlarmLimitLow = value;
                }
                else
                {
                    // The message is formatted with "Alarm low" as the field name and logged
                    // before the same text is shown in the dialog.
                    _logger.Error(string.Format(GetLangString("AlarmWrongInput"), "Alarm low") ?? "");

                    _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                        string.Format(GetLangString("AlarmWrongInput"), "Alarm low"),
                        GetLangString("ErrorMessage"),
                        MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK));

                    // Returning here skips the redraw and UpdateLegendValues, so the view keeps its
                    // previous state.
                    return;
                }
            }
            // Arithmetic Signals
            else if (_model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].
                         GetStringAsValue(_view.TextBoxAlarmLow.Text, out value) == 0)
            {
                // The arithmetic branch applies the same zero-means-success test before storing
                // into AlarmLow.
                _model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].AlarmLow = value;
            }
            else
            {
                _logger.Error(string.Format(GetLangString("AlarmWrongInput"), "Alarm low") ?? "");

                _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                    string.Format(GetLangString("AlarmWrongInput"), "Alarm low"),
                    GetLangString("ErrorMessage"),
                    MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK));

                return;
            }

            // UpdateLegendValues runs before the panel is repainted, so the redraw sees the new state.
            UpdateLegendValues();
            _view.ChartCtrl.Invalidate();
        }

        /// <summary>
        /// Escape cancels the alarm high edit, and Enter only hides the box, leaving the parse and
        /// store to textBoxAlarmHigh_Leave. Every other key passes through unchanged.
        /// </summary>
        public void textBoxAlarmHigh_KeyPress(
            object sender,
            KeyPressEventArgs e)
        {
            if (_view == null) return;
            if (e == null) return;

            if (_hasCorrectedInput) return;
            if (_model.IsLocked) return;

            switch (e.KeyChar)
            {
                case (char)Keys.Escape:
                    // The flag is raised before hiding, so a Leave raised by the hide sees it set
                    // and returns without reading the text. Lowering it right after re-arms the
                    // Leave handler for the next edit.
                    _hasCorrectedInput = true;
                    _view.TextBoxAlarmHigh.Visible = false;
                    _hasCorrectedInput = false;
                    // The legend and chart are refreshed to show the values still held in the
                    // model.
                    UpdateLegendValues();
                    _view.ChartCtrl.Invalidate();
                    break;
                case (char)Keys.Enter:
                {
                    // Hide does not touch _hasCorrectedInput, so a Leave raised by it goes on to
                    // parse and store the text.
                    _view.TextBoxAlarmHigh.Hide();
                    break;
                }
            }
        }

        /// <summary>
        /// Applies the alarm high text when the box loses focus. The box stays visible until a
        /// value has been stored, so after a parse error the typed text remains on screen.
        /// </summary>
        public void textBoxAlarmHigh_Leave(
            object sender,
            EventArgs e)
        {
            var value = 0.0;

            if (_view == null) return;
            if (_hasCorrectedInput) return;
            if (_model.IsLocked) return;

            if (_model.ActiveSignal < _model.Signals.Count)
            {
                // Regular Signals
                if (_model.Signals[_model.ActiveSignal].GetStringAsValue(
                        _view.TextBoxAlarmHigh.Text, out value) == 0)
                {
                    // Regular signals keep this limit in AlarmLimitHigh, and arithmetic signals
                    // use AlarmHigh.
                    _model.Signals[_model.ActiveSignal].AlarmLimitHigh = value;
                }
                else
                {
                    _logger.Error(string.Format(GetLangString("AlarmWrongInput"), "Alarm high") ?? "");

                    _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                            string.Format(GetLangString("AlarmWrongInput"), "Alarm high"),
                            GetLangString("ErrorMessage"),
                            MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK));

                    // Returning here leaves the stored limit and the chart as they were.
                    return;
                }
            }
            // Arithmetic Signals
            else if (_model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].
                         GetStringAsValue(_view.TextBoxAlarmHigh.Text, out value) == 0)
            {
                _model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].AlarmHigh = value;
            }
            else
            {
                _logger.Error(string.Format(GetLangString("AlarmWrongInput"), "Alarm high") ?? "");

                _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                        string.Format(GetLangString("AlarmWrongInput"), "Alarm high"),
                        GetLangString("ErrorMessage"),
                        MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK));

                return;
            }

            // The box is hidden only on the success path, after one of the two signal lists has
            // taken the value.
            _view.TextBoxAlarmHigh.Visible = false;
            UpdateLegendValues();
            _view.ChartCtrl.Invalidate();
        }

        #endregion

        #region Value Max Methods

        /// <summary>
        /// Event handler for the max value keypress event.
        /// </summary>
        public void textBoxMaxValue_KeyPress(
            object sender,
            KeyPressEventArgs e)
        {
            if (_view == null) return;
            if (_hasCorrectedInput) return;
            if (_model.IsLocked) return;
            if (e == null) return;

            switch (e.KeyChar)
            {
                // Escape discards the max edit with the same raise-hide-lower pattern on
                // _hasCorrectedInput as the alarm high box.
                case (char)Keys.Escape:
                    _hasCorrectedInput = true;
                    _view.TextBoxMaxValue.Visible = false;
                    _hasCorrectedInput = false;
                    UpdateLegendValues();
                    _view.ChartCtrl.Invalidate();
                    break;
                // Enter hides the box; parsing and checking the text against the min is left to
                // textBoxMaxValue_Leave.
                case (char)Keys.Enter:
                    _view.TextBoxMaxValue.Hide();
                    break;
            }
        }

        /// <summary>
        /// This checks and applies a new scale maximum. Regular and arithmetic signals treat a max
        /// that is not above the min differently. Both repaint the monitor and the scale panel
        /// unless the max is refused.
        /// </summary>
        public void textBoxMaxValue_Leave(
            object sender,
            EventArgs e)
        {
            var newMaxVal = 0.0;
            
            if (_view == null) return;
            if (_hasCorrectedInput) return;
            if (_model.IsLocked) return;

            // The same index split as the alarm handlers decides which list's MinValue and
            // MaxValue are checked and written.
            if (_model.ActiveSignal < _model.Signals.Count)
            {
                // Regular Signals
                if (_model.Signals[_model.ActiveSignal].GetStringAsValue(
                        _view.TextBoxMaxValue.Text, out newMaxVal) != 0)
                {
                    _logger.Error(GetLangString("MaxWrongInput") ?? "");

                    _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                            GetLangString("MaxWrongInput"),
                            GetLangString("ErrorMessage"),
                            MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK));

                    // A parse failure returns before any model change.
                    return;
                }

                var minVal = _model.Signals[_model.ActiveSignal].MinValue;
                // For a regular signal the max must lie strictly above the min. An equal or lower
                // value shows an error and leaves MaxValue unchanged.
                if (newMaxVal > minVal)
                {
                    _model.Signals[_model.ActiveSignal].MaxValue = newMaxVal;
                }
                else
                {
                    _logger.Error(GetLangString("MaxMinWrongInput") ?? "");

                    _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                            GetLangString("MaxMinWrongInput"),
                            GetLangString("ErrorMessage"),
                            MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK));
                    return;
                }
            }
            // Arithmetic Signal
            else
            {
                // An arithmetic signal parses with its own GetStringAsValue, and a failure again
                // returns before any model change.
                if (_model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].GetStringAsValue(
                        _view.TextBoxMaxValue.Text, out newMaxVal) != 0)
                {
                    _logger.Error(GetLangString("MaxWrongInput") ?? "");

                    _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                            GetLangString("MaxWrongInput"),
                            GetLangString("ErrorMessage"),
                            MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK));

                    return;
                }

                var minVal = _model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].MinValue;
                // For an arithmetic signal, a max at or below the min is shown as an error but
                // still accepted, and the min is moved two below it. For example, min 10 and input
                // 8 give MinValue 6 and MaxValue 8.
                if (newMaxVal <= minVal)
                {
                    _logger.Error(GetLangString("MaxMinWrongInput") ?? "");

                    _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                            GetLangString("MaxMinWrongInput"),
                            GetLangString("ErrorMessage"),
                            MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK));

                    _model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].MinValue = newMaxVal - 2;

                    if (!_model.AutoScale)
                    {
                        // With AutoScale off, ActualMin follows the lowered min. The array is
                        // indexed by ActiveSignal itself, not by the arithmetic offset.
                        _model.ActualMin[_model.ActiveSignal] = newMaxVal - 2;
                    }
                }

                _model.ArithmeticSignals[_model.ActiveSignal - _model.Signals.Count].MaxValue = newMaxVal;
            }

            // Both branches reach this point only with the new max stored on the signal. With
            // AutoScale off, ActualMax for the active signal takes the value too; with AutoScale
            // on, only the signal's MaxValue changes.
            if (!_model.AutoScale)
            {
                _model.ActualMax[_model.ActiveSignal] = newMaxVal;
            }

            _view.TextBoxMaxValue.Visible = false;
            UpdateLegendValues();
            _view.ChartCtrl.Invalidate();
            // The left vertical scale is repainted here as well, which the alarm handlers do not
            // do.
            _view.VertScaleLeft.Invalidate();
        }
        #endregion

        #region Value Min Methods

        /// <summary>
        /// Event handler for the min value keypress event.
        /// </summary>
        public void textBoxMinValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The guards match the other KeyPress handlers and must pass before Escape or Enter is
            // acted on.
            if (_view == null) return;
            if (_hasCorrectedInput) return;
            if (_model.IsLocked) return;
            if (e == null) return;

            switch (e.KeyChar)
            {
                // Escape hides the min box with the flag raised, so any Leave raised by the hide
                // returns before reading the text.
                case (char)Keys.Escape:
                    _hasCorrectedInput = true;
                    _view.TextBoxMinValue.Visible = false;
                    _hasCorrectedInput = false;
                    UpdateLegendValues();
                    _view.ChartCtrl.Invalidate();
                    break;
                // Enter only hides the min box; nothing is parsed or stored in this handler.
                case (char)Keys.Enter:
                {
                    _view.TextBoxMinValue.Hide();
                    break;
                }
            }
        }

        #endregion

        #endregion

    }
}
