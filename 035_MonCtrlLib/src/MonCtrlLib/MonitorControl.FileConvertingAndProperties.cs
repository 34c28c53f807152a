using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.IO;
using App.Charting;
using Alarms;
using App.Drives.Parameters;
using DocumentCache;
using System.Xml.Serialization;
using StartupLoader;

namespace MonCtrlLib
{
    /// <summary>
    /// Class that is used to display the EMF signal on online, logger data or on file contents
    /// </summary>

    public partial class MonitorControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Converts a file to a different format 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FileConvertingThread()
        {
            // Cleared first so an error from an earlier run is not reported again.
            dialogException = null;
            try
            {
                ConvertFile();
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception exception)
            {
                // The exception is kept rather than thrown so ConvertFile can show it on the
                // calling side.
                dialogException = exception;
            }
            // Runs after success, abort and failure alike, since neither catch block rethrows.
            SleepThread(3000);
        }

        #region Public Methods

        /// <summary>
        /// Converts the source file into the target file. The conversion runs on a worker thread.
        /// </summary>
        /// <param name="sourceName">The file name of the source file</param>
        /// <param name="targetName">The file name of the target file</param>
        /// <param name="maxSize">The size limit used to estimate the target size</param>
        /// <returns>Whether the conversion succeeded</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ConvertFile(string sourceName, string targetName, int maxSize)
        {
            // A size limit below the sample interval is rejected before it can reach the division
            // in the size estimate.
            if (maxSize < GetSampleInterval(tickCounter))
                return false;
            if (!FileExists2(new FileInfo(sourceName)))
            {
                ShowMessageWithOptions(JoinThree(ConvertValue(FormatItem(13926)), FormatItem(9048), sourceName), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            // Scales the source size by maxSize over the sample interval, e.g. a 20 MB source with
            // maxSize 600 and interval 200 gives an estimate of 60 MB.
            double estimatedSize = GetFileSizeMegabytes(sourceName) * maxSize / GetSampleInterval(tickCounter);
            // The free-space margin is the target folder's value minus the estimate, cast to int,
            // so a fractional margin is truncated toward zero.
            int freeSpace = (int)(GetTimeInTicks(GetParentDirectory(GetAbsolutePath(targetName))) - estimatedSize);
            // Under 10 the conversion is refused outright; between 10 and 99 the user is asked and
            // may go on.
            if (freeSpace < 10)
            {
                ShowMessageWithOptions(ConvertValue(FormatItem(12748)), ConvertValue(FormatItem(12664)), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            // Only an explicit No stops here; any other answer lets the conversion continue.
            if (freeSpace < 100 && ShowMessageWithOptions(JoinStrings(new string[] { (string)ConvertValue(FormatItem(14100)), (string)FormatItem(92), freeSpace.ToString(), (string)FormatItem(92), (string)ConvertValue(FormatItem(9154)), (string)FormatItem(14156), (string)ConvertValue(FormatItem(14162)) }), ConvertValue(FormatItem(14214)), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return false;
            // These fields hand the source and target names to FileConvertingThread, so they must
            // be set before the worker starts.
            currentFile = sourceName;
            labelText = targetName;
            SetRunning(progressWorker, true);
            SetWorkerName(progressWorker, ConvertValue(FormatItem(12804)));
            StartWorker(progressWorker, new ThreadStart(FileConvertingThread));
            // If the worker still reports running once StartWorker returns, the result is not yet
            // known and the call reports failure.
            if (IsWorkerRunning(progressWorker))
                return false;
            // dialogException is written by FileConvertingThread, so it is read only after the
            // worker has stopped.
            if (dialogException != null)
            {
                ShowMessageWithOptions(JoinStrings(new string[] { (string)ConvertValue(FormatItem(14258)), (string)FormatItem(8880), (string)ConvertValue(FormatItem(12524)), (string)FormatItem(9048), (string)GetErrorMessage(dialogException) }), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            // A last result of 1 counts as a failed conversion even when no exception was raised.
            if (lastResult == 1)
            {
                ShowMessageWithOptions(ConvertValue(FormatItem(13772)), ConvertValue(FormatItem(770)), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            // The control returns to idle only on success; every failure path leaves monitorState
            // unchanged.
            monitorState = MonitorState.idle;
            return true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the relative position of the scroll bar
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetProgressPosition()
        {
            // minValue is a percentage of the plot width; below 0 maps to -1 and above 100 to one
            // pixel past the width, so the marker lands just outside the plot.
            if (minValue < 0)
                return -1;
            else if (minValue > 100.0)
                return GetControlWidth(graphBox) + 1;
            else
                return (int)(minValue * (GetControlWidth(graphBox) / 100.0));
        }

        /// <summary>
        /// Gets/sets the relative position of the scroll bar
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetProgressPosition(int value)
        {
            // Stores the position as a percentage, e.g. 150 on a 600 pixel wide plot gives 25, so
            // it keeps its relative place when the plot is resized.
            minValue = 100.0 * value / GetControlWidth(graphBox);
        }

        /// <summary>
        /// Gets/sets the relative position of the scroll bar
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetTrackPosition()
        {
            // Same mapping as the progress position, applied to maxValue.
            if (maxValue < 0)
                return -1;
            else if (maxValue > 100.0)
                return GetControlWidth(graphBox) + 1;
            else
                return (int)(maxValue * (GetControlWidth(graphBox) / 100.0));
        }

        /// <summary>
        /// Gets/sets the relative position of the scroll bar
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTrackPosition(int value)
        {
            // A plot width of 0 makes this integer-over-double division yield infinity or NaN
            // rather than throw.
            maxValue = 100.0 * value / GetControlWidth(graphBox);
        }

        /// <summary>
        /// Indicates wether the monitor control is in data acquisition mode, in logger mode or in file reading mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MonitorMode GetMonitorMode()
        {
            return currentMode;
        }

        /// <summary>
        /// Indicates wether the monitor control is in data acquisition mode, in logger mode or in file reading mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetMonitorMode(MonitorMode value)
        {
            currentMode = value;
        }

        /// <summary>
        /// Updates the caption that describes the data source
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildStatusMessage()
        {
            string o;
            // Create monitor label
            if (GetMonitorMode() == MonitorMode.OnLineData)
                o = (string)ConvertValue(FormatItem(14324));
            else if (GetMonitorMode() == MonitorMode.LoggerData)
                o = (string)ConvertValue(FormatItem(14364));
            else
            {
                // With no online or logger mode the caption lists every loaded file name,
                // separated by FormatItem(92).
                o = (string)JoinTwo(ConvertValue(FormatItem(14398)), FormatItem(14442));
                for (int s = 0; s < GetStringListCount(fileNames); s++)
                {
                    // The separator goes only between names, never before the first.
                    if (s > 0)
                        o = (string)JoinTwo(o, FormatItem(92));
                    o = (string)JoinTwo(o, GetFileNameOnly(fileNames[s]));
                }
                o = (string)JoinTwo(o, FormatItem(14450));
            }
            // Display monitor label
            if (IsNotEqual(o, GetControlCaption(caption)))
            {
                SetControlCaption(caption, o);
                InvalidateControl(caption);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ChartAppearance GetConversionSettings()
        {
            return conversionSettings;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetConversionSettings(ChartAppearance value)
        {
            conversionSettings = value;
        }

        internal DocumentCacheSettings MonitorSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return tickCounter;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Replacing the settings rebuilds the buffers, the signal table and the log file
                // in this order, so all three stay consistent with the new settings.
                tickCounter = value;
                InitializeBuffers();
                InitializeSignalTable();
                InitializeLogFile();
            }
        }

        /// <summary>
        /// Gets/sets the flag guarded by the control state mutex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetLockedValue()
        {
            // The flag is copied while the mutex is held and returned after release, so the caller
            // never holds the mutex.
            WaitForHandle(fileMutex);
            bool value = isClosing;
            // Release the conrtol state mutex
            ReleaseAppMutex(fileMutex);

            return value;
        }

        /// <summary>
        /// Gets/sets the flag guarded by the control state mutex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLockedValue(bool value)
        {
            WaitForHandle(fileMutex);
            // Set flag to indicate that the exclusive access state is declined
            isClosing = value;
            // Release the conrtol state mutex
            ReleaseAppMutex(fileMutex);
        }

        /// <summary>
        /// Gets/sets the flag list to be displayed when showing online monitor data
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<DriveParameterView> GetSignals()
        {
            return signals;
        }

        /// <summary>
        /// Gets/sets the flag list to be displayed when showing online monitor data
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetSignals(List<DriveParameterView> value)
        {
            signals = value;
        }

        /// <summary>
        /// Gets/sets the power on log record list
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<ChannelSettings> GetChannels()
        {
            return alarmItems;
        }

        /// <summary>
        /// Gets/sets the power on log record list
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetChannels(List<ChannelSettings> value)
        {
            alarmItems = value;
        }

        /// <summary>
        /// Gets the maximum number of supported signals for the control.
        /// </summary>
        /// <param name="monitorVersion">The monitor version to consider.</param>
        /// <returns>int.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetMaxNumberOfSignals(ComposerVersion monitorVersion)
        {
            // Only the Entry version is limited to 8 signals; every other version allows 26.
            if (monitorVersion == ComposerVersion.Entry)
                return 8;
            return 26;
        }

        /// <summary>
        /// Gets the maximum number of supported signals for the control.
        /// </summary>
        public int MaxNumberOfSignals
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetMaxSignalCount(ComposerVersion); }
        }

        /// <summary>
        /// Gets/sets the current session
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetLoggerPath()
        {
            return languageCode;
        }

        /// <summary>
        /// Gets/sets the current session
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLoggerPath(string value)
        {
            languageCode = value;
        }

        /// <summary>
        /// Gets the drag hand cursor from the resource
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Cursor GetCustomCursor()
        {
            // The cursor is built once and cached; later calls return the same instance.
            if (currentCursor == null)
            {
                MemoryStream stream = new MemoryStream((byte[])GetResourceImage());
                try
                {
                    currentCursor = new Cursor(stream);
                }
                finally
                {
                    // The stream is disposed even if the Cursor constructor throws, leaving
                    // currentCursor null so the next call tries again.
                    if (stream != null)
                        DisposeObject(stream);
                }
            }
            return currentCursor;
        }

        /// <summary>
        /// Gibt den Wert von das horizontale scroll bar element
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal HScrollBar GetHorizontalScroll()
        {
            return timeScrollBar;
        }

        /// <summary>
        /// Gibt den Wert von das vertikale scroll bar element
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VScrollBar GetVerticalScroll()
        {
            return verticalScroll;
        }

        /// <summary>
        /// Gibt den Wert von das picture box element
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PictureBox GetPlotBox()
        {
            return graphBox;
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorControl" /> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MonitorControl()
        {
            LaunchStartup();
            allowClose = true;
            syncLock = new object();
            channelCount = 10;
            inputPath = "";
            filePath = "";
            loadPath = "";
            currentFile = "";
            labelText = "";
            // These start the two markers at one sixth and five sixths of the plot width.
            minValue = 16.666666666666668;
            maxValue = 83.33333333333333;
            ActiveRowIndex = -1;
            zoomDialog = new DialogZoom();
            fileNames = new List<string>();
            lastUpdateTime = GetCurrentTime();
            tickCounter = new DocumentCacheSettings();
            statusLabel = new Label();
            progressWorker = new LoaderForm();
            displayMode = 1;
            columnCount2 = 1;
            isReady = true;
            toolTip = new ToolTip();
            hoverIndex = -1;
            isFrozen = true;
            performanceMeter = new PerformanceMeasure();
            lastPosition = -1.0;
            lastIndex = -1;
            lastRate = -1.0;
            savedCount = -1;
            // Starts 100 below zero.
            lastPosition2 = -20 * 5;
            labelFont = new Font((string)FormatItem(14456), 9F, FontStyle.Regular);
            // Child controls must exist before the mode, settings and lists below are applied and
            // the layout is built.
            InitializeControl(this);
            this.ComposerVersion = MonCtrlLib.ComposerVersion.Pro;
            SetMonitorMode(MonitorMode.OnLineData);
            SetConversionSettings(new ChartAppearance());
            SetSignals(new List<DriveParameterView>());
            SetChannels(new List<ChannelSettings>());
            BuildControlLayout();
            // The event is created before the thread starts so WriteColumnFiles can wait on it
            // from its first instruction.
            conversionSignal = new AutoResetEvent(false);
            converterThread = new Thread(new ThreadStart(WriteColumnFiles));
            StartThread(converterThread);
        }
    }
}
