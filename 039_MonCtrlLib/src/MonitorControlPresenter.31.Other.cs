// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO.Abstractions;
using System.Windows.Forms;
using MonCtrlLib;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        private void UpdateLegendValues()
        {
            int row;
            string text;

            if (_view == null)
                return;
            if (_model.LegendUpdateSuspended)
                return;

            var listViewLegend = _view.ListViewLegend;
            for (row = 0; row < listViewLegend.Items.Count; row++)
            {
                // Rows beyond the physical plus arithmetic signals are left untouched. Physical
                // signals fill the first rows and arithmetic ones follow, so row minus
                // Signals.Count indexes ArithmeticSignals.
                if (row >= _model.Signals.Count + _model.ArithmeticSignals.Count) break;

                ListViewItem Item = listViewLegend.Items[row];

                if (row < _model.Signals.Count)
                {
                    var signal = _model.Signals[row];

                    text = signal.GetValueAsString(signal.MinValue);
                    // Each cell is written only when its text changed, which avoids redrawing the
                    // ListView on every refresh.
                    if (Item.SubItems[5].Text != text)
                        Item.SubItems[5].Text = text;

                    text = signal.GetValueAsString(signal.MaxValue);
                    if (Item.SubItems[6].Text != text)
                        Item.SubItems[6].Text = text;

                    text = signal.GetValueAsString(signal.MeanValue);
                    if (Item.SubItems[11].Text != text)
                        Item.SubItems[11].Text = text;

                    text = signal.GetValueAsString(signal.LastValue);
                    if (Item.SubItems[12].Text != text)
                        Item.SubItems[12].Text = text;
                }
                else
                {
                    // Arithmetic rows show only min and max; their mean and last cells are not
                    // updated.
                    var arithmeticSignal = _model.ArithmeticSignals[row - _model.Signals.Count];

                    text = arithmeticSignal.GetValueAsString(arithmeticSignal.MinValue);
                    if (Item.SubItems[5].Text != text)
                        Item.SubItems[5].Text = text;

                    text = arithmeticSignal.GetValueAsString(arithmeticSignal.MaxValue);
                    if (Item.SubItems[6].Text != text)
                        Item.SubItems[6].Text = text;
                }
            }
        }

    }
}
