/*
 * Converts the stored monitor data to a finer time level and pads the data with filler rows, each
 * job running on a worker thread behind a progress window. StartMonitorDataTimeLevelConverting
 * checks the requested level and the free disk space, then starts
 * MonitorDataTimeLevelConvertingThread, which calls ConvertMonitorDataTimeLevel. The converter
 * rewrites every temporary file per signal into timeLevelRatio new files, spills the full chunks
 * of the in-memory buffer into extra files and keeps the remainder in DataBuffer. It then updates
 * NumberOfFiles, DataBufferFillIndex and SampleInterval on the shared _model. The enlarging pair
 * works the same way, recording any exception on the model for the caller.
 */
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Spreads each stored value out by timeLevelRatio and fills the gaps with a fixed filler
        /// value. With SampleInterval 10 and LevelToConvertInto 2 the ratio is 5, so source value i
        /// lands at position 5i and positions 5i+1 to 5i+4 get the filler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConvertMonitorDataTimeLevel()
        {
            string newTemporaryPath = sr5hA0FheS();
            // Integer division; StartMonitorDataTimeLevelConverting only gets here when
            // LevelToConvertInto divides SampleInterval exactly.
            int timeLevelRatio = _model.MonitorSettings.SampleInterval / _model.LevelToConvertInto;
            // One writer is shared across all loops, so the previous output file is closed before
            // each new one is opened.
            BinaryWriter binaryWriter = null;
            GetProgressWindow().Progress = 0;

            for (int fileIndex = 0; fileIndex < _model.NumberOfFiles; fileIndex++)
            {
                for (int signalIndex = 0; signalIndex < _model.Signals.Count; signalIndex++)
                {
                    BinaryReader binaryReader = new BinaryReader((Stream)_fileSystem.File.Open(GenerateTxtFileName((string)_model.MonitorSettings.PathOfTemporaryFiles, fileIndex, signalIndex), FileMode.Open, FileAccess.Read));
                    int newFileCount = 0;
                    // Produces DataBufferLength times ratio output values but reads only on every
                    // ratio-th step, so exactly DataBufferLength doubles are read from each source
                    // file.
                    for (int j = 0; j < DataBufferLength * timeLevelRatio; j++)
                    {
                        if (j % DataBufferLength == 0)
                        {
                            if (binaryWriter != null)
                            {
                                binaryWriter.Close();
                                binaryWriter = null;
                            }
                            // Source file f becomes output files ratio*f to ratio*f+ratio-1 under
                            // the new path, keeping the original file order.
                            string fileName = GenerateTxtFileName(newTemporaryPath, timeLevelRatio * fileIndex + newFileCount, signalIndex);
                            newFileCount++;
                            binaryWriter = new BinaryWriter((Stream)_fileSystem.File.Open(fileName, FileMode.Create));
                        }

                        if (binaryWriter != null)
                        {
                            if (j % timeLevelRatio == 0)
                            {
                                double value = binaryReader.ReadDouble();
                                binaryWriter.Write(value);
                            }
                            else
                            {
                                binaryWriter.Write(1.122334455667789e17);
                            }
                        }

                        // Counts progress in source values read, so j/ratio is used rather than j.
                        GetProgressWindow().Progress = (int)(100d * (fileIndex * _model.Signals.Count * DataBufferLength + signalIndex * DataBufferLength + j / timeLevelRatio) / (_model.NumberOfFiles * _model.Signals.Count * DataBufferLength));
                    }
                    binaryReader.Close();
                }
            }

            if (binaryWriter != null)
            {
                binaryWriter.Close();
                binaryWriter = null;
            }

            g3hBuVtE1KrwR92DeVf(_model, newTemporaryPath);
            // Each source file turned into ratio files, e.g. 4 files at ratio 5 become 20.
            _model.NumberOfFiles = timeLevelRatio * _model.NumberOfFiles;

            double[][] doubleArray = new double[_model.Signals.Count][];
            for (int j = 0; j < _model.Signals.Count; j++)
            {
                doubleArray[j] = new double[DataBufferLength];

                for (int k = 0; k < DataBufferLength; k++)
                {
                    doubleArray[j][k] = 9.87654321e9;
                }
            }

            int addedFileCount = 0;
            for (int signalIndex = 0; signalIndex < _model.Signals.Count; signalIndex++)
            {
                // Reset for each signal so that every signal's spilled files start at the same
                // index, after the converted ones.
                addedFileCount = 0;
                for (int j = 0; j < _model.DataBufferFillIndex * timeLevelRatio; j++)
                {
                    if (j % DataBufferLength == 0)
                    {
                        if (binaryWriter != null)
                        {
                            binaryWriter.Close();
                            binaryWriter = null;
                        }
                        // Only a chunk that is at least a whole DataBufferLength long gets a file.
                        // With fill index 300, ratio 5 and buffer length 1000, j=0 opens a file
                        // for 1000 values, and at j=1000 only 500 remain, so the writer stays
                        // null.
                        if (_model.DataBufferFillIndex * timeLevelRatio - j >= DataBufferLength)
                        {
                            string fileName = GenerateTxtFileName((string)_model.MonitorSettings.PathOfTemporaryFiles, _model.NumberOfFiles + addedFileCount, signalIndex);
                            addedFileCount++;
                            binaryWriter = new BinaryWriter((Stream)_fileSystem.File.Open(fileName, FileMode.Create));
                        }
                    }

                    if (binaryWriter != null)
                    {
                        if (j % timeLevelRatio == 0)
                            binaryWriter.Write(((double[])((object[])_model.DataBuffer)[signalIndex])[j / timeLevelRatio]);
                        else
                            binaryWriter.Write(1.122334455667789e17);
                    }
                    else
                    {
                        // With no writer open, the tail goes into doubleArray at its position
                        // within the last chunk; untouched slots keep their preset value.
                        if (j % timeLevelRatio == 0)
                            doubleArray[signalIndex][j % DataBufferLength] = ((double[])((object[])_model.DataBuffer)[signalIndex])[j / timeLevelRatio];
                        else
                            doubleArray[signalIndex][j % DataBufferLength] = 1.122334455667789e17;
                    }
                }
            }

            // Read after the signal loop, so this is the spill count of the last signal; it equals
            // every other signal's count because each signal uses the same fill index.
            _model.NumberOfFiles = _model.NumberOfFiles + addedFileCount;

            if (binaryWriter != null)
            {
                binaryWriter.Close();
                binaryWriter = null;
            }

            for (int signalIndex = 0; signalIndex < _model.Signals.Count; signalIndex++)
            {
                for (int k = 0; k < DataBufferLength; k++)
                {
                    ((double[])((object[])_model.DataBuffer)[signalIndex])[k] = doubleArray[signalIndex][k];
                }
            }

            // Leaves only the tail that did not fill a file, e.g. 300*5 % 1000 = 500.
            _model.DataBufferFillIndex = _model.DataBufferFillIndex * timeLevelRatio % DataBufferLength;

            for (int signalIndex = 0; signalIndex < _model.Signals.Count; signalIndex++)
            {
                for (int k = 0; k < _model.DataBufferFillIndex; k++)
                {
                    ((double[])((object[])_model.DataBuffer)[signalIndex])[k] = doubleArray[signalIndex][k];
                }
            }

            // From here on the data is at the new level, so a repeat call with the same length
            // returns true without converting.
            _model.MonitorSettings.SampleInterval = _model.LevelToConvertInto;
            CuLhL0U0j2();
            FetchDataIntoDisplayBuffer(-1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void MonitorDataTimeLevelConvertingThread()
        {
            // Cleared first so that an exception recorded by an earlier run is not reported again.
            this._model.TimeLevelConvertingException = null;
            try
            {
                this.ConvertMonitorDataTimeLevel();
            }
            catch (ThreadAbortException ex)
            {
                // Returns before the sleep below; on other exceptions the error is stored on the
                // model and the sleep still runs.
                this._logger.Warn("abort monitor file converting thread");
                return;
            }
            catch (Exception ex)
            {
                this._logger.Warn("throw unexpected exception=" + (object)ex);
                this._model.TimeLevelConvertingException = ex;
            }
            Thread.Sleep(3000);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool StartMonitorDataTimeLevelConverting(int monitorDataLength)
        {
            // A coarser level than the current interval cannot be produced.
            if (monitorDataLength > _model.MonitorSettings.SampleInterval)
                return false;

            // Equal level: the data is already in the requested form, so the call succeeds without
            // work.
            if (monitorDataLength == _model.MonitorSettings.SampleInterval)
                return true;

            // The ratio must be a whole number, e.g. 10 to 2 is allowed but 10 to 3 is refused.
            if (_model.MonitorSettings.SampleInterval % monitorDataLength != 0)
                return false;

            // The converted files grow by the ratio, so the estimate is the current size times the
            // ratio, e.g. 200 MB at ratio 5 needs 1000 MB.
            double num = GetTotalSizeOfTemporaryFilesMB() * _model.MonitorSettings.SampleInterval / monitorDataLength;
            if (_model.MonitorSettings.GetFreeDiskSpaceForTemporaryFilesMB() - num < _model.MonitorSettings.MinimumFreeDiskSpace)
            {
                this._logger.Warn(GetLangString("Not Enough Disk Space") + ": " + GetLangString("Not Enough disk space to keep temporary file"));

                _messageWindowService.ShowDialog
                  (DialogType.Information, new DialogConfiguration
                    ((string)GetLangString("Not Enough Disk Space"), (string)GetLangString("Not Enough disk space to keep temporary file"),
                     new Guid("00000000-0000-0000-0000-000000000001"), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null));
                return false;
            }

            _model.LevelToConvertInto = monitorDataLength;
            // The worker handles ThreadAbortException by logging it and returning, and the Aborted
            // check below turns that into a false result.
            GetProgressWindow().AbortPossible = true;
            GetProgressWindow().InfoMessage = GetLangString("Converting temporary files") + "...";
            GetProgressWindow().ShowModeless(new ThreadStart(MonitorDataTimeLevelConvertingThread));
            if (GetProgressWindow().Aborted)
                return false;

            if (_model.FileConvertingException != null)
            {
                this._logger.Warn(GetLangString("File converting failed") + ": " + _model.FileConvertingException);

                _messageWindowService.ShowDialog
                  (DialogType.Information, new DialogConfiguration
                    ((string)GetLangString("File converting failed") + "\r\n" + (string)GetLangString("Unexpected exception") + ": " + _model.FileConvertingException,
                     (string)GetLangString("File Converting Failed"),
                     new Guid("00000000-0000-0000-0000-000000000002"), MessageBoxButton.OK, null, null, default(ContentDisplayMethod), null, null, null));
                return false;
            }

            // Runs only after a conversion that was neither aborted nor failed.
            NcFh5VdNO1(true, false);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnlargeMonitorData()
        {
            // One filler row with a value for each signal is stored repeatedly until the
            // measurement count is reached.
            double[] doubleArray = new double[_model.Signals.Count];
            for (int i = 0; i < _model.Signals.Count; i++)
                doubleArray[i] = 9.87654321E+09;

            GetProgressWindow().Progress = 0;
            // If the index already equals NumberOfMeasurements, totalCount is zero but the loop
            // body never runs, so there is no division by zero.
            int totalCount = _model.NumberOfMeasurements - GetMeasurementIndex();
            int addedCount = 0;
            // The loop ends only because StoreSignalValues advances GetMeasurementIndex(); a call
            // that did not advance it would keep this loop running.
            while (GetMeasurementIndex() < _model.NumberOfMeasurements)
            {
                StoreSignalValues(doubleArray, _model.Signals.Count, true);
                addedCount++;
                GetProgressWindow().Progress = (int)(100d * addedCount / totalCount);
            }
            GetProgressWindow().Progress = 100;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void MonitorDataEnlargingThread()
        {
            // Cleared before the run; an abort leaves it null, while any other exception is stored
            // here for the caller.
            this._model.DataEnlargingException = null;
            try
            {
                this.EnlargeMonitorData();
            }
            catch (ThreadAbortException ex)
            {
                this._logger.Warn("aborted monitor data enlarging thread");
            }
            catch (Exception ex)
            {
                this._logger.Warn("throw unexpected exception=" + (object)ex);
                this._model.DataEnlargingException = ex;
            }
        }
    }
}
