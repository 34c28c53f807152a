// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>  
        /// Stores the values of the physical signals and of the arithmetical signals into the data array.  
        /// </summary>  
        /// <param name="data"> Values of signals. Number of elements == physical number of signals. </param>  
        /// <param name="numberOfValues">Number of valid elements within the data array.</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddArithmeticSignalsData(double[] data, int numberOfValues)
        {
            int startIndexArithmeticSignals;
            uint bitMask;
            int indexSignal1;
            int indexSignal2;
            double argument1;
            double argument2;
            ArithmeticOperator.Operator op;
            if (this._view == null)
            {
                return;
            }
            // New values are only stored while running without errors, so the index and count do
            // not advance otherwise.
            if (this._model.ErrorState != ErrorState.noError
                || this._view.Plot.ErrorCount != 0
                || this._model.MonitorState != MonitorState.running)
            {
                return;
            }

            // The data array is used as a ring: the index is advanced before writing and wraps to
            // 0 at DataLength.
            this._model.DisplayBufferFillIndex++;
            if (this._model.DisplayBufferFillIndex >= this._model.DisplayBufferLen)
            {
                this._model.DisplayBufferFillIndex = 0;
            }
            // ValidDataCount grows until the ring is full and then stays at DataLength.
            if (this._model.DisplayBufferDataCounter < this._model.DisplayBufferLen)
            {
                this._model.DisplayBufferDataCounter++;
            }

            for (int iSignal = 0; iSignal < numberOfValues && iSignal < this._model.Signals.Count && iSignal <= this._model.DisplayBuffer.GetLength(0); iSignal++)
            {
                if (this._model.Signals[iSignal].Mask == uint.MaxValue
                    || data[iSignal] == 9.87654321e+09
                    || data[iSignal] == 1.122334455667789e+17)
                {
                    this._model.DisplayBuffer[iSignal, this._model.DisplayBufferFillIndex] = data[iSignal];
                }
                else
                {
                    bitMask = (uint)data[iSignal] & this._model.Signals[iSignal].Mask;
                    this._model.DisplayBuffer[iSignal, this._model.DisplayBufferFillIndex] = bitMask;
                }
            }

            for (startIndexArithmeticSignals = 0; startIndexArithmeticSignals < this._model.ArithmeticSignals.Count; startIndexArithmeticSignals++)
            {
                // Arithmetic signals occupy the rows after the physical signals, in the order of
                // ArithmeticSignals.
                int row = this._model.Signals.Count + startIndexArithmeticSignals;
                if (row > this._model.DisplayBuffer.GetLength(0))
                {
                    return;
                }
                indexSignal1 = 0;
                indexSignal2 = 0;
                // An operand not found among the signals keeps index 0, so the first signal is
                // used in its place; when a signal occurs twice, the last match wins.
                for (int iSignal = 0; iSignal < this._model.Signals.Count; iSignal++)
                {
                    if (this._model.Signals[iSignal] == this._model.ArithmeticSignals[startIndexArithmeticSignals].SignalA)
                    {
                        indexSignal1 = iSignal;
                    }
                    if (this._model.Signals[iSignal] == this._model.ArithmeticSignals[startIndexArithmeticSignals].SignalB)
                    {
                        indexSignal2 = iSignal;
                    }
                }

                // A marker value in either operand is passed on to the result instead of being
                // computed with.
                if (data[indexSignal1] == 9.87654321e+09 || data[indexSignal2] == 9.87654321e+09)
                {
                    this._model.DisplayBuffer[row, this._model.DisplayBufferFillIndex] = 9.87654321e+09;
                    continue;
                }
                if (data[indexSignal1] == 1.122334455667789e+17 || data[indexSignal2] == 1.122334455667789e+17)
                {
                    this._model.DisplayBuffer[row, this._model.DisplayBufferFillIndex] = 1.122334455667789e+17;
                    continue;
                }

                argument1 = data[indexSignal1];
                argument2 = data[indexSignal2];
                op = this._model.ArithmeticSignals[startIndexArithmeticSignals].ArithmeticOper;
                switch (op)
                {
                    case ArithmeticOperator.Operator.DIV:
                        // Division by zero yields the same marker value as an operand that carries
                        // it.
                        if (argument2 != 0d)
                        {
                            this._model.DisplayBuffer[row, this._model.DisplayBufferFillIndex] = argument1 / argument2;
                        }
                        else
                        {
                            this._model.DisplayBuffer[row, this._model.DisplayBufferFillIndex] = 9.87654321e+09;
                        }
                        break;

                    case ArithmeticOperator.Operator.SUB:
                        this._model.DisplayBuffer[row, this._model.DisplayBufferFillIndex] = argument1 - argument2;
                        break;

                    case ArithmeticOperator.Operator.ADD:
                        this._model.DisplayBuffer[row, this._model.DisplayBufferFillIndex] = argument1 + argument2;
                        break;
                    case ArithmeticOperator.Operator.MUL:
                        this._model.DisplayBuffer[row, this._model.DisplayBufferFillIndex] = argument1 * argument2;
                        break;
                }
            }
        }

    }
}
