/*
 * Fills the model's display buffer with monitor samples for a partial presenter class.
 * AddArithmeticSignalsData writes one row of signal values, plus each arithmetic signal derived
 * from two of them, into the next column of a circular display buffer. ReadHardDiskMonitoringData
 * instead refills it for a range of positions, reading earlier batches from per-batch, per-signal
 * binary files and the current batch from the in-memory data buffer. Both apply each signal's bit
 * mask but leave the two special values unmasked. GenerateTxtFileName names the files the reader
 * opens, and the measurement index combines the batch count with the position inside the current
 * batch.
 */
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
        /// Reads the stored values of one signal (or of all signals for index -1) between two data positions,
        /// either from the data files of finished batches or from the data buffer, into the data array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadHardDiskMonitoringData(int firstDataPosition, int lastDataPosition, int signalIndex)
        {
            // The reader lives outside both loops so it stays open across positions of one batch;
            // it is closed and replaced whenever the signal or batch changes.
            BinaryReader? binaryReader = null;
            double dataValue = 0d;
            try
            {
                for (int iSignal = 0; iSignal < this._model.Signals.Count; iSignal++)
                {
                    // An index of -1 selects every signal; any other index processes only that
                    // row.
                    if (signalIndex != -1 && iSignal != signalIndex)
                    {
                        continue;
                    }
                    // Each signal has its own files, so a reader left open by the previous signal
                    // must not be reused.
                    if (binaryReader is not null)
                    {
                        binaryReader.Close();
                        binaryReader = null;
                    }
                    int dataIndex = 0;
                    // Integer division rounds the start down to a batch boundary so the first
                    // iteration opens the right file. With a buffer length of 1000 and
                    // firstDataPosition 2500, position starts at 2000, batch 2 is opened and 500
                    // values are skipped.
                    int position = DataBufferLength * (firstDataPosition / DataBufferLength);
                    while (position <= lastDataPosition)
                    {
                        // The source is chosen only at a batch boundary; between boundaries
                        // reading continues from the same reader or buffer.
                        if (position % DataBufferLength == 0)
                        {
                            if (binaryReader is not null)
                            {
                                binaryReader.Close();
                                binaryReader = null;
                            }
                            int indexDataBatch = position / DataBufferLength;
                            // Batches below IndexMeasurement come from their files; the current
                            // batch leaves the reader null and is read from the data buffer.
                            if (indexDataBatch < this._model.IndexMeasurement)
                            {
                                binaryReader = new BinaryReader(File.Open(GenerateTxtFileName(this._model.FileName, indexDataBatch, iSignal), FileMode.Open, FileAccess.Read));
                            }
                        }
                        if (binaryReader is not null)
                        {
                            // A file can only be read in sequence, so values before the range are
                            // read and discarded one by one.
                            if (position < firstDataPosition)
                            {
                                binaryReader.ReadDouble();
                                position++;
                                continue;
                            }
                            dataValue = binaryReader.ReadDouble();
                        }
                        else
                        {
                            // The buffer is indexed directly, so the position can jump straight to
                            // the start of the range.
                            if (position < firstDataPosition)
                            {
                                position = firstDataPosition;
                            }
                            dataValue = this._model.DataBuffer[iSignal][position % DataBufferLength];
                        }

                        // Values pass unchanged if the mask keeps all bits or the value equals one
                        // of the two special values; otherwise it is truncated to uint and masked,
                        // so 13.0 with mask 4 stores 4.
                        if (this._model.Signals[iSignal].Mask == uint.MaxValue
                            || dataValue == 9.87654321e+09
                            || dataValue == 1.122334455667789e+17)
                        {
                            this._model.DisplayBuffer[iSignal, dataIndex] = dataValue;
                        }
                        else
                        {
                            uint data = (uint)dataValue & this._model.Signals[iSignal].Mask;
                            this._model.DisplayBuffer[iSignal, dataIndex] = data;
                        }
                        // dataIndex starts at column 0 for every signal, independent of the
                        // absolute position.
                        dataIndex++;
                        position++;
                    }
                }
                // Only the reader left open after the last signal still needs closing here.
                if (binaryReader is null)
                {
                    return;
                }
                binaryReader.Close();
            }
            catch (Exception exception)
            {
                // Any failure, such as a batch file that cannot be opened, is logged and shown in
                // an error dialog with the exception message; the display buffer is then only
                // partly filled.
                this._logger.Error(string.Concat(GetLangString(""), "", exception.Message));
                this._messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(string.Concat(new[] { GetLangString(""), "", GetLangString(""), "", exception.Message }), GetLangString(""), Guid.Empty, MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null));
            }
        }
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
            // Without a view nothing is stored and neither the fill index nor the counter changes.
            if (this._view == null)
            {
                return;
            }
            // New values are only stored while running, so the index and count do not advance
            // otherwise.
            if (this._model.MonitorState != MonitorState.running)
            {
                return;
            }

            // The column is advanced before writing, so the fill index points at the newest
            // column. With DisplayBufferLen 500, index 499 becomes 500, wraps to 0, and the new
            // values overwrite the oldest column.
            this._model.DisplayBufferFillIndex++;
            if (this._model.DisplayBufferFillIndex >= this._model.DisplayBufferLen)
            {
                this._model.DisplayBufferFillIndex = 0;
            }
            // The counter stops at the buffer length, so after wrapping it still tells how many
            // columns hold data.
            if (this._model.DisplayBufferDataCounter < this._model.DisplayBufferLen)
            {
                this._model.DisplayBufferDataCounter++;
            }

            // A data array with fewer valid values than signals leaves the rows of the remaining
            // signals in this column untouched.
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
                // Arithmetic signals occupy the display rows after all physical signals, in the
                // order of the arithmetic signal list.
                int row = this._model.Signals.Count + startIndexArithmeticSignals;
                if (row > this._model.DisplayBuffer.GetLength(0))
                {
                    return;
                }
                indexSignal1 = 0;
                indexSignal2 = 0;
                // Operands are found by comparing signal objects; if several entries match, the
                // last one wins.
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

                // A special value in either operand becomes the result, the first special value
                // taking precedence when both occur.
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

                // Operands come from the raw data array, not from the masked values stored above.
                argument1 = data[indexSignal1];
                argument2 = data[indexSignal2];
                op = this._model.ArithmeticSignals[startIndexArithmeticSignals].ArithmeticOper;
                // An operator without a case below writes nothing, leaving the previous contents
                // of this cell.
                switch (op)
                {
                    case ArithmeticOperator.Operator.DIV:
                        // Division by zero stores the first special value instead of producing an
                        // infinity or NaN.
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
        /// <summary>
        /// Gives the absolute sample position as IndexMeasurement full buffers plus the position
        /// inside the current batch; with a buffer length of 1000, measurement 3 and batch index
        /// 250 it returns 3250.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetMeasurementIndex()
        {
            return this._model.IndexMeasurement * DataBufferLength + this._model.IndexCurrentDataBatch;
        }
        /// <summary>
        /// Multiplies the sample interval by the absolute sample position and divides by one
        /// million, which yields seconds when the interval is in microseconds; 500 × 3250 / 1e6
        /// gives 1.625.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetMeasurementTimeInSeconds()
        {
            return this._model.MonitorSettings.SampleInterval * this.GetMeasurementIndex() / 1e+06;
        }
        /// <summary>
        /// Builds the name of the file holding one batch of one signal by joining the base name,
        /// batch index and signal index with fixed strings between them; ReadHardDiskMonitoringData
        /// opens files by this name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GenerateTxtFileName(string fileName, int indexDataBatch, int iSignal)
        {
            return string.Concat(new[] { fileName, "", indexDataBatch.ToString(), "", iSignal.ToString(), "" });
        }
        /// <summary>
        /// Checks whether the path lies in the data directory and its file name has at least 16 characters,
        /// consisting of digits and underscores only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsMeasurementFileName(string c)
        {
            int startOfFileName;
            char first;
            if (!c.StartsWith(_model.MonitorSettings.PathOfTemporaryFiles))
            {
                return false;
            }
            // The distance from the last backslash is the name length plus one, so at least 17
            // requires 16 name characters; a backslash at index 10 in a 27-character path leaves
            // exactly 16. Without a backslash LastIndexOf gives -1 and the whole string is checked
            // as the name.
            if (c.Length - c.LastIndexOf('\\') < 17)
            {
                return false;
            }
            startOfFileName = c.LastIndexOf('\\') + 1;
            // Every remaining character must be a digit or an underscore; any other character
            // rejects the path.
            while (startOfFileName < c.Length)
            {
                first = c[startOfFileName];
                if ((first < '0' || first > '9') && first != '_')
                {
                    return false;
                }
                startOfFileName++;
            }
            return true;
        }
    }
}
