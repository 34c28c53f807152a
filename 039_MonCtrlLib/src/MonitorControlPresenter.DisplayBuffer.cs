/*
 * Fills the model's display buffer with the newest window of stored samples and, when every signal
 * is requested (signal -1), computes the arithmetic rows from pairs of measured rows. Every cell
 * is first set to the no-data marker. The window is then sized from GetMeasurementIndex and filled
 * by ReadHardDiskMonitoringData. After that the fill index and ValidLength are set. All state is
 * shared through _model.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    /// --------------------------------------------------------------------------------------------
    /// <summary>
    /// This the main class for real-time signal monitoring
    /// </summary>
    /// --------------------------------------------------------------------------------------------
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {


        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// gets the data in the buffer
        /// </summary>
        /// -----------------------------------------------------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FetchDataIntoDisplayBuffer(int signal)
        {
            int i, j;
            int firstIndex, lastIndex;
            int n, m;
            ArithmeticOperator.Operator op;

            //Make sure we are in an operational state
            if (_view == null)
               return;

            // Reset before the early returns so that leaving with no data also leaves the fill
            // index at zero.
            _model.DisplayBufferFillIndex = 0;

            //clear the buffer
            for (i = 0; i <= _model.DisplayBuffer.GetUpperBound(0); i++)
            {
                // GetUpperBound covers every row and column actually allocated, including
                // arithmetic rows and any columns past DisplayBufferLen.
                for (j = 0; j <= _model.DisplayBuffer.GetUpperBound(1); j++)
                {
                    // Every cell starts as the "no data" marker, so samples that ReadHardDiskMonitoringData does
                    // not fill stay marked and propagate into the arithmetic rows.
                    _model.DisplayBuffer[i, j] = 9.87654321e+009;
                }
            }

            // The window ends at the newest measured sample.
            lastIndex = GetMeasurementIndex() - 1;

            // With zero or one counted measurement, nothing is read: the buffer stays all markers
            // and ValidLength keeps its previous value.
            if (lastIndex <= 0)
                return;

            // Example: lastIndex 1500 and DisplayBufferLen 1000 give firstIndex 501, so 1000
            // samples. With lastIndex 300, the start clamps to 0, giving 301 samples.
            firstIndex = lastIndex - _model.DisplayBufferLen + 1;
            if (firstIndex < 0)
                firstIndex = 0;

            //fill buffer with data
            ReadHardDiskMonitoringData(firstIndex, lastIndex, signal);

            // Offset of the newest sample inside the window: 999 and 300 in the examples above.
            _model.DisplayBufferFillIndex = lastIndex - firstIndex;
            if (_model.DisplayBufferFillIndex >= _model.DisplayBufferLen)
                _model.DisplayBufferFillIndex = 0;

            // Sample count of the window: 1000 or 301 in the examples.
            _model.ValidLength = lastIndex - firstIndex + 1;

            // A specific signal index fills only that data, so the arithmetic rows are derived
            // only when all signals are requested.
            if (signal != -1)
                return;

            // arithmetic signals operate on two data channels
            for (n = 0; n < _model.ArithmeticSignals.Count; n++)
            {
                var channel1 = 0;
                var channel2 = 0;

                // Matching is by equality. If a signal occurs twice, the last match wins, and an
                // unmatched operand stays on row 0.
                for (m = 0; m < _model.Signals.Count; m++)
                {
                    if (_model.Signals[m] == _model.ArithmeticSignals[n].SignalA)
                        channel1 = m;
                    if (_model.Signals[m] == _model.ArithmeticSignals[n].SignalB)
                        channel2 = m;
                }

                // Arithmetic results sit after the measured rows, so the buffer needs
                // Signals.Count plus ArithmeticSignals.Count rows.
                var index = _model.Signals.Count + n;

                // Runs over the whole DisplayBufferLen, not ValidLength. Unfilled columns hold the
                // marker and therefore yield the marker.
                for (i = 0; i < _model.DisplayBufferLen; i++)
                {
                    // set output to 9.87654321e+009 if the requested data is not available
                    if (_model.DisplayBuffer[channel1, i] == 9.87654321e+009 ||
                        _model.DisplayBuffer[channel2, i] == 9.87654321e+009)
                    {
                        _model.DisplayBuffer[index, i] = 9.87654321e+009;
                        continue;
                    }

                    // The second marker value also propagates unchanged. The no-data check runs
                    // first, so it wins when both appear.
                    if (_model.DisplayBuffer[channel1, i] == 1.122334455667789e+017 ||
                        _model.DisplayBuffer[channel2, i] == 1.122334455667789e+017)
                    {
                        _model.DisplayBuffer[index, i] = 1.122334455667789e+017;
                        continue;
                    }

                    op = _model.ArithmeticSignals[n].ArithmeticOper;

                    // An operator without a case leaves the cell at the marker set during
                    // clearing.
                    switch (op)
                    {
                        case ArithmeticOperator.Operator.ADD:
                            _model.DisplayBuffer[index, i] =
                                _model.DisplayBuffer[channel1, i] + _model.DisplayBuffer[channel2, i];
                            break;
                        case ArithmeticOperator.Operator.MUL:
                            _model.DisplayBuffer[index, i] =
                                _model.DisplayBuffer[channel1, i] * _model.DisplayBuffer[channel2, i];
                            break;
                        case ArithmeticOperator.Operator.DIV:
                            // A zero divisor yields the no-data marker rather than infinity or
                            // NaN.
                            if (_model.DisplayBuffer[channel2, i] != 0)
                            {
                                _model.DisplayBuffer[index, i] =
                                    _model.DisplayBuffer[channel1, i] / _model.DisplayBuffer[channel2, i];
                            }
                            else
                            {
                                _model.DisplayBuffer[index, i] = 9.87654321e+009;
                            }
                            break;
                        case ArithmeticOperator.Operator.SUB:
                            _model.DisplayBuffer[index, i] =
                                _model.DisplayBuffer[channel1, i] - _model.DisplayBuffer[channel2, i];
                            break;
                    }
                }
            }
        }
    }
}
