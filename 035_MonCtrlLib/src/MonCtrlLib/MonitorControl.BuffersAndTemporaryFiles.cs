/*
 * Keeps the monitor's signal list in step with the available drives, sizes and fills the in-memory
 * sample buffers and signal table, estimates trace sizes on disk, and manages one timestamped log
 * folder per run. When drives reconnect, DrivesReconnected removes each signal with no drive info
 * and then rebuilds the table, the UI and the saved settings. InitializeLogFile first deletes the
 * old trace folders synchronously, then the current folder, then creates a fresh folder under the
 * source path and stores it in basePath. basePath, isSelectionChanged, blockCount and the buffers
 * are shared state across these methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Core.Lib.Interface;

namespace MonCtrlLib
{
    /// <summary>
    /// Control with monitor displays
    /// </summary>
    public partial class MonitorControl : UserControl
    {
        #region Timer

        /// <summary>
        /// Removes the signals whose source is no longer available and rebuilds the monitor
        /// </summary>
        public void DrivesReconnected()
        {
            bool configurationChanged;
            bool scanCompleted;
            int i;
            int j;

            // For Pro, a running or paused monitor is stopped before the scan even if no signal
            // turns out to be missing; for Entry, it is stopped only once a missing signal is
            // found.
            if (ComposerVersion == ComposerVersion.Pro)
            {
                if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
                {
                    ShowMessage(ConvertValue(FormatItem(12200)), ConvertValue(FormatItem(12258)));
                    StopMonitor();
                }
            }

            configurationChanged = false;
            scanCompleted = false;
            // Removing a signal shifts the later ones down, so each removal breaks out and
            // restarts the scan from index 0. The loop ends only after a full pass in which every
            // signal has drive info; with three signals and the second missing, pass one removes
            // it and pass two checks the remaining two.
            while (!scanCompleted)
            {
                scanCompleted = true;
                for (i = 0; i < GetSignalCount(GetSignals()); i++)
                {
                    // Non-null drive info for the signal's channel and size means its source is
                    // still present, so the signal is kept.
                    if (GetDriveInfo(OPCServer, GetChannel(GetSignals()[i]), GetSignalSize(GetSignals()[i])) != null)
                        continue;

                    if (ComposerVersion == ComposerVersion.Entry)
                    {
                        if (monitorState == MonitorState.running || monitorState == MonitorState.paused)
                        {
                            ShowMessage(ConvertValue(FormatItem(12200)), ConvertValue(FormatItem(12258)));
                            StopMonitor();
                        }
                    }

                    // A stopped monitor is confirmed with ConfirmStopMonitor(false) and moved to
                    // idle; running or paused states are not changed here.
                    if (monitorState == MonitorState.stopped)
                    {
                        ConfirmStopMonitor(false);
                        monitorState = MonitorState.idle;
                    }

                    SetMonitorMode(MonitorMode.OnLineData);
                    RemoveSignalAt(GetSignals(), i);
                    configurationChanged = true;

                    // The check box states are shifted down one slot from the removed index so they
                    // stay aligned with the remaining signals; the last slot keeps its old state.
                    for (j = i; j < channelCheckBoxes.Length - 1; j++)
                    {
                        channelCheckBoxes[j].Checked = channelCheckBoxes[j + 1].Checked;
                        secondaryCheckBoxes[j].Checked = secondaryCheckBoxes[j + 1].Checked;
                    }

                    scanCompleted = false;
                    break;
                }
            }

            // When nothing was removed, the table, UI and settings are left as they were.
            if (configurationChanged == false)
                return;

            // The signal table is rebuilt first so that it matches the reduced signal count, and
            // the settings are saved last so they hold the final configuration.
            InitializeSignalTable();
            ClearCombinedSignals(GetChannels());
            InvalidateControl(ControlPanel);
            SyncCheckBoxes();
            RefreshItems();
            InitializeListColumns();
            SetControlsEnabled(true);
            LayoutControls();
            SaveSettings();
        }

        #endregion

        #region Performance Monitor Software Functions / Methods / Subroutines

        /// <summary>
        /// Sets the per-signal sample buffer length used by InitializeBuffers and EstimateFileSize:
        /// 28800 for Entry and 180000 for every other version.
        /// </summary>
        internal int GetSamplePeriod()
        {
            if (ComposerVersion == ComposerVersion.Entry)
            {
                return 28800;
            }
            return 180000;
        }

        internal double EstimateFileSize()
        {
            // The formula estimate in MB is 0.782 * 28800 / 100000 ≈ 0.225 for Entry, or 0.782 *
            // 180000 / 100000 ≈ 1.408 otherwise.
            double traceSizeEstimate = (double)0.782 * GetSamplePeriod() / 100000;
            string strDir;
            double actualTraceSize;

            // Measures the first trace file, indexes 0 and 0 under basePath; a missing or nearly
            // empty file (under 0.001 MB) falls back to the formula.
            strDir = BuildFilePath(basePath, 0, 0);
            actualTraceSize = GetFileSizeMegabytes(strDir);
            if (actualTraceSize < (double)0.001)
                return traceSizeEstimate;
            return actualTraceSize;
        }

        /// <summary>
        /// Calculates the current trace size in MB given the path to the trace
        /// </summary>
        internal double GetFileSizeMegabytes(string strDir)
        {
            // Any error while reading the file gives 0 instead of throwing; 1048576 bytes make one
            // MB, so a 2097152-byte file gives 2.0.
            double dirSize = 0;
            try
            {
                FileInfo f = new FileInfo(strDir);
                if (f.Exists)
                    dirSize = (double)f.Length / 1048576;
            }
            catch
            {
                dirSize = 0;
            }
            return dirSize;
        }

        /// <summary>
        /// Estimates the size of the whole trace
        /// </summary>
        /// <returns></returns>
        internal double EstimateTotalSize()
        {
            // blockCount + 1 counts the block in progress as well; for example, 4 signals,
            // blockCount 2 and 1.5 MB per file give 4 * 3 * 1.5 = 18 MB.
            return GetSignalCount(GetSignals()) * (blockCount + 1) * EstimateFileSize();
        }

        /// <summary>
        /// Creates the signal table and fills it with the empty value
        /// </summary>
        private void InitializeSignalTable()
        {
            int i, j;

            rowCount = 0;
            visibleRows = 0;
            // The grid has one row per signal plus one per combined signal, and enough columns for
            // the time scale at the current sample interval plus 30.
            columnStep = 30 + 1000000 * GetTimeScaleLength(GetConversionSettings()) / GetSampleInterval(tickCounter);
            sampleGrid = new double[GetSignalCount(GetSignals()) + GetCombinedCount(GetChannels()), columnStep];

            for (i = 0; i <= sampleGrid.GetUpperBound(0); i++)
            {
                for (j = 0; j <= sampleGrid.GetUpperBound(1); j++)
                {
                    sampleGrid[i, j] = 9.87654321e+09;
                }
            }
        }

        /// <summary>
        /// Creates the buffers of the signals and fills them with the empty value
        /// </summary>
        private void InitializeBuffers()
        {
            int i, j;

            // The existing list is reused when present, and it gets exactly one empty column list
            // per current signal.
            if (columns == null)
                columns = new List<List<double>>();
            else
                columns.Clear();

            for (i = 0; i < GetSignalCount(GetSignals()); i++)
            {
                columns.Add(new List<double>());
            }

            bufferIndex = 0;
            // samples always has MaxNumberOfSignals slots, but only the first signal-count slots
            // get arrays of GetSamplePeriod() length; the rest are null. blockCount restarts at 0,
            // so EstimateTotalSize counts one block again.
            samples = new double[MaxNumberOfSignals][];
            blockCount = 0;

            for (i = 0; i < MaxNumberOfSignals; i++)
            {
                if (i < GetSignalCount(GetSignals()))
                {
                    samples[i] = new double[GetSamplePeriod()];
                    for (j = 0; j < GetSamplePeriod(); j++)
                    {
                        samples[i][j] = 9.87654321e+09;
                    }
                }
                else
                {
                    samples[i] = null;
                }
            }
        }

        /// <summary>
        /// Prepares a new log folder for this run
        /// </summary>
        private void InitializeLogFile()
        {
            // With deleteAll true, every folder that matches is deleted, including the current
            // basePath. If the source folder cannot be created, a message is shown and a new run
            // folder is still attempted.
            StartTemporaryFileCleanup(false, true);
            DeleteLogFile();
            try
            {
                Directory.CreateDirectory(GetSourceName());
            }
            catch
            {
                ShowMessageWithOptions(ConvertValue(FormatItem(12306)), JoinThree(ConvertValue(FormatItem(12338)), FormatItem(92), GetSourceName()), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            basePath = BuildLogFileName();
        }

        /// <summary>
        /// Gets the name of the log folder to be used for this run
        /// </summary>
        /// <returns></returns>
        private string BuildLogFileName()
        {
            DateTime currentTime = DateTime.Now;
            string logFolder;

            // The source name is joined directly to a year-month-day_hour-minute-second stamp with
            // two-digit parts, so any separator has to come from GetSourceName.
            logFolder = GetSourceName() + currentTime.Year.ToString() + "-" + currentTime.Month.ToString("00")
                    + "-" + currentTime.Day.ToString("00") + "_" + currentTime.Hour.ToString("00") + "-"
                    + currentTime.Minute.ToString("00") + "-" + currentTime.Second.ToString("00");

            // Two runs in the same second would collide, so hyphens are appended until the name is
            // unused: name, name-, name--.
            while (Directory.Exists(logFolder))
            {
                logFolder = logFolder + "-";
            }

            try
            {
                Directory.CreateDirectory(logFolder);
            }
            catch
            {
                ShowMessageWithOptions(ConvertValue(FormatItem(12306)), JoinThree(ConvertValue(FormatItem(12338)), FormatItem(92), GetSourceName()), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // The name is returned even when creation failed, after the error message is shown.
            return logFolder;
        }

        /// <summary>
        /// Deletes the log folder of the current run
        /// </summary>
        private void DeleteLogFile()
        {
            // A null or empty basePath means there is no run folder to delete; deletion errors are
            // ignored.
            if (string.IsNullOrEmpty(basePath))
                return;

            try
            {
                if (Directory.Exists(basePath))
                    Directory.Delete(basePath, true);
            }
            catch
            {
            }
        }

        private string GetSourceName()
        {
            // The value of ReadSamples(tickCounter), cast to string, is the parent path of every
            // run folder.
            return (string)ReadSamples(tickCounter);
        }

        /// <summary>
        /// Deletes the old trace folders
        /// </summary>
        private void DeleteTemporaryFiles()
        {
            string[] folders;
            int i;
            string folder;

            if (Directory.Exists(GetSourceName()))
            {
                folders = (string[])ListDirectories(GetSourceName());

                for (i = 0; i < folders.Length; i++)
                {
                    folder = folders[i];

                    // A folder is deleted only if it still exists and passes HasValidFileName. The
                    // current basePath survives unless isSelectionChanged, set from deleteAll, is
                    // true.
                    if (Directory.Exists(folder) && HasValidFileName(folder) && (isSelectionChanged || folder != basePath))
                        Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// Deletes the old trace folders, ignoring any error
        /// </summary>
        protected void TemporaryFileDeletingThread()
        {
            // Keeps every exception, including ThreadAbortException, inside the worker thread.
            try
            {
                DeleteTemporaryFiles();
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes old trace folders, on a worker thread if asked to
        /// </summary>
        private void StartTemporaryFileCleanup(bool useWorkerThread, bool deleteAll)
        {
            // DeleteTemporaryFiles reads this flag, so it has to be set before either path starts
            // deleting.
            isSelectionChanged = deleteAll;

            if (useWorkerThread)
            {
                ConnectionModels.WorkerThread worker = new ConnectionModels.WorkerThread();
                try
                {
                    SetRunning(worker, false);
                    SetWorkerName(worker, ConvertValue(FormatItem(12418)));
                    StartWorker(worker, new ThreadStart(TemporaryFileDeletingThread));
                }
                finally
                {
                    // The worker is disposed once StartWorker returns or throws.
                    if (worker != null)
                        DisposeObject(worker);
                }
            }
            else
            {
                // Errors are swallowed so that a failed deletion does not stop callers such as
                // InitializeLogFile.
                try
                {
                    DeleteTemporaryFiles();
                }
                catch
                {
                }
            }
        }

        #endregion
    }
}
