// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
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
        /// Handles a change of the show values checkbox.
        /// </summary>
        /// <param name="c">The checkbox.</param>
        /// <param name="e">The event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkBoxShowValues_CheckedChanged(object c, EventArgs e)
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

            this.UpdateValues();
            this._view.PanelValues.Refresh();
        }

        /// <summary>
        /// Handles a change of a signal color checkbox.
        /// </summary>
        /// <param name="c">The checkbox.</param>
        /// <param name="e">The event arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkBoxColor_CheckedChanged(object c, EventArgs e)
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

            CheckBox checkBox = (CheckBox)c;

            // Position pos indexes CheckBoxColor and CheckBoxControl over the combined signal and
            // arithmetic-signal range, in the same order as the legend rows.
            for (int pos = 0; pos < this._model.Signals.Count + this._model.ArithmeticSignals.Count; pos++)
            {
                if (checkBox != this._model.CheckBoxColor[pos])
                {
                    continue;
                }

                // Re-checking only re-enables the control checkbox. The control checkbox does not
                // become checked again here.
                if (checkBox.Checked)
                {
                    this._model.CheckBoxControl[pos].Enabled = true;
                    continue;
                }

                // When the unchecked signal holds the control selection, the selection is moved
                // forward, wrapping to 0, until a checked color box is found.
                if (this._model.ControlCheckedCheckBoxId == pos)
                {
                    // The loop is bounded by the signal count. If every color box is unchecked, it
                    // stops after one full cycle, leaving the selection on the last index it
                    // visited.
                    for (int step = 0; step < this._model.Signals.Count + this._model.ArithmeticSignals.Count; step++)
                    {
                        this._model.ControlCheckedCheckBoxId = this._model.ControlCheckedCheckBoxId + 1;

                        if (this._model.ControlCheckedCheckBoxId >= this._model.Signals.Count + this._model.ArithmeticSignals.Count)
                        {
                            this._model.ControlCheckedCheckBoxId = 0;
                        }

                        // The legend highlight follows the moved selection, so the selected sample
                        // line matches the control target.
                        this._model.SelectedSignal = this._model.ControlCheckedCheckBoxId;

                        if (this._model.CheckBoxColor[this._model.ControlCheckedCheckBoxId].Checked)
                        {
                            break;
                        }
                    }
                }

                // An unchecked signal cannot stay a control target. Its control box is cleared and
                // disabled.
                this._model.CheckBoxControl[pos].Checked = false;
                this._model.CheckBoxControl[pos].Enabled = false;
            }

            // The table is rebuilt before the panels are refreshed, so the graph, legend and scale
            // repaint from the updated state.
            this.UpdateTable();
            this._view.ChartCtrl.Refresh();
            this._view.ListViewLegend.Refresh();
            this._view.VertScaleLeft.Refresh();
        }

    }
}
