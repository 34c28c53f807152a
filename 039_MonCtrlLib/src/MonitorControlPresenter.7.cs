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
            GetProgressDialog().Progress = 0;
            // The target is created or truncated before the try block, so a failure on open leaves
            // no writer to dispose.
            wrt = new BinaryWriter(new FileStream(kBQGRInkuY.FilePath, FileMode.Create));
            try
            {
                // The header marker depends on the composer version, so a reader can tell the two
                // file variants apart from the first field.
                if (kBQGRInkuY.ComposerVersion == ComposerVersion.Entry)
                {
                    wrt.Write(Resources.MAGIC_FILE_HIDDENDATAHANDLING);
                }
                else
                {
                    wrt.Write(Resources.MAGIC_FILE_HIDDENDATAHANDLING_COMP);
                }
                int num = 0;
                // Sample count written per signal. A negative AdditionalTriggerSkipIndex shortens
                // it: buffer length 1000 with skip index -200 gives 800. It is clamped at zero so
                // a large negative skip never writes a negative count.
                num = ((kBQGRInkuY.AdditionalTriggerSkipIndex < 0) ? (GetDataBufferLength() + kBQGRInkuY.AdditionalTriggerSkipIndex) : GetDataBufferLength());
                if (num < 0)
                {
                    num = 0;
                }
                wrt.Write(num);
                wrt.Write(kBQGRInkuY.TriggerTime.ToBinary());
                wrt.Write(kBQGRInkuY.Signals.Count);
                wrt.Write(kBQGRInkuY.ArithmeticSignals.Count);
                wrt.Write(kBQGRInkuY.TriggerSettings.SkipIndex);
                for (int i = 0; i < kBQGRInkuY.Signals.Count; i++)
                {
                    wrt.Write(kBQGRInkuY.Signals[i].CanID);
                    wrt.Write(kBQGRInkuY.Signals[i].DataPosition);
                    wrt.Write(kBQGRInkuY.Signals[i].DataLength);
                    wrt.Write(kBQGRInkuY.Signals[i].Name);
                    wrt.Write((int)kBQGRInkuY.Signals[i].SignalType);
                    // The colour is written as the decimal string of its ARGB value, not as an
                    // int.
                    wrt.Write(kBQGRInkuY.Signals[i].DisplaySettings.LineColor.ToArgb().ToString());
                    wrt.Write((int)kBQGRInkuY.Signals[i].DisplaySettings.LineStyle);
                    wrt.Write(kBQGRInkuY.Signals[i].DisplaySettings.LineWidth);
                    wrt.Write(kBQGRInkuY.Signals[i].MinValue);
                    wrt.Write(kBQGRInkuY.Signals[i].MaxValue);
                    wrt.Write(kBQGRInkuY.Signals[i].Offset);
                    wrt.Write(kBQGRInkuY.Signals[i].Factor);
                    wrt.Write(kBQGRInkuY.Signals[i].Unit);
                    // A null BitNames list is written as a count of 0, so a reader always finds a
                    // count here.
                    if (kBQGRInkuY.Signals[i].BitNames == null)
                    {
                        wrt.Write(0);
                    }
                    else
                    {
                        wrt.Write(kBQGRInkuY.Signals[i].BitNames.Count());
                        for (int j = 0; j < kBQGRInkuY.Signals[i].BitNames.Count(); j++)
                        {
                            wrt.Write(kBQGRInkuY.Signals[i].BitNames[j]);
                        }
                    }
                }
                for (int k = 0; k < kBQGRInkuY.ArithmeticSignals.Count; k++)
                {
                    wrt.Write(kBQGRInkuY.ArithmeticSignals[k].SignalName);
                    // Arithmetic signals store their operands as indices into the Signals list
                    // just written, not as copies. If an operand is not found in that list, no
                    // index is written and the record becomes shorter.
                    for (int l = 0; l < kBQGRInkuY.Signals.Count; l++)
                    {
                        if (kBQGRInkuY.ArithmeticSignals[k].FirstSignal == kBQGRInkuY.Signals[l])
                        {
                            wrt.Write(l);
                            break;
                        }
                    }
                    for (int m = 0; m < kBQGRInkuY.Signals.Count; m++)
                    {
                        if (kBQGRInkuY.ArithmeticSignals[k].SecondSignal == kBQGRInkuY.Signals[m])
                        {
                            wrt.Write(m);
                            break;
                        }
                    }
                    wrt.Write(kBQGRInkuY.ArithmeticSignals[k].Operator.ToString());
                    wrt.Write(kBQGRInkuY.ArithmeticSignals[k].DisplaySettings.LineColor.ToArgb().ToString());
                    wrt.Write((int)kBQGRInkuY.ArithmeticSignals[k].DisplaySettings.LineStyle);
                    wrt.Write(kBQGRInkuY.ArithmeticSignals[k].DisplaySettings.LineWidth);
                    wrt.Write(kBQGRInkuY.ArithmeticSignals[k].MinValue);
                    wrt.Write(kBQGRInkuY.ArithmeticSignals[k].MaxValue);
                    wrt.Write(kBQGRInkuY.ArithmeticSignals[k].Offset);
                    wrt.Write(kBQGRInkuY.ArithmeticSignals[k].Factor);
                }
                for (int n = 0; n < kBQGRInkuY.Signals.Count; n++)
                {
                    // o is the output position for this signal's samples. Only values at o >= 0
                    // are written, and every source stops once o reaches num, so each signal holds
                    // exactly num doubles and a reader can step through fixed-size blocks.
                    int o = 0;
                    // Only signals inside the displayed range get the skip adjustment. A negative
                    // skip starts o below zero so that many leading samples are read and dropped;
                    // a positive skip first writes that many filler values.
                    if (n >= kBQGRInkuY.FirstSignalToDisplay && n <= kBQGRInkuY.LastSignalToDisplay)
                    {
                        if (kBQGRInkuY.AdditionalTriggerSkipIndex < 0)
                        {
                            o = kBQGRInkuY.AdditionalTriggerSkipIndex;
                        }
                        for (int p = 0; p < kBQGRInkuY.AdditionalTriggerSkipIndex; p++)
                        {
                            // Filler value written where no sample exists, both for the positive
                            // skip and for padding at the end of a block.
                            wrt.Write(9.87654321e+09);
                            o++;
                        }
                    }
                    for (int q = 0; q < kBQGRInkuY.MemoryFileCount; q++)
                    {
                        using (BinaryReader binaryReader = new BinaryReader(new FileStream(GetMemoryFilePath(kBQGRInkuY.MemoryPath, q, n), FileMode.Open, FileAccess.Read)))
                        {
                            for (int r = 0; r < DataBufferLength && o < num; r++)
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
                    // The first half of the progress range is reached once the memory files for
                    // this signal are copied; the second half once the in-memory buffer and
                    // padding are written. With 4 signals, signal index 1 reports 25 then 50.
                    GetProgressDialog().Progress = 50 * (n + 1) / kBQGRInkuY.Signals.Count;
                    for (int s = 0; s < kBQGRInkuY.CurrentBufferCount && o < num; s++, o++)
                    {
                        if (o >= 0)
                        {
                            wrt.Write(kBQGRInkuY.CurrentBuffer[n][s]);
                        }
                    }
                    GetDataBufferLength();
                    for (; o < num; o++)
                    {
                        wrt.Write(9.87654321e+09);
                    }
                    GetProgressDialog().Progress = 100 * (n + 1) / kBQGRInkuY.Signals.Count;
                }
                // The recorded length follows the last sample block, so it can only be read after
                // all signal blocks.
                wrt.Write(kBQGRInkuY.RecordedLength);
                wrt.Flush();
            }
            finally
            {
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
				R2uG2PPdTj.LogError("Saving of binary file thread aborted - clean up temp files");
				try
				{
					iokGMvgopW.File.Delete(kBQGRInkuY.FilePath);
				}
				catch (Exception ex)
				{
					R2uG2PPdTj.LogError("Deletion of stale rolling memory backup file failed for {0} err: " + kBQGRInkuY.FilePath + "? " + ex.ToString());
                }
                return;
			}
			catch (Exception ex2)
			{
				R2uG2PPdTj.LogError("Saving of binary file failed - clean up temp files for {0}" + kBQGRInkuY.FilePath + "? " + ex2.ToString());
				// The exception is kept so that SaveFileWithProgress can report it after the
				// progress window closes.
				kBQGRInkuY.SaveException = ex2;
            }
			Thread.Sleep(3000);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool SaveFileWithProgress(string directory, int Size, int filenumbers, int format)
		{
            // The previous result is cleared first, so a stale exception does not turn a later
            // successful save into an error.
            kBQGRInkuY.SaveException = null;
            // Requires at least 100 MB left on the target drive beyond the size of the temporary
            // files before writing starts.
            if (GetFreeSpaceMB(iokGMvgopW.Directory.GetDirectoryRoot(directory)) - GetTotalSizeOfTemporaryFilesMB() < 100d)
            {
                R2uG2PPdTj.LogError(Resources.ResourceManager.GetString("MSG_MYDOCUMENTSTEXT") + "  " +
                                    Resources.ResourceManager.GetString("MSG_LOG_ERROR") + "? " + kBQGRInkuY.FilePath);
                QaZGBoW1Ix.ShowDialog(
                    DialogType.RetryCancelDialog,
                    new DialogConfiguration(
                        Resources.ResourceManager.GetString("MSG_LOG_ERROR") + "? " + kBQGRInkuY.FilePath,
                        Resources.ResourceManager.GetString("MSG_MYDOCUMENTSTEXT"),
                        new Guid("{BF8D792E-9E9B-4374-B878-0EF714CAE2BD}"),
                        MessageBoxButton.OK,
                        null,
                        null,
                        ContentDisplayMethod.MessageOnly,
                        null,
                        null,
                        null
                    ),
                    null,
                    null
                );
                return false;
            }
            kBQGRInkuY.FileSize = Size;
            kBQGRInkuY.FileNumbers = filenumbers;
            kBQGRInkuY.Format = format;
            kBQGRInkuY.ComposerVersion = ComposerVersion;
            kBQGRInkuY.FilePath = directory;
            GetProgressDialog().CanCancel = true;
            GetProgressDialog().Title = Resources.ResourceManager.GetString("MSG_FREESPACETITLE");
            // Start runs FileSavingThread and returns once the window is finished. Cancellation is
            // checked first and returns false without a message, because the aborted thread has
            // already removed the file.
            GetProgressDialog().Start(new ThreadStart(FileSavingThread));
            if (GetProgressDialog().Cancelled)
            {
                return false;
            }
            if (kBQGRInkuY.SaveException == null)
            {
                return true;
            }
            R2uG2PPdTj.LogError(Resources.ResourceManager.GetString("MSG_LOG_ERROR") + "  " +
                                kBQGRInkuY.SaveException?.ToString() + "? " + kBQGRInkuY.FilePath);
            QaZGBoW1Ix.ShowDialog(
                DialogType.RetryCancelDialog,
                new DialogConfiguration(
                    Resources.ResourceManager.GetString("MSG_LOG_ERROR") + "? " + kBQGRInkuY.FilePath +
                    Resources.ResourceManager.GetString("MSG_LOG_FAILGETNEWIMAGESIZE") + "? " +
                    kBQGRInkuY.SaveException.ToString(),
                    Resources.ResourceManager.GetString("DISPLAYNAME_MSG_OK"),
                    new Guid("{BF8D792E-9E9B-4374-B878-0EF714CAE2BD}"),
                    MessageBoxButton.OK,
                    null,
                    null,
                    ContentDisplayMethod.MessageOnly,
                    null,
                    null,
                    null
                ),
                null,
                null
            );
            return false;
        }
    }
}
