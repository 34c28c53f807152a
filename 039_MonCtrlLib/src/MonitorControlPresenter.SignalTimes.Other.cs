// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib {
    public partial class MonitorControlPresenter
    {
    /// <summary>
    /// Copies timing values into two parallel arrays indexed over regular signals followed by
    /// arithmetic signals. Both arrays must hold at least Signals.Count + ArithmeticSignals.Count
    /// entries, or the loop throws IndexOutOfRangeException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FillSignalTimes()
    {
        int ii; 
        // The bound is re-read on every pass, so both lists must not change size while the copy
        // runs.
        for (ii = 0; ii < _model.Signals.Count + _model.ArithmeticSignals.Count; ii++) 
        {
            if (ii < _model.Signals.Count)
            {
                _model.CentisecondsTime[ii] = _model.Signals[ii].CentisecondsTime;
                _model.Milliseconds[ii] = _model.Signals[ii].TransientTimeMilliseconds;
            }
            else
            {
                // Arithmetic signals take the slots after the regular ones, so the list index is
                // shifted back by Signals.Count. With 3 regular signals, slot 5 reads
                // ArithmeticSignals[2].
                _model.CentisecondsTime[ii] = _model.ArithmeticSignals[ii - _model.Signals.Count].CentisecondsTime;
                _model.Milliseconds[ii] = _model.ArithmeticSignals[ii - _model.Signals.Count].TransientTimeMilliseconds;
            }
        }
    }

    }
}
