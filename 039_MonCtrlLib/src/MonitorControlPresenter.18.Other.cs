// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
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
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSignalValues()
        {
            if (_view == null)
                return;

            _view.comboSignalNum.Enabled = false;
            _view.comboSignalNum.Items.Clear();
            _view.comboSignalNum.Items.Add(Constants.ExtractSignalPosition);
            _view.comboSignalNum.Items.Add(Constants.ExtractSignalPosition);
            _view.comboSignalNum.Items.Add(Constants.ExtractSignalPosition);
            _view.comboSignalNum.SelectedIndex = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GraphSignalRenderer()
        {
            if (this._view == null)
                return;

            int selectedSignal = 0;
            _view.ComboActiveSignal.Items.Clear();

            // Plain signals come first, then arithmetic signals, numbered after them
            // (Signals.Count + i), so SignalSettings must hold an entry for both. Only enabled
            // ones are listed; each item key holds the overall signal number as text.
            for (int idx = 0; idx < this._model.Signals.Count; idx++)
            {
                if (!this._model.SignalSettings[idx].IsEnabled)
                    continue;

                _view.ComboActiveSignal.Items.Add(new KeyValuePair<string, string>(string.Format("{0}", idx), string.Format("[{0}] {1}", idx, this._model.Signals[idx].Name)));
                selectedSignal = idx;

                // The combo selection follows SelectedSignalIndex only when that signal is
                // enabled; otherwise no item is selected here.
                if (idx == this._model.SelectedSignal)
                {
                    _view.ComboActiveSignal.SelectedIndex = _view.ComboActiveSignal.Items.Count - 1;
                }
            }

            for (int i = 0; i < this._model.ArithmeticSignals.Count; i++)
            {
                int signalNumber = this._model.Signals.Count + i;

                if (!this._model.SignalSettings[signalNumber].IsEnabled)
                    continue;

                _view.ComboActiveSignal.Items.Add(new KeyValuePair<string, string>(string.Format("{0}", signalNumber), string.Format("[{0}] {1}", signalNumber, this._model.ArithmeticSignals[i].Name)));
                selectedSignal = signalNumber;

                if (signalNumber == this._model.SelectedSignal)
                {
                    _view.ComboActiveSignal.SelectedIndex = _view.ComboActiveSignal.Items.Count - 1;
                }
            }

            // With exactly one enabled signal it becomes the selected one, whatever
            // SelectedSignalIndex held before. With none, the combo stays empty.
            if (_view.ComboActiveSignal.Items.Count == 1)
            {
                this._model.SelectedSignal = selectedSignal;
                _view.ComboActiveSignal.SelectedIndex = 0;
            }
        }

    }
}
