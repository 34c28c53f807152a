// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    /// <summary>
    /// Presenter class
    /// </summary>
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Removes the selected signal once the user confirms; a running monitor, a missing view or
        /// a disposed presenter blocks it, and a cancelled external pause ends it.
        /// </summary>
        private void RemoveSelectedSignal(object c, EventArgs e)
        {
            if (_view == null || _disposed || (_model.MonitorState == MonitorState.running))
            {
                return;
            }

            if (ProcessExternalPause(true) == System.Windows.MessageBoxResult.Cancel)
            {
                return;
            }

            // The state becomes idle before the index check, so an out-of-range selection still
            // leaves the monitor idle.
            _model.MonitorState = MonitorState.idle;

            if (_model.SelectedSignal >= _model.Signals.Count)
            {
                return;
            }

            ISignal signal = _model.Signals[_model.SelectedSignal];

            _messageWindowService.ShowDialog(DialogType.Question,
                new DialogConfiguration(string.Concat(signal.Name, "", ""), "",
                    new Guid("00000000-0000-0000-0000-000000000000"), System.Windows.MessageBoxButton.YesNo,
                    null, null, default(ContentDisplayMethod), null, null, null));

            // Any answer but Yes leaves the signal list unchanged.
            if (_messageWindowService.Result != System.Windows.MessageBoxResult.Yes)
            {
                return;
            }

            _model.Signals.RemoveAt(_model.SelectedSignal);

            CuLhL0U0j2();

            // Arithmetic signals are dropped along with the removed signal, and then the legend is
            // rebuilt and the configuration saved.
            _model.ArithmeticSignals.Clear();

            _view.ChartCtrl.Invalidate();

            go0hesYXkl();
            UAdWQohKCo();

            InitLegend(false);
            OpenLegend(true);

            webWdaBgBk();

            SaveDefaultConfiguration(true);

            // Shifts label texts down one slot from the removed index: removing index 1 of four
            // signals leaves three, so i runs over 1 and 2, copying label 2 to 1 and label 3 to 2.
            for (int i = _model.SelectedSignal; i < _model.Signals.Count; i++)
            {
                _model.ValueLabels[i].Text = _model.ValueLabels[i + 1].Text;
                _model.NameLabels[i].Text = _model.NameLabels[i + 1].Text;
            }
        }

    }
}
