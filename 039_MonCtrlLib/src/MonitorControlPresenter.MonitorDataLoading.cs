/*
 * Loads a saved monitor recording into the presenter's model and reports progress through the
 * shared progress window. ReadMonitorDataFile matches the model's data cycles and buffer length to
 * the file's data count and runs the enlarging backup through BackupCurMonitor. It then loads the
 * file directly, or a temporary converted copy when the file holds more cycles than the model.
 * MonitorDataLoadingThread parses a versioned binary layout in order: header, signal records,
 * arithmetic signal records, then each loaded signal's samples, which it splits into per-buffer
 * backup files and one in-memory buffer. It caps new signals at the model's maximum, and it
 * reports load failures and the cap by throwing exceptions whose Data entries name a message
 * window kind and ID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Core.Lib.UserControls.MessageWindowServices;

// ReSharper disable InconsistentNaming
#pragma warning disable CA1416
namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Stores the requested buffer length in the model, then runs MonitorDataEnlargingThread
        /// under the progress window with aborting allowed. Returns false on abort or when
        /// _model.DataEnlargingException is set, in which case the exception is logged and shown in
        /// an error dialog; returns true otherwise. NewDataBufferLength is set before the window
        /// starts the work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool BackupCurMonitor(int newDataBufferLen)
        {
            _model.NewDataBufferLength = newDataBufferLen;
            GetProgressWindow().AbortPossible = true;
            GetProgressWindow().InfoMessage = "Enlarging monitor data...";

            // Start long running process in background thread
            GetProgressWindow().ShowModeless(new ThreadStart(MonitorDataEnlargingThread));

            // Abort is checked before the exception, so an aborted run returns false without an
            // error dialog even if an exception was recorded.
            if (GetProgressWindow().Aborted)
                return false;

            if (_model.DataEnlargingException == null)
                return true;

            _logger.Error($"MonitorControlPresenter.BackupCurMonitor: {_model.DataEnlargingException}");
            _messageWindowService.ShowDialog(DialogType.Error,
                new DialogConfiguration(
                    $"Exception:\nEnlarging monitor data threw an exception: {_model.DataEnlargingException}",
                    "msgWindowHeader",
                    new Guid("3F2C7A1E-5B64-4D8A-9C0E-7A1B2D3C4E5F")));
            return false;
        }

        /// <summary>
        /// Returns true only when the data count is nonzero, any cycle resize and the backup
        /// succeed, any conversion succeeds, and LoadMonitorDataFile succeeds on the original file
        /// or on its converted temporary copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadMonitorDataFile(string monitorName)
        {
            // GetMonitorDataCount gives the number of data cycles in the file and, through the out
            // parameter, its buffer length; a count of zero ends the read with false before
            // anything in the model changes.
            var dataCount = GetMonitorDataCount(monitorName, out var newDataBufferLen);
            if (dataCount == 0)
                return false;

            // loadedCount is the smaller of the file's and the model's cycle counts. The model
            // list is shrunk to it only when the file has fewer cycles, e.g. 3 file cycles with 5
            // model cycles resizes to 3.
            var loadedCount = Math.Min(dataCount, _model.DataCycles.Count);
            if (loadedCount != _model.DataCycles.Count && !ResizeDataCycles(loadedCount))
                return false;

            // When the file has more cycles than the model, the buffer length grows in proportion
            // so the same samples fit the fewer cycles: 1000 × 6 / 4 = 1500 for 6 file cycles and
            // 4 model cycles. Multiplying before dividing avoids losing the fraction early.
            if (dataCount > loadedCount)
                newDataBufferLen = newDataBufferLen * dataCount / loadedCount;

            if (!BackupCurMonitor(newDataBufferLen))
                return false;

            var fileToLoad = monitorName;
            var tempPath = "";
            var retVal = true;

            // Only in the larger-file case is the data converted into a temporary file. Otherwise
            // the original file is loaded directly and tempPath stays empty, which also skips the
            // cleanup below.
            if (dataCount > _model.DataCycles.Count)
            {
                try
                {
                    tempPath = _fileSystem.Path.GetTempFileName();
                }
                catch (Exception e)
                {
                    _logger.Error($"MonitorControlPresenter.ReadMonitorDataFile: {e}");
                    _messageWindowService.ShowDialog(DialogType.Error,
                        new DialogConfiguration("Error", "Exception:\nGetting monitor name threw an exception.",
                            new Guid("B96C24EB-E904-40FF-A93C-0CC4960246B8")));
                    return false;
                }

                // A failed conversion leaves retVal false, which skips the load but still reaches
                // the temp file cleanup.
                retVal = ConvertMonitorDataFile(monitorName, tempPath, dataCount);
                fileToLoad = tempPath;
            }

            if (retVal)
            {
                // monitorName, not the temp path, is recorded in FilesOnMonitor, and it is
                // recorded whatever LoadMonitorDataFile returns.
                retVal = LoadMonitorDataFile(fileToLoad);
                _model.FilesOnMonitor.Add(monitorName);
            }

            // The temp file is deleted on every path that created it; a failed delete is only
            // logged and does not change the result.
            if (!string.IsNullOrEmpty(tempPath))
            {
                try
                {
                    _fileSystem.File.Delete(tempPath);
                }
                catch (Exception e)
                {
                    _logger.Error($"MonitorControlPresenter.ReadMonitorDataFile, deleting {tempPath}: {e}");
                }
            }

            return retVal;
        }

        /// <summary>
        /// Parses the file named by _model.NameOfFileToRead and appends its signals, arithmetic
        /// signals and sample data to the model. LoadStatus is reset to 0 and set to 1 only when
        /// the version string is not accepted. Other failures and the signal limit are reported by
        /// throwing, not by a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MonitorDataLoadingThread()
        {
            var newBackup = false;
            var nbSigsToLoad = 0;
            int j;

            _model.LoadStatus = 0;

            try
            {
                GetProgressWindow().Progress = 0;

                // The reader is disposed on every exit, including the early return for an
                // unaccepted version and any exception.
                using (var header = new BinaryReader(File.Open(_model.NameOfFileToRead, FileMode.Open, FileAccess.Read)))
                {
                    var futurMajorMinReq = header.ReadString();

                    // The accepted versions share one layout except for the port names that only
                    // 2.6 and 2.7 records carry.
                    switch (futurMajorMinReq.Trim())
                    {
                        case "2.2":
                        case "2.3":
                        case "2.4":
                        case "2.5":
                        case "2.8":
                        case "2.6":
                        case "2.7":
                            break;
                        default:
                            _model.LoadStatus = 1;
                            return;
                    }

                    // After the version come the sample count, a timestamp that is read and
                    // discarded, the signal count, the arithmetic signal count and one more Int32
                    // that is skipped. Every read is needed to keep the stream aligned for the
                    // records that follow.
                    var nbSamples = header.ReadInt32();
                    DateTime.FromBinary(header.ReadInt64());
                    var nbSigs = header.ReadInt32();
                    var nbArithmSigs = header.ReadInt32();
                    header.ReadInt32();

                    nbSigsToLoad = nbSigs;

                    // The limit counts existing signals and arithmetic signals plus both counts
                    // from the file. Example: limit 32, 20 signals and 4 arithmetic signals
                    // present, file with 10 and 2 gives 36 > 32, so room is 32 − 24 = 8 and only
                    // the first 8 file signals are loaded. With no room left, nbSigsToLoad becomes
                    // 0.
                    int maxSignal = _model.Signals.Count + _model.ArithmeticSignals.Count + nbSigs + nbArithmSigs;

                    if (maxSignal > _model.MaxNumberOfSignals)
                    {
                        newBackup = true;

                        var maximumNbSignalSupported = _model.MaxNumberOfSignals - _model.Signals.Count - _model.ArithmeticSignals.Count;

                        if (maximumNbSignalSupported < 1)
                        {
                            nbSigsToLoad = 0;
                        }
                        else
                        {
                            nbSigsToLoad = maximumNbSignalSupported;
                        }
                    }

                    // When the limit is hit with no room, the whole body is skipped: no records or
                    // samples are read and nothing is added.
                    if (!newBackup || nbSigsToLoad > 0)
                    {
                        // offset is the model index of the first signal appended from this file;
                        // the arithmetic records' file-relative parent indexes are shifted by it.
                        var offset = _model.Signals.Count;

                        // Read signal info
                        for (var i = 0; i < nbSigs; i++)
                        {
                            // Every record is read in full even when the signal will be dropped,
                            // so the reader ends up at the next record. The color is stored as the
                            // decimal text of an ARGB int.
                            var name = header.ReadString();
                            var cellI = header.ReadInt32();
                            var cellJ = header.ReadInt32();
                            var pattern = header.ReadString();
                            var format = (DisplayFormat)header.ReadInt32();
                            var color = Color.FromArgb(int.Parse(header.ReadString()));
                            var style = (DashStyle)header.ReadInt32();
                            var weight = (float)header.ReadDouble();
                            var yScaleFactor = header.ReadDouble();
                            var yOffset = header.ReadDouble();
                            var yMin = header.ReadDouble();
                            var yMax = header.ReadDouble();
                            var postChange = header.ReadString();

                            List<string> signalPortsNames = null;
                            int portsCount = 0;

                            // Only 2.6 and 2.7 records carry a port count followed by that many
                            // port name strings; a count of 0 or less yields an empty list.
                            if (futurMajorMinReq == "2.6" || futurMajorMinReq == "2.7")
                            {
                                signalPortsNames = new List<string>();
                                portsCount = header.ReadInt32();

                                if (portsCount > 0)
                                {
                                    for (int k = 0; k < portsCount; k++)
                                    {
                                        string portItem = header.ReadString();
                                        signalPortsNames.Add(portItem);
                                    }
                                }
                            }

                            // Signals at file positions nbSigsToLoad and beyond are read but not
                            // added.
                            if (i < nbSigsToLoad)
                            {
                                var signal = new Signal(name, 0.0d, 0.0d, null, _messageWindowService)
                                {
                                    CellI = cellI,
                                    CellJ = cellJ,
                                    Pattern = pattern,
                                    Format = format,
                                };
                                signal.SignalPen.Color = color;
                                signal.SignalPen.DashStyle = style;
                                signal.SignalPen.Width = weight;
                                signal.YScaleFactor = yScaleFactor;
                                signal.YOffset = yOffset;
                                signal.YMin = yMin;
                                signal.YMax = yMax;
                                signal.PostChange = postChange;
                                if (futurMajorMinReq == "2.6" || futurMajorMinReq == "2.7")
                                    signal.BitNames = signalPortsNames;

                                _model.Signals.Add(signal);
                            }
                        }

                        // Read ArithmeticSignal info
                        for (var i = 0; i < nbArithmSigs; i++)
                        {
                            var arithmSig = new ArithmeticSignal(_messageWindowService)
                            {
                                Name = header.ReadString()
                            };

                            // A parent among the file signals left out at the limit stays unset.
                            var signalIndex = header.ReadInt32();  // First signal index
                            // A file index maps to the model as index + offset, e.g. offset 20 and
                            // index 3 give Signals[23].
                            if (signalIndex < nbSigsToLoad)
                                arithmSig.SignalA = _model.Signals[signalIndex + offset];

                            signalIndex = header.ReadInt32(); // Second signal index
                            if (signalIndex < nbSigsToLoad)
                                arithmSig.SignalB = _model.Signals[signalIndex + offset];

                            // The operator text is matched against the enum member names. ADD, SUB
                            // and DIV are recognized explicitly; any other text, including MUL,
                            // becomes MUL.
                            var ArithmeticOpString = header.ReadString();

                            if (ArithmeticOpString == ArithmeticOperator.Operator.ADD.ToString())
                            {
                                arithmSig.ArithmeticOpSign = ArithmeticOperator.Operator.ADD;
                            }
                            else if (ArithmeticOpString == ArithmeticOperator.Operator.SUB.ToString())
                            {
                                arithmSig.ArithmeticOpSign = ArithmeticOperator.Operator.SUB;
                            }
                            else if (ArithmeticOpString == ArithmeticOperator.Operator.DIV.ToString())
                            {
                                arithmSig.ArithmeticOpSign = ArithmeticOperator.Operator.DIV;
                            }
                            else
                            {
                                arithmSig.ArithmeticOpSign = ArithmeticOperator.Operator.MUL;
                            }

                            arithmSig.SignalPen.Color = Color.FromArgb(int.Parse(header.ReadString()));
                            arithmSig.SignalPen.DashStyle = (DashStyle)header.ReadInt32();
                            arithmSig.SignalPen.Width = (float)header.ReadDouble();
                            arithmSig.YScaleFactor = header.ReadDouble();
                            arithmSig.YOffset = header.ReadDouble();
                            // Arithmetic records store YMax before YMin, the reverse of the order
                            // in plain signal records.
                            arithmSig.YMax = header.ReadDouble();
                            arithmSig.YMin = header.ReadDouble();

                            // Read but not added when a parent was not loaded.
                            if (arithmSig.SignalA != null && arithmSig.SignalB != null)
                                _model.ArithmeticSignals.Add(arithmSig);
                        }

                        // Integer division gives the number of completely filled buffers, e.g.
                        // 2500 samples with DataBufferLength 1000 gives 2 full buffers and 500
                        // remaining samples.
                        int nbBackupFiles = nbSamples / DataBufferLength;

                        // Read data file contents
                        for (j = 0; j < nbSigsToLoad; j++)
                        {
                            // Progress runs from 0 to just under 100 over the loaded signals, e.g.
                            // j = 3 of 8 gives 37. It is set to 100 after the loop.
                            GetProgressWindow().Progress = (int)(100d * j / nbSigsToLoad);

                            // Samples are stored signal by signal: all nbSamples values of one
                            // signal come before the next signal's. File signal j maps to model
                            // index Signals.Count − nbSigsToLoad + j, counting back from the end
                            // of the list. Each full buffer goes to its own backup file named from
                            // the folder, the buffer index and that index, and FileMode.Create
                            // overwrites any existing file.
                            int backupFileIdx;
                            for (backupFileIdx = 0; backupFileIdx < nbBackupFiles; backupFileIdx++)
                            {
                                // This buffer of DataBufferLength data is entirely below the monitor last data
                                using (var dataFile = new BinaryWriter(new FileStream(
                                    BuildMonitorBackupDataFileName(_model.BackupFolder, backupFileIdx,
                                        _model.Signals.Count - nbSigsToLoad + j),
                                    FileMode.Create)))
                                {
                                    for (var i = 0; i < DataBufferLength; i++)
                                    {
                                        dataFile.Write(header.ReadDouble());
                                    }
                                }
                            }

                            // SignalValueData is used as an array holding one in-memory double[]
                            // buffer per model signal index.
                            var signalValueData = (object[])_model.SignalValueData;

                            // If the model keeps more buffers than the file filled, the partial
                            // buffer and all later ones go to backup files and the in-memory
                            // buffer gets the fill constant. Otherwise the remaining samples go
                            // into the in-memory buffer. Example: 2500 samples, 1000 per buffer
                            // and 4 buffers, so buffer 2 gets 500 samples and 500 fill values, and
                            // buffer 3 is all fill values.
                            if (nbBackupFiles < _model.DataBuffersCount)
                            {
                                // Last data on last buffer
                                var lastDataIdx = nbSamples - nbBackupFiles * DataBufferLength;

                                // This buffer of DataBufferLength data has a fraction of data below the monitor last data
                                using (var dataFile = new BinaryWriter(new FileStream(
                                    BuildMonitorBackupDataFileName(_model.BackupFolder, nbBackupFiles,
                                        _model.Signals.Count - nbSigsToLoad + j),
                                    FileMode.Create)))
                                {
                                    for (var i = 0; i < DataBufferLength; i++)
                                    {
                                        if (i < lastDataIdx)
                                        {
                                            dataFile.Write(header.ReadDouble());
                                        }
                                        else
                                        {
                                            // Positions past the file's samples get the
                                            // backup-file fill constant, which differs from the
                                            // in-memory fill constant used below.
                                            dataFile.Write(1.122334455667789e+17);
                                        }
                                    }
                                }

                                // The rest are null data
                                for (backupFileIdx = nbBackupFiles + 1;
                                     backupFileIdx < _model.DataBuffersCount;
                                     backupFileIdx++)
                                {
                                    // Create data buffer file and fill it with null
                                    using (var dataFileStream = new BinaryWriter(new FileStream(
                                        BuildMonitorBackupDataFileName(_model.BackupFolder, backupFileIdx,
                                            _model.Signals.Count - nbSigsToLoad + j),
                                        FileMode.Create)))
                                    {
                                        for (var i = 0; i < DataBufferLength; i++)
                                        {
                                            dataFileStream.Write(1.122334455667789e+17);
                                        }
                                    }
                                }

                                //Initialize new data buffer with null data (no 0.0)
                                if (signalValueData[_model.Signals.Count - nbSigsToLoad + j] == null)
                                    signalValueData[_model.Signals.Count - nbSigsToLoad + j] =
                                        new double[DataBufferLength];
                                // An existing buffer at this index is reused, and every element is
                                // overwritten.
                                for (var i = 0; i < DataBufferLength; i++)
                                {
                                    ((double[])signalValueData[_model.Signals.Count - nbSigsToLoad + j])[i] =
                                        9.87654321e+09;
                                }
                            }
                            else
                            {
                                //Initialize new data buffer with data
                                if (signalValueData[_model.Signals.Count - nbSigsToLoad + j] == null)
                                    signalValueData[_model.Signals.Count - nbSigsToLoad + j] =
                                        new double[DataBufferLength];
                                // Here nbBackupFiles is at least DataBuffersCount, and lastDataIdx
                                // lies between 0 and DataBufferLength − 1. Example: 2500 samples,
                                // 1000 per buffer and 2 buffers give 500 values read and then 500
                                // fill values.
                                var lastDataIdx = nbSamples - nbBackupFiles * DataBufferLength;
                                for (var i = 0; i < DataBufferLength; i++)
                                {
                                    if (i < lastDataIdx)
                                    {
                                        ((double[])signalValueData[_model.Signals.Count - nbSigsToLoad + j])[i] =
                                            header.ReadDouble();
                                    }
                                    else
                                    {
                                        ((double[])signalValueData[_model.Signals.Count - nbSigsToLoad + j])[i] =
                                            9.87654321e+09;
                                    }
                                }
                            }
                        }

                        GetProgressWindow().Progress = 100;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // A thread abort is rethrown as it is, so it is not wrapped like the failures
                // below.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure is logged and rethrown as a new exception that embeds the
                // original one's text. Signals already added before the failure stay in the model.
                _logger.Error($"MonitorControlPresenter.MonitorDataLoadingThread {_model.NameOfFileToRead}: {e}");
                var ex1 = new Exception($"Exception:\nLoading monitor data {_model.NameOfFileToRead} threw an exception: {e}");
                ex1.Data.Add(0, "msgWindowHeader");                                             // Message window flag
                ex1.Data.Add(1, "C58A6284-D70C-4093-82CF-9E15E2113ABD");                       // Message window ID
                throw ex1;
            }

            // Reaching this point means the file was read without error. If the signal limit was
            // hit, that outcome is reported by throwing an exception flagged as information, not
            // as an error.
            if (!newBackup)
                return;

            Exception signalLimitException;
            // nbSigsToLoad was clamped at 0, so zero here means no signal was loaded. Otherwise
            // the message gives the count, e.g. "Only 8 signals were loaded".
            if (nbSigsToLoad <= 0)
            {
                signalLimitException = new Exception("The maximum number of signals is reached, no signal was loaded.");
            }
            else
            {
                signalLimitException = new Exception($"Only {nbSigsToLoad} signals were loaded, the maximum number of signals is reached.");
            }

            signalLimitException.Data.Add(0, "msgWindowInfo");                                  // Message window flag
            signalLimitException.Data.Add(1, "7D4E2B91-0A3C-4F5E-8B6D-1C2E3F4A5B6C");          // Message window ID
            throw signalLimitException;
        }
    }
}
#pragma warning restore CA1416
// ReSharper restore InconsistentNaming
