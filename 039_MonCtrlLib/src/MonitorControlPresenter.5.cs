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
        /// Thread start function for adding files
        /// </summary>
        /// -----------------------------------------------------------------------------------------
        protected void FileAddingThread()
        {
            // Clears any previous invalid-file state before this load attempt.
            _model.OnInvalidFile(null);

            try
            {
                U3BhmvuTiX();
            }
            catch (ThreadAbortException)
            {
                //beenden
                _logger.Error("Exception on FileAddingThread due to Thread Abort Exception. Exiting loop");
                return;
            }
            catch (Exception ex)
            {
                _logger.Error("Exception from  worker thread.Retyring to add folder. Exception: " + ex.Message);
                // Stores the exception so LoadFile can report it through InvalidFileException.
                _model.OnInvalidFile(ex);
            }

            // Runs on every path except thread abort, so a failed attempt still waits before the
            // worker may call again.
            Thread.Sleep(3000); //sleep for three secs to avoid continuous loop
        }

        /// -----------------------------------------------------------------------------------------
        /// <summary>
        /// reads the file and initializes the monitor controls
        /// </summary>
        /// <returns>false if file wasn't loaded; true if file was successfully loaded</returns>
        /// -----------------------------------------------------------------------------------------
        private bool LoadFile(string fileName)
        {
            _model.Read(fileName);

            GetProgressWindow().IsBusy = true;
            GetProgressWindow().StatusText = Application.Current.TryFindResource("LoadingFileStatus") as string;
            // The checks below read InvalidFileException and FileVersion right after starting the
            // worker, so they depend on what Read and the worker have set by this point.
            GetProgressWindow().StartWorker(new ThreadStart(FileAddingThread));

            if (_model.ReadingException == null)
            {
                if (_model.FileVersion == 1)
                {
                    _logger.Error(Application.Current.TryFindResource("FileWarningCaption") as string ?? "");

                    _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                        (string)Application.Current.FindResource("FileWarningCaption"),
                        (string)Application.Current.FindResource("FileWarningMessage"),
                        new Guid("{9E5CE70B-F9F1-44A2-9DE6-7FD97D0C8177}"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));
                }
            }
            else if ((string)_model.ReadingException.Data[1] == "Critical")
            {
                _logger.Error((string)_model.ReadingException.Data[0] + " - " + _model.ReadingException.Message);

                _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(
                    _model.ReadingException.Message,
                    (string)_model.ReadingException.Data[0],
                    new Guid("{69145ADA-5F9F-4738-AE52-342604B32FF7}"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));

                // Removes all signals so that nothing from the rejected file remains in the
                // display.
                _model.Signals.Clear();
                _model.ArithmeticSignals.Clear();
                Emnh2tFCPG();
                CuLhL0U0j2();
                return false;
            }
            else
            {
                _logger.Error((string)_model.ReadingException.Data[0] + " - " + _model.ReadingException.Message);

                _messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(
                    _model.ReadingException.Message,
                    (string)_model.ReadingException.Data[0],
                    new Guid("{3F2B8C41-7D0E-4A6B-9C15-2E8F4D7A6B90}"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));
            }

            // While the worker is still processing, the legend is not built and the caller
            // receives false.
            if (GetProgressWindow().IsProcessing)
                return false;

            InitLegend(false);
            OpenLegend(true);
            return true;
        }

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

            _model.DisplayBufferFillIndex = 0;

            //clear the buffer
            for (i = 0; i <= _model.DisplayBuffer.GetUpperBound(0); i++)
            {
                for (j = 0; j <= _model.DisplayBuffer.GetUpperBound(1); j++)
                {
                    // Every cell starts as the "no data" marker, so samples that M52hQJXQbU does
                    // not fill stay marked and propagate into the arithmetic rows.
                    _model.DisplayBuffer[i, j] = 9.87654321e+009;
                }
            }

            // Pending DataRequests are held back from the window. With SampleCount 5000 and 2
            // pending requests, lastIndex is 4997.
            if (_view.DataRequests.Count > 0)
                lastIndex = _model.SampleCount - 1 - _view.DataRequests.Count;
            else
                lastIndex = GetMeasurementIndex() - 1;

            // A single sample, or none, leaves the buffer fully marked as empty with
            // BufferPosition 0.
            if (lastIndex <= 0)
                return;

            // The window ends at lastIndex and covers at most DisplayLength samples, clamped at
            // the start of the data.
            firstIndex = lastIndex - _model.DisplayBufferLen + 1;
            if (firstIndex < 0)
                firstIndex = 0;

            //fill buffer with data
            M52hQJXQbU(firstIndex, lastIndex, signal);

            _model.DisplayBufferFillIndex = lastIndex - firstIndex;
            if (_model.DisplayBufferFillIndex >= _model.DisplayBufferLen)
                _model.DisplayBufferFillIndex = 0;

            _model.ValidLength = lastIndex - firstIndex + 1;

            // Arithmetic rows are only recomputed when all signals are fetched (-1). A
            // single-signal fetch leaves them holding the marker values written above.
            if (signal != -1)
                return;

            // arithmetic signals operate on two data channels
            for (n = 0; n < _model.ArithmeticSignals.Count; n++)
            {
                // If Signal1 or Signal2 is not found in Signals, the channel stays 0 and the first
                // channel's data is used. If a signal appears twice, the last match wins.
                var channel1 = 0;
                var channel2 = 0;

                for (m = 0; m < _model.Signals.Count; m++)
                {
                    if (_model.Signals[m] == _model.ArithmeticSignals[n].SignalA)
                        channel1 = m;
                    if (_model.Signals[m] == _model.ArithmeticSignals[n].SignalB)
                        channel2 = m;
                }

                // Arithmetic outputs are stored after all plain channels, so the buffer's first
                // dimension must hold Signals.Count + ArithmeticSignals.Count rows. With 3
                // signals, the second arithmetic signal (n = 1) goes to row 4.
                var index = _model.Signals.Count + n;

                for (i = 0; i < _model.DisplayBufferLen; i++)
                {
                    // set output to 9.87654321e+009 if the requested data is not available
                    if (_model.DisplayBuffer[channel1, i] == 9.87654321e+009 ||
                        _model.DisplayBuffer[channel2, i] == 9.87654321e+009)
                    {
                        _model.DisplayBuffer[index, i] = 9.87654321e+009;
                        continue;
                    }

                    if (_model.DisplayBuffer[channel1, i] == 1.122334455667789e+017 ||
                        _model.DisplayBuffer[channel2, i] == 1.122334455667789e+017)
                    {
                        _model.DisplayBuffer[index, i] = 1.122334455667789e+017;
                        continue;
                    }

                    op = _model.ArithmeticSignals[n].ArithmeticOper;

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
                            // Dividing by zero would give Infinity or NaN in double arithmetic.
                            // Here it is marked as unavailable instead.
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
