/*
 * Writes a monitor recording to one binary file on a worker thread while a progress window is
 * shown. SaveFileWithProgress checks free disk space, copies its arguments into the shared _model,
 * and starts FileSavingThread through the progress window. The thread runs SaveFileInternal and
 * passes any failure back through _model.FileSavingException. SaveFileInternal writes a header,
 * the signal and arithmetic-signal descriptions, then one block of sampleCount doubles per signal,
 * and ends with the measurement time. Each block is built from per-batch temporary files, the
 * in-memory DataBuffer and filler values.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Core.Lib.UserControls.MessageWindowServices;
using MonCtrlLib.Properties;
using System.IO.Abstractions;

namespace MonCtrlLib
{
	public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveFileInternal()
        {
            BinaryWriter wrt = null;
            // Progress starts at zero so a repeated save does not show the previous run's value.
            GetProgressWindow().Progress = 0;
            // FileMode.Create truncates any existing file at FilePath, so the old content is gone
            // as soon as saving starts.
            wrt = new BinaryWriter(new FileStream(_model.FilePath, FileMode.Create));
            try
            {
                // The header marker depends on ComposerVersion: Entry gets one resource string and
                // every other version gets the other. BinaryWriter writes strings length-prefixed.
                if (_model.ComposerVersion == ComposerVersion.Entry)
                {
                    wrt.Write(Resources.MAGIC_FILE_HIDDENDATAHANDLING);
                }
                else
                {
                    wrt.Write(Resources.MAGIC_FILE_HIDDENDATAHANDLING_COMP);
                }
                int sampleCount = 0;
                // Sample count written per signal. A negative AdditionalTriggerSkipIndex shortens
                // it: 1000 samples with skip index -200 give 800. It is clamped at zero so
                // a large negative skip never writes a negative count.
                sampleCount = ((_model.AdditionalTriggerSkipIndex < 0) ? (GetMeasurementIndex() + _model.AdditionalTriggerSkipIndex) : GetMeasurementIndex());
                if (sampleCount < 0)
                {
                    sampleCount = 0;
                }
                // Header order is sample count, start time as a DateTime binary long, signal
                // count, arithmetic signal count, then sample interval. A reader needs both counts
                // before it can parse the description records that follow.
                wrt.Write(sampleCount);
                wrt.Write(_model.StartTime.ToBinary());
                wrt.Write(_model.Signals.Count);
                wrt.Write(_model.ArithmeticSignals.Count);
                wrt.Write(_model.MonitorSettings.SampleInterval);
                for (int i = 0; i < _model.Signals.Count; i++)
                {
                    wrt.Write(_model.Signals[i].Name);
                    wrt.Write(_model.Signals[i].Group);
                    wrt.Write(_model.Signals[i].Index);
                    wrt.Write(_model.Signals[i].FaceName);
                    // Enums are stored as ints. The pen colour is stored as the decimal text of
                    // its ARGB integer, and the pen width is widened to double.
                    wrt.Write((int)_model.Signals[i].DisplayFormat);
                    wrt.Write(_model.Signals[i].SignalPen.Color.ToArgb().ToString());
                    wrt.Write((int)_model.Signals[i].SignalPen.DashStyle);
                    wrt.Write((double)_model.Signals[i].SignalPen.Width);
                    wrt.Write(_model.Signals[i].MinValue);
                    wrt.Write(_model.Signals[i].MaxValue);
                    wrt.Write(_model.Signals[i].Offset);
                    wrt.Write(_model.Signals[i].Scale);
                    wrt.Write(_model.Signals[i].Unit);
                    // A null BitNames array is written as an empty list, so each record still has
                    // a count prefix before its names.
                    if (_model.Signals[i].BitNames == null)
                    {
                        wrt.Write(0);
                    }
                    else
                    {
                        wrt.Write(_model.Signals[i].BitNames.Count());
                        for (int j = 0; j < _model.Signals[i].BitNames.Count(); j++)
                        {
                            wrt.Write(_model.Signals[i].BitNames[j]);
                        }
                    }
                }
                for (int k = 0; k < _model.ArithmeticSignals.Count; k++)
                {
                    wrt.Write(_model.ArithmeticSignals[k].Name);
                    // Each operand is stored as its index in Signals, taking the first match. If
                    // no signal matches, no index is written for that operand.
                    for (int l = 0; l < _model.Signals.Count; l++)
                    {
                        if (_model.ArithmeticSignals[k].SignalA == _model.Signals[l])
                        {
                            wrt.Write(l);
                            break;
                        }
                    }
                    for (int m = 0; m < _model.Signals.Count; m++)
                    {
                        if (_model.ArithmeticSignals[k].SignalB == _model.Signals[m])
                        {
                            wrt.Write(m);
                            break;
                        }
                    }
                    // The operator is stored as its enum name text rather than its numeric value.
                    wrt.Write(_model.ArithmeticSignals[k].ArithmeticOper.ToString());
                    wrt.Write(_model.ArithmeticSignals[k].SignalPen.Color.ToArgb().ToString());
                    wrt.Write((int)_model.ArithmeticSignals[k].SignalPen.DashStyle);
                    wrt.Write((double)_model.ArithmeticSignals[k].SignalPen.Width);
                    wrt.Write(_model.ArithmeticSignals[k].MinValue);
                    wrt.Write(_model.ArithmeticSignals[k].MaxValue);
                    wrt.Write(_model.ArithmeticSignals[k].Offset);
                    wrt.Write(_model.ArithmeticSignals[k].Scale);
                }
                for (int n = 0; n < _model.Signals.Count; n++)
                {
                    // o is the output position for this signal's samples. Only values at o >= 0
                    // are written, and every source stops once o reaches sampleCount, so each signal holds
                    // exactly sampleCount doubles and a reader can step through fixed-size blocks.
                    int o = 0;
                    // Only signals from FirstSignalToDisplay to LastSignalToDisplay inclusive are
                    // shifted by the skip index. Other signals start at o = 0 and are still cut to
                    // sampleCount.
                    if (n >= _model.FirstSignalToDisplay && n <= _model.LastSignalToDisplay)
                    {
                        if (_model.AdditionalTriggerSkipIndex < 0)
                        {
                            o = _model.AdditionalTriggerSkipIndex;
                        }
                        // A positive skip index puts filler values before the data. With
                        // sampleCount 1000 and skip 100, the block holds 100 fillers, then the
                        // first 900 recorded samples.
                        for (int p = 0; p < _model.AdditionalTriggerSkipIndex; p++)
                        {
                            wrt.Write(9.87654321e+09);
                            o++;
                        }
                    }
                    // Each finished batch q has one temporary file per signal holding
                    // DataBufferLength doubles. With skip -200, o starts at -200, so the first 200
                    // doubles are read and discarded.
                    for (int q = 0; q < _model.IndexMeasurement; q++)
                    {
                        using (BinaryReader binaryReader = new BinaryReader(new FileStream(GenerateTxtFileName(_model.FileName, q, n), FileMode.Open, FileAccess.Read)))
                        {
                            for (int r = 0; r < DataBufferLength && o < sampleCount; r++)
                            {
                                if (o >= 0)
                                {
                                    wrt.Write(binaryReader.ReadDouble());
                                }
                                else
                                {
                                    binaryReader.ReadDouble();
                                }
                                o++;
                            }
                        }
                    }
                    // The first half of the bar tracks the temporary-file reads per signal. With 4
                    // signals and n = 1, integer math gives 50*2/4 = 25 here and 100*2/4 = 50
                    // after the in-memory part.
                    GetProgressWindow().Progress = 50 * (n + 1) / _model.Signals.Count;
                    // The batch still in memory holds IndexCurrentDataBatch values in
                    // DataBuffer[n]. Here o advances even while negative, so skipped values are
                    // dropped the same way.
                    for (int s = 0; s < _model.IndexCurrentDataBatch && o < sampleCount; s++, o++)
                    {
                        if (o >= 0)
                        {
                            wrt.Write(_model.DataBuffer[n][s]);
                        }
                    }
                    GetMeasurementIndex();
                    // Any shortfall after the temporary files and the buffer is padded with the
                    // filler value up to sampleCount.
                    for (; o < sampleCount; o++)
                    {
                        wrt.Write(9.87654321e+09);
                    }
                    GetProgressWindow().Progress = 100 * (n + 1) / _model.Signals.Count;
                }
                // The measurement time follows the last sample block, so it can only be read after
                // all signal blocks.
                wrt.Write(_model.MeasurementTimeInSeconds);
                wrt.Flush();
            }
            finally
            {
                // Disposing in finally closes the file handle on exceptions too, which lets the
                // abort handler delete the file.
                if (wrt != null)
                {
                    ((IDisposable)wrt).Dispose();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FileSavingThread()
		{
			try
			{
				SaveFileInternal();
			}
			catch (ThreadAbortException) {
				// When the thread is aborted, the partly written output file is deleted. A failed
				// delete is only logged.
				_logger.Error("Saving of binary file thread aborted - clean up temp files");
				try
				{
					_fileSystem.File.Delete(_model.FilePath);
				}
				catch (Exception ex)
				{
					_logger.Error("Deletion of stale rolling memory backup file failed for {0} err: " + _model.FilePath + "? " + ex.ToString());
                }
                return;
			}
			catch (Exception ex2)
			{
				_logger.Error("Saving of binary file failed - clean up temp files for {0}" + _model.FilePath + "? " + ex2.ToString());
				// Other failures are not rethrown. They are stored for SaveFileWithProgress, which
				// reads the value once the progress window returns.
				_model.FileSavingException = ex2;
            }
			// After a success or a non-abort failure, the thread waits three seconds before it
			// ends.
			Thread.Sleep(3000);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool SaveFileWithProgress(string directory, int Size, int filenumbers, int format)
		{
            // Clearing the stored exception keeps an error from an earlier save from being
            // reported for this one.
            _model.FileSavingException = null;
            // Free space on the target drive, minus the temporary files, must be at least 100 MB.
            // For example, 500 MB free with 450 MB of temporary files leaves 50 MB, so the save is
            // refused before any file is touched.
            if (MonitorSetting.GetFreeDiskSpaceMB(_fileSystem.Directory.GetDirectoryRoot(directory)) - GetTotalSizeOfTemporaryFilesMB() < 100d)
            {
                _logger.Error(GetLangString("MSG_MYDOCUMENTSTEXT") + "  " +
                                    GetLangString("MSG_LOG_ERROR") + "? " + _model.FilePath);
                _messageWindowService.ShowDialog(
                    DialogType.Error,
                    new DialogConfiguration(
                        GetLangString("MSG_LOG_ERROR") + "? " + _model.FilePath,
                        GetLangString("MSG_MYDOCUMENTSTEXT"),
                        new Guid("{BF8D792E-9E9B-4374-B878-0EF714CAE2BD}"),
                        MessageBoxButton.OK,
                        null,
                        null,
                        ContentDisplayMethod.Text,
                        null,
                        null,
                        null
                    ),
                    (string)null,
                    null
                );
                return false;
            }
            // Size, filenumbers and format become the display range and skip index that
            // SaveFileInternal reads. ComposerVersion selects the header marker and directory
            // becomes the output path.
            _model.FirstSignalToDisplay = Size;
            _model.LastSignalToDisplay = filenumbers;
            _model.AdditionalTriggerSkipIndex = format;
            _model.ComposerVersion = ComposerVersion;
            _model.FilePath = directory;
            GetProgressWindow().AbortPossible = true;
            GetProgressWindow().InfoMessage = GetLangString("MSG_FREESPACETITLE");
            // The worker thread reads the _model fields set above, so they must be assigned before
            // this call.
            GetProgressWindow().ShowModeless(new ThreadStart(FileSavingThread));
            // An aborted save returns false without an error dialog. The abort handler in
            // FileSavingThread has already deleted the file.
            if (GetProgressWindow().Aborted)
            {
                return false;
            }
            if (_model.FileSavingException == null)
            {
                return true;
            }
            // A stored exception is both logged and shown to the user, and the save counts as
            // failed.
            _logger.Error(GetLangString("MSG_LOG_ERROR") + "  " +
                                _model.FileSavingException?.ToString() + "? " + _model.FilePath);
            _messageWindowService.ShowDialog(
                DialogType.Error,
                new DialogConfiguration(
                    GetLangString("MSG_LOG_ERROR") + "? " + _model.FilePath +
                    GetLangString("MSG_LOG_FAILGETNEWIMAGESIZE") + "? " +
                    _model.FileSavingException.ToString(),
                    GetLangString("DISPLAYNAME_MSG_OK"),
                    new Guid("{BF8D792E-9E9B-4374-B878-0EF714CAE2BD}"),
                    MessageBoxButton.OK,
                    null,
                    null,
                    ContentDisplayMethod.Text,
                    null,
                    null,
                    null
                ),
                (string)null,
                null
            );
            return false;
        }
    }
}
