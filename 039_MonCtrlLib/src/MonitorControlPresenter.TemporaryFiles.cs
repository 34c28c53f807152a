/*
 * Buffers incoming sample sets per signal, checks them against signal limits under DatabufferLock,
 * and flushes each full buffer into the save lists. Each list is then written as a binary file of
 * doubles, either directly or by a background writer woken through SaveEvent. A running file
 * counter separates successive sets. Deletion removes qualifying subdirectories of the temporary
 * path, either inline or behind a wait dialog.
 */
namespace MonCtrlLib;

using global::System;
using global::System.IO;
using global::System.Runtime.CompilerServices;
using global::System.Threading;
using global::System.Windows;
using global::Core.Lib.UserControls.MessageWindowServices;
using Resources = MonCtrlLib.Properties.Resources;


public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
{
    #region methods

    [MethodImpl(MethodImplOptions.NoInlining)]
    void DeleteTemporaryFiles()
    {
        // A missing temporary root is not an error; there is simply nothing to delete.
        if (!_fileSystem.Directory.Exists(_model.MonitorSettings.PathOfTemporaryFiles))
        {
            return;
        }

        var tempDirList = _fileSystem.Directory.GetDirectories(_model.MonitorSettings.PathOfTemporaryFiles);

        foreach (var tempDir in tempDirList)
        {
            // The current temporary directory is kept unless DeleteCurrentTemporaryDirectory is
            // set. IsMeasurementFileName filters which subdirectories qualify.
            if (_fileSystem.Directory.Exists(tempDir) && IsMeasurementFileName(tempDir) &&
                (_model.DeleteCurrentTemporaryDirectory || tempDir != _model.FileName))
            {
                // The delete is recursive; an exception here ends the loop and reaches the
                // caller's catch, so later directories stay.
                _fileSystem.Directory.Delete(tempDir, true);
            }
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void TemporaryFileDeletingThread()
    {
        try
        {
            // Exceptions are logged here instead of escaping, since an unhandled exception on a
            // worker thread ends the process.
            DeleteTemporaryFiles();
        }
        catch (ThreadAbortException)
        {
            _logger.Error(GetLangString("Warning_ThreadAbort"));
        }
        catch (Exception e)
        {
            _logger.Error(GetLangString("Monitor_AttemptingToDeleteTempDirectory") + _model.MonitorSettings.PathOfTemporaryFiles + GetLangString("ValidationErrHdr") + e);
        }
    }


#pragma warning disable MA0051, S3776 // Complexity OK
    [MethodImpl(MethodImplOptions.NoInlining)]
    void StopAndDeleteTemporaryFiles(bool deleteWithNewThread, bool deleteCurrentDirectory)
    {
        // Set before either path runs, because DeleteTemporaryFiles reads this flag to decide
        // whether the directory named by _model.FileName is spared.
        _model.DeleteCurrentTemporaryDirectory = deleteCurrentDirectory;

        if (deleteWithNewThread)
        {
            var dlgWait = CreateWaitDialog(_messageWindowService);
            try
            {
                // The dialog offers no abort and runs TemporaryFileDeletingThread, which logs its
                // own exceptions; the dialog is disposed in finally even if showing it throws.
                dlgWait.AbortPossible = false;
                dlgWait.InfoMessage = GetLangString("Wait_FilesDelete");
                dlgWait.ShowModeless(new ThreadStart(TemporaryFileDeletingThread));
            }
            finally
            {
                dlgWait?.Dispose();
            }
        }
        else
        {
            try
            {
                DeleteTemporaryFiles();
            }
            catch (Exception e)
            {
                _logger.Error(GetLangString("Monitor_AttemptingToDeleteTempDirectory") + _model.MonitorSettings.PathOfTemporaryFiles + GetLangString("ValidationErrHdr") + e);
            }
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    private void StoreSignalValues(double[] signalValueList, int signalValueListLength, bool writeImmediately)
    {
        // Marks an empty slot: the buffer is refilled with it after each flush, and a sample equal
        // to it skips the range check.
        const double noValue = 9.87654321e+09;

        lock (_model.DatabufferLock)
        {
            try
            {
                var limitViolated = false;

                // Writes one sample per signal at the shared fill index; values beyond
                // Signals.Count are ignored.
                for (var signalIndex = 0; signalIndex < signalValueListLength && signalIndex < _model.Signals.Count; signalIndex++)
                {
                    _model.DataBuffer[signalIndex][_model.DataBufferFillIndex] = signalValueList[signalIndex];

                    // A missing value on the already alarmed signal keeps that alarm and stops
                    // later signals in this sample from taking it over.
                    if (signalValueList[signalIndex] == noValue && signalIndex == _model.AlarmedSignal)
                    {
                        limitViolated = true;
                    }

                    // Only the first out-of-range signal in index order is alarmed. Example with
                    // limits 0..10: [3, 12, -1] sets AlarmedSignal to 1 and leaves signal 2
                    // unchecked; a later [3, 5, 5] resets it to -1.
                    if (signalValueList[signalIndex] != noValue && !limitViolated &&
                        (signalValueList[signalIndex] < _model.Signals[signalIndex].MinValue ||
                         signalValueList[signalIndex] > _model.Signals[signalIndex].MaxValue))
                    {
                        _model.AlarmedSignal = signalIndex;
                        limitViolated = true;
                    }
                }

                if (!limitViolated)
                {
                    _model.AlarmedSignal = -1;
                }

                _model.DataBufferFillIndex++;

                if (_model.DataBufferFillIndex < DataBufferLength)
                {
                    return;
                }

                _model.DataBufferFillIndex = 0;

                // Needs room for one file per signal above the minimum; e.g. minimum 100 MB, 4
                // signals, 5 MB per file needs more than 120 MB free. Otherwise the monitor stops
                // before the buffer is copied or reset.
                if (_model.MonitorSettings.GetFreeDiskSpaceForTemporaryFilesMB() <= _model.MonitorSettings.MinimumFreeDiskSpace + _model.Signals.Count * GetTemporaryFileSizeMB())
                {
                    _model.DiskSpaceExceeded = true;
                    _model.MonitorState = MonitorState.stopped;
                    return;
                }

                for (var itemIndex = 0; itemIndex < _model.Signals.Count; itemIndex++)
                {
                    for (var sampleIndex = 0; sampleIndex < DataBufferLength; sampleIndex++)
                    {
                        // Signals without a matching save list are reset but not saved.
                        if (itemIndex < _model.SaveItemList.Count)
                        {
                            _model.SaveItemList[itemIndex].Add(_model.DataBuffer[itemIndex][sampleIndex]);
                        }

                        _model.DataBuffer[itemIndex][sampleIndex] = noValue;
                    }
                }

                // writeImmediately writes on this thread while the lock is held; otherwise
                // TemporaryFileWritingThread does the writing.
                if (writeImmediately)
                {
                    WriteTemporaryFiles();
                }
                else
                {
                    _model.SaveEvent.Set();
                }
            }
            catch (Exception e)
            {
                _logger.Error(GetLangString("ErrorMsgHdr") + GetLangString("ValidationErrHdr") + e);
                _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(GetLangString("ErrorMsgHdr") + GetLangString("Monitor_Exception") + GetLangString("ErrorRetrievingData") + GetLangString("ValidationErrHdr") + e, GetLangString("CaptionError"), new Guid("6F33FFFA-C50C-4B67-8C61-B6EDF67B4E03"), MessageBoxButton.OK));
            }
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WriteTemporaryFiles()
    {
        var transferCount = 0;

        while (transferCount < _model.SaveItemList.Count)
        {
            // NumberOfFiles in the name keeps successive sets apart; each list is cleared after
            // writing so the next flush starts empty.
            string filePath = GenerateTxtFileName(_model.FileName, _model.NumberOfFiles, transferCount);
            _fileSystem.File.Delete(filePath);

            using (var fileStream = new FileStream(filePath, FileMode.Create))
            using (var binWriter = new BinaryWriter(fileStream))
            {
                for (var j = 0; j < _model.SaveItemList[transferCount].Count; j++)
                {
                    binWriter.Write(_model.SaveItemList[transferCount][j]);
                }
            }

            _model.SaveItemList[transferCount].Clear();
            transferCount++;
        }

        _model.NumberOfFiles++;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    private void TemporaryFileWritingThread()
    {
        while (!_model.StopWriting)
        {
            // Blocks until StoreSignalValues signals a flush; the checks after waking let a Set
            // issued during shutdown end the thread without writing.
            _model.SaveEvent.WaitOne();
            var tempFilePath = string.Empty;

            if (_disposed || _model.StopWriting)
            {
                return;
            }

            var tempFileNo = 0;

            while (tempFileNo < _model.SaveItemList.Count)
            {
                tempFilePath = GenerateTxtFileName(_model.FileName, _model.NumberOfFiles, tempFileNo);

                if (_disposed || _model.StopWriting)
                {
                    break;
                }

                try
                {
                    // A delete failure is only logged; FileMode.Create still truncates any
                    // existing file.
                    if (_fileSystem.File.Exists(tempFilePath))
                    {
                        _fileSystem.File.Delete(tempFilePath);
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(GetLangString("E00003006ExceptionCreatingDirectory") + tempFilePath + GetLangString("ValidationErrHdr") + e);
                }

                using (var fileStream = new FileStream(tempFilePath, FileMode.Create))
                using (var binWriter = new BinaryWriter(fileStream))
                {
                    for (var j = 0; j < _model.SaveItemList[tempFileNo].Count; j++)
                    {
                        binWriter.Write(_model.SaveItemList[tempFileNo][j]);
                    }
                }

                _model.SaveItemList[tempFileNo].Clear();
                tempFileNo++;
            }

            // The counter advances even when the inner loop broke early on shutdown.
            _model.NumberOfFiles++;
        }
    }
    #pragma warning restore MA0051, S3776
    #endregion
}
