/*
 * Keeps the signal legend list view in step with the model and handles left clicks on it. A click
 * is turned by ListGetHitTest into a row index and a column kind. Column 3 opens a signal mask
 * dialog, unless the composer version is Entry, and then refetches and repaints the chart; column
 * 1 opens the legend and syncs the signal combo box. UpdateLegendValues and UpdateLegendUnits walk
 * the rows, with plain signals first and arithmetic signals after them, and write text only when
 * it differs from what is shown.
 */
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

        public void listViewLegend_MouseClick(object sender, MouseEventArgs e)
        {
            int index;
            int kind;

            if (_view == null || _disposed)
                return;
            if (_model.IsReadOnly)
                return;
            if (e == null)
                return;
            if (e.Button != MouseButtons.Left)
                return;

            // ListGetHitTest resets both values to -1 before testing, so a click that hits no row
            // or column leaves -1 here, not 0.
            index = 0;
            kind = 0;
            ListGetHitTest(new Point(e.X, e.Y), ref index, ref kind);
            // SelectedSignal is stored even for a miss (-1) or an arithmetic row; -1 passes the
            // count check below but matches neither kind, so nothing further happens.
            _model.SelectedSignal = index;

            // Rows at or past Signals.Count belong to arithmetic signals, which get no dialog or
            // legend action.
            if (index >= _model.Signals.Count)
                return;

            if (kind == 3 && ComposerVersion != ComposerVersion.Entry)
            {
                IDialogSignalMask dialog = CreateDialogSignalMask(_view, index);

                try
                {
                    dialog.StartPosition = FormStartPosition.Manual;
                    dialog.Location = _view.PointToScreen(new Point(0, 0));
                    dialog.ShowDialog();
                }
                finally
                {
                    dialog?.Dispose();
                }

                // After the dialog closes, the display buffer is refilled and the chart
                // invalidated so changes made in the dialog show up.
                FetchDataIntoDisplayBuffer(-1);
                _view.ChartCtrl.Invalidate();
            }

            if (kind == 1)
            {
                OpenLegend(false);
                // The combo box follows the clicked row through the index just stored in the
                // model.
                _view.ComboSignal.SelectedIndex = _model.SelectedSignal;
            }
        }

        private void UpdateLegendValues()
        {
            int row;
            string text;

            if (_view == null)
                return;
            if (_model.IsLocked)
                return;

            var listViewLegend = _view.ListViewLegend;
            for (row = 0; row < listViewLegend.Items.Count; row++)
            {
                // With 3 signals and 2 arithmetic signals, rows 0–2 read Signals, rows 3–4 read
                // ArithmeticSignals[0] and [1], and the loop stops at row 5.
                if (row >= _model.Signals.Count + _model.ArithmeticSignals.Count) break;

                ListViewItem Item = listViewLegend.Items[row];

                if (row < _model.Signals.Count)
                {
                    var signal = _model.Signals[row];

                    text = signal.GetValueAsString(signal.MinValue);
                    // Assigning only on a difference leaves cells whose text already matches
                    // untouched.
                    if (Item.SubItems[5].Text != text)
                        Item.SubItems[5].Text = text;

                    text = signal.GetValueAsString(signal.MaxValue);
                    if (Item.SubItems[6].Text != text)
                        Item.SubItems[6].Text = text;

                    text = signal.GetValueAsString(signal.AlarmLimitLow);
                    if (Item.SubItems[11].Text != text)
                        Item.SubItems[11].Text = text;

                    text = signal.GetValueAsString(signal.AlarmLimitHigh);
                    if (Item.SubItems[12].Text != text)
                        Item.SubItems[12].Text = text;
                }
                else
                {
                    // Arithmetic rows show only min and max; their alarm cells are not updated.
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

        private void UpdateLegendUnits()
        {
            int row;

            if (_view == null)
                return;
            if (_model.IsLocked)
                return;

            var listViewLegend = _view.ListViewLegend;
            for (row = 0; row < listViewLegend.Items.Count; row++)
            {
                if (row >= _model.Signals.Count + _model.ArithmeticSignals.Count) break;

                ListViewItem Item = listViewLegend.Items[row];

                if (row < _model.Signals.Count)
                {
                    // string.Format renders a null Unit as an empty string, so the comparison
                    // never sees null.
                    var text = string.Format("{0}", _model.Signals[row].Unit);
                    if (Item.SubItems[3].Text != text)
                        Item.SubItems[3].Text = text;
                    continue;
                }

                // Arithmetic rows carry no unit, so any text in their unit column is cleared.
                if (!string.IsNullOrEmpty(Item.SubItems[3].Text))
                    Item.SubItems[3].Text = "";
            }
        }

        private void ListGetHitTest(Point client, ref int index, ref int kind)
        {
            int x;
            int y;

            if (_view == null)
                return;

            index = -1;
            kind = -1;
            var listViewLegend = _view.ListViewLegend;
            if (listViewLegend.Items.Count <= 0)
                return;

            // Only Y picks the row; X is fixed at 5 so a click in any column still finds the row
            // under it.
            var hitItem = listViewLegend.GetItemAt(5, client.Y);
            if (hitItem == null)
                return;

            for (x = 0; x < listViewLegend.Items.Count; x++)
            {
                var item = listViewLegend.Items[x];
                if (hitItem != item) continue;

                index = x;
                for (y = 0; y < item.SubItems.Count; y++)
                {
                    // The kind is the subitem whose bounds strictly contain X, e.g. X=130 in a
                    // cell spanning 100–160; a point exactly on a border matches neither neighbour
                    // and may leave kind at -1.
                    if (client.X <= item.SubItems[y].Bounds.Left) continue;
                    if (client.X >= item.SubItems[y].Bounds.Right) continue;

                    kind = y;
                }
            }
        }
    }
}
