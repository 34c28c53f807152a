/*
 * Validates a minimum typed into the min text box when it loses focus, stores it on the selected
 * measured or arithmetic signal, then refreshes the legend values, chart and legend list. One
 * selection index spans both lists, with measured signals first and arithmetic signals after them.
 * Unparsable text is logged and reported in a dialog. AbortSearching passes straight through to
 * the model.
 */
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using System;

namespace MonCtrlLib {
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        #region public methods

        /// <summary>
        /// Does nothing while the view is missing, the presenter is disposed, the model is locked
        /// or _hasCorrectedInput is set.
        /// </summary>
        public void textBoxMinValue_Leave(object sender, EventArgs e)
        {
            double minValue;

            if (this._view == null || this._disposed || this._model.IsLocked || this._hasCorrectedInput)
                return;

            // Indices below Signals.Count select a measured signal. Higher ones map into
            // ArithmeticSignals after subtracting that count, so with 3 measured signals
            // SelectedSignal 4 edits ArithmeticSignals[1].
            if (this._model.SelectedSignal < this._model.Signals.Count)
            {
                // A nonzero result from GetStringAsValue is treated as a parse failure, and the
                // signal is left unchanged.
                if (this._model.Signals[this._model.SelectedSignal].GetStringAsValue(this._view.TextBoxMinValue.Text, out minValue) != 0)
                {
                    _logger.Error(GetLangString("InvalidMinValue") ?? "");
                    this._messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(GetLangString("InvalidMinValue"), GetLangString("AdministratorHintText"),
                        MessageWindowServiceIds.GeneralMessageWindowSid));
                    return;
                }
                // For a measured signal a minimum at or above the maximum is rejected and MinValue
                // keeps its old value.
                if (minValue >= this._model.Signals[this._model.SelectedSignal].MaxValue)
                {
                    _logger.Error(GetLangString("MinValueToHigh") ?? "");
                    this._messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(GetLangString("MinValueToHigh"), GetLangString("AdministratorHintText"),
                        MessageWindowServiceIds.GeneralMessageWindowSid));
                    return;
                }
                else
                {
                    this._model.Signals[this._model.SelectedSignal].MinValue = minValue;
                }
            }
            else
            {
                if (this._model.ArithmeticSignals[this._model.SelectedSignal - this._model.Signals.Count].GetStringAsValue(this._view.TextBoxMinValue.Text, out minValue) != 0)
                {
                    _logger.Error(GetLangString("InvalidMinValue") ?? "");
                    this._messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(GetLangString("InvalidMinValue"), GetLangString("AdministratorHintText"),
                        MessageWindowServiceIds.GeneralMessageWindowSid));
                    return;
                }

                // Unlike a measured signal, an arithmetic signal still takes a too-high minimum
                // after the dialog: MaxValue is lifted to the minimum plus 2. Entering 10 against
                // a maximum of 5 gives a range of 10 to 12, and the fixed-scale maximum follows
                // when AutoScale is off.
                if (minValue >= this._model.ArithmeticSignals[this._model.SelectedSignal - this._model.Signals.Count].MaxValue)
                {
                    _logger.Error(GetLangString("MinValueToHigh") ?? "");
                    this._messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(GetLangString("MinValueToHigh"), GetLangString("AdministratorHintText"),
                        MessageWindowServiceIds.GeneralMessageWindowSid));
                    this._model.ArithmeticSignals[this._model.SelectedSignal - this._model.Signals.Count].MaxValue = minValue + 2d;
                    if (!this._model.AutoScale)
                        this._model.ActualMax[this._model.SelectedSignal] = minValue + 2d;
                }
                this._model.ArithmeticSignals[this._model.SelectedSignal - this._model.Signals.Count].MinValue = minValue;
            }

            // ActualMin and ActualMax are indexed by the combined selection index, not by the
            // arithmetic offset.
            if (!this._model.AutoScale)
                this._model.ActualMin[this._model.SelectedSignal] = minValue;

            // Scaling, chart and legend are refreshed only after an accepted entry; unparsable or
            // refused input returns earlier.
            this._view.TextBoxMinValue.Modified = false;
            this.UpdateLegendValues();
            this._view.ChartCtrl.Refresh();
            this._view.ListViewLegend.Refresh();
        }

        #endregion public methods
        #region public properties
        /// <summary>
        /// Reads and writes the model's flag directly, so the presenter keeps no copy of it.
        /// </summary>
        public bool AbortSearching
        {

            get => this._model.AbortSearching;

            set => this._model.AbortSearching = value;
        }



        #endregion public properties
    }
}
