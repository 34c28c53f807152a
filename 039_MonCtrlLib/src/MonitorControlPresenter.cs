using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO.Abstractions;
using System.Threading;
using System.Windows;
using Core.Bluetooth;
using Core.Lib;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;

#pragma warning disable 618

namespace MonCtrlLib
{
    [ExcludeFromCodeCoverage]
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        private IMonitorControl _view;

        private readonly IMonitorControlModel _model;
        private readonly IMonitorControlConfigurationProvider _configurationProvider;
        private readonly IMessageWindowService _messageWindowService;
        private readonly IFileSystem _fileSystem;
        private bool _disposed;
        private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;
        private readonly ICustomLogger _logger;
        private readonly IBluetoothConnection _bluetoothConnection;

        private static Dictionary<string, string> _translations;
        private static readonly Mutex _mutex = new();

        // The protector's string lookup, called by number (hidden strings: no text).
        private static string MDrmLDNy8GE604ofLp1(int id) => btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);

        /* Monitoring view events */
        public event EventHandler<MonitorUpdatedEventArgs> MonitorUpdated;

        /// <summary>
        /// Delegate passing in a value indicating whether the export should be in a short form facilitating the exporting of a single buffered image.
        /// Returns an IDialogExportGraph.
        /// </summary>
        private Func<bool, IDialogExportGraph> _createDialogExportGraph = shortForm => new DialogExportGraph(!shortForm);

        /// <summary>
        /// Delegate passing in IMonitorControl & the index of the signal whose mask is edited
        /// </summary>
        private Func<IMonitorControl, int, IDialogSignalMask> _createDialogSignalMask = (m, i) => new MonitorSettingsUI.MonitorSettingsForm(m, i);

        /// <summary>
        /// Delegate to return a IDialogSelecetDrive
        /// </summary>
        private Func<IDialogSelecetDrive> _createDialogSelectDrive = () => new DialogSelecetDrive();

        /// <summary>
        /// Delegate to return a IDlgWait
        /// </summary>
        private Func<IDlgWait> _createDlgWait = () => new DialogWait(null);

        /// <summary>
        /// Delegate passing in IMonitorControl holding the original Monitor data
        /// </summary>
        private Func<IMonitorControl, IDialogAlignSignals> _createDialogAlignSignals = m => new DialogAlignSignals(m);

        /// <summary>
        /// Delegate passing in IMonitorControl holding the Monitor data to be searched
        /// </summary>
        private Func<IMonitorControl, IDialogSearchData> _createDialogSearchData = m => new DialogSearchData(m);

        /// <summary>
        /// Delegate passing in IMonitorControl holding the Monitor data to be manipulated
        /// </summary>
        private Func<IMonitorControl, IMessageWindowService, IDialogArithmeticSignals> _createDialogArithmeticSignals = (m, s) => new DialogArithmeticSignals(m, s);

        /// <summary>
        /// Delegate to return a IDialogMonitorSettings
        /// </summary>
        private Func<IMessageWindowService, IDialogMonitorSettings> _createMonitorSettings = s => new DialogMonitorSettings(s);

        /// <summary>
        /// Delegate returning a IDialogChartSetting
        /// </summary>
        private Func<IDialogChartSetting> _createDialogChartSettings = () => new PropertyInspector.InspectorForm();

        /// <summary>
        /// Delegate passing in IMessageWindowService returning IDialogWait
        /// </summary>
        private Func<IMessageWindowService, IDialogWait> _createDialogWait = s => new DialogWait(s);

        /// <summary>
        /// Delegate passing in IMessageWindowService reurning IDialogZoom
        /// </summary>
        private Func<IMessageWindowService, IDialogZoom> _createDialogZoom = s => new DialogZoom(s);

        public MonitorControlPresenter(ICustomLogger logger, IMessageWindowService messageWindowService, IMonitorControlModel model, IMonitorControlConfigurationProvider configurationProvider, IFileSystem fileSystem,
            IUsageAnalyticsCollector usageAnalyticsCollector, IBluetoothConnection bluetoothConnection)
        {
            _configurationProvider = configurationProvider;
            _messageWindowService = messageWindowService;
            _model = model;
            _fileSystem = fileSystem;
            _usageAnalyticsCollector = usageAnalyticsCollector;
            _logger = logger;
            _bluetoothConnection = bluetoothConnection;

            if (_bluetoothConnection != null)
                _bluetoothConnection.AuthenticationEndedEvent += BluetoothConnectionOnAuthenticationEndedEvent;

            // The read thread starts here, so it is already running before Attach supplies a view.
            // With a null model no thread or TermEvent is created, and ShutDown would then fail on
            // _model.
            if (model != null)
            {
                // TermEvent is an auto-reset event, so each Set releases a single wait and then
                // resets itself.
                _model.TermEvent = new AutoResetEvent(false);
                _model.DataReadingThread = new Thread(RunMonitoringLoop);
                _model.DataReadingThread.Start();
            }
        }

        /// <summary>
        /// Call back called after the end of bluetooth device authentication.
        /// </summary>
        /// <param name="c">The sender of the event</param>
        /// <param name="e">The event data</param>
        private void BluetoothConnectionOnAuthenticationEndedEvent(object c, BluetoothDeviceAuthenticationEndsEventArgs e)
        {
            // Authentication that ends without a device leaves the current server binding
            // untouched.
            if (e?.DeviceDrive == null)
                return;

            // Bind the bluetooth serial connection to the monitors.
            _model.OPCServer = _bluetoothConnection.ServerInstance;

            // Notify the overall app that the serial port has changed.
            Application.Current.Dispatcher.Invoke(() => _view?.RestartSerialPort());
        }

        public void Attach(IMonitorControl view)
        {
            _view = view;
        }

        public void Detach()
        {
            _view = null;
        }

        /// <summary>
        /// The translations are held in a static field, so a change affects every presenter
        /// instance and every GetLangString call, not only this view.
        /// </summary>
        public void ChangeTranslations(Dictionary<string, string> translations)
        {
            _translations = translations;
            _model.LanguageChanged = true;
        }

        /// <summary>
        /// Lookup order: with no translations loaded, fall back to the resource manager, which may
        /// return null. With translations loaded, a missing key returns the key itself rather than
        /// null.
        /// </summary>
        internal static string GetLangString(string sKey)
        {
            if (_translations == null)
                return Strings.ResourceManager?.GetString(sKey);

            if (_translations.ContainsKey(sKey))
                return _translations[sKey];

            return sKey;
        }

        public ComposerVersion ComposerVersion
        {
            get => _model.ComposerVersion;
            set => _model.ComposerVersion = value;
        }

        public bool IsDemoOrOffline
        {
            get => _model.IsDemoOrOffLine;
            set
            {
                // The default configuration is read again only on the change from demo/offline
                // to live. Setting the same value again reads nothing.
                if (_model.IsDemoOrOffLine && !value)
                    ReadClick2Xml(true);

                _model.IsDemoOrOffLine = value;
            }
        }

        public IServer OPCServer
        {
            get => _model.OPCServer;
            set => _model.OPCServer = value;
        }

        public LaunchSelectionDialog LaunchDialog
        {
            get => _model.LaunchDialog;
            set => _model.LaunchDialog = value;
        }

        /// <summary>
        /// Check if monitor control can be closed - monitors are stopped
        /// </summary>
        public bool CanClose()
        {
            // Check if monitors are running and if so... stop
            if (_model != null && (_model.MonitorState == MonitorState.running || _model.MonitorState == MonitorState.paused))
            {
                _messageWindowService.ShowDialog(DialogType.YesNo, new DialogConfiguration(MonitorControlPresenter.GetLangString("LIT_LEAVETIP"), MonitorControlPresenter.GetLangString("LIT_LEAVETIP_DETAILED"), MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.YesNo));

                // Any result other than No, including a dialog closed without an answer, is
                // treated as consent to leave.
                if (MessageBoxResult.No == _messageWindowService.Result)
                    return false;

                _model.MonitorState = MonitorState.stopped;
                DelCachedSignal();
            }

            // Reached both when nothing was running and after a confirmed stop: unsaved logger data
            // is offered for saving (without Cancel) before the control closes.
            ProcessExternalPause(false);
            return true;
        }

        /// <summary>
        /// Returns null when there is no model, and a set with no model is ignored.
        /// </summary>
        public bool? PauseDataReading
        {
            get => _model?.PauseDataReading;
            set
            {
                if (_model != null)
                {
                    _model.PauseDataReading = value;
                }
            }
        }

        public void ShutDown()
        {
            int loopCount = 0;

            const int maxLoopCount = 30;

            // Set the terminate flag before signalling TermEvent, so the read thread sees the
            // shutdown request when it wakes.
            _model.IfApplicationIsShuttingDown = true;
            _model.TermEvent.Set();

            _model.StopDataReadingThread = true;

            // Wait at most about three seconds for the reading thread to clear the stop request as
            // it ends: 30 passes of 100 ms each. The loop checks the count before sleeping, so
            // shutdown goes ahead even if the thread has not ended after that.
            while (IsStopRequested())
            {
                if (loopCount++ >= maxLoopCount)
                    break;

                Thread.Sleep(100);
            }

            // The data reader is disposed only after the wait loop, so the read thread is not left
            // using a disposed reader while it is still winding down.
            if (_model.DataReader != null)
                _model.DataReader.Dispose();

            // The temporary files, the current directory's included, are deleted (on this thread)
            // before the default configuration is saved. Both run even when the wait loop gave up early.
            StopAndDeleteTemporaryFiles(false, true);

            SaveDefaultConfiguration(false);
        }

        public void HostSizeChanged()
        {
            //We may no longer have a parent to be able to do a refresh on
            if (_view == null)
                return;

            _view.Visible = false;

            // Keeps the monitor panel size at a floor of 10. A value of 4, for example, becomes
            // 10, while 25 is left as it is.
            if (_model.PanelSizeMonitor >= 10)
            {
                return;
            }

            _model.PanelSizeMonitor = 10;
        }

        /// <summary>
        /// Always returns true; it only sets the model's initialized flag the paint timer waits for.
        /// </summary>
        public bool InitialiseMonitor()
        {
            _model.IsInitialized = true;

            return true;
        }

        public void OpenMonitorFile()
        {
            // Opening a file is refused while monitoring is running or paused. The refusal is
            // logged and shown, so loaded data cannot replace a live session.
            if (_model.MonitorState == MonitorState.paused || _model.MonitorState == MonitorState.running)
            {
                _logger.Error(MonitorControlPresenter.GetLangString("LIT_MONITOR_FILE_OPEN_ERROR") + ": " + MonitorControlPresenter.GetLangString("LIT_FILE_INFORMATION"));
                _messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(MonitorControlPresenter.GetLangString("LIT_FILE_INFORMATION"), MonitorControlPresenter.GetLangString("LIT_MONITOR_FILE_OPEN_ERROR"), MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK));
            }
            else
            {
                OpenFile();
            }
        }

        /// <summary>
        /// Returns the model's value after the assignment, which may differ from lockState if the
        /// model adjusts it.
        /// </summary>
        public bool LockMonitor(bool lockState)
        {
            _model.IsLocked = lockState;

            // Return visibility state of virtual meter section.
            return _model.IsLocked;
        }
    
        /// <summary>Samples each signal's block of DataBuffer holds</summary>
        public int DataBufferLength
        {
            get { return _model.DataBuffer == null || _model.DataBuffer.Length == 0 || _model.DataBuffer[0] == null ? 0 : _model.DataBuffer[0].Length; }
        }

        public double GetFileSizeMB(string sFile)
        {
            return _fileSystem.FileInfo.FromFileName(sFile).Length / 1048576.0;
        }

        /// <summary>One temporary file holds one DataBuffer block of one signal</summary>
        public double GetTemporaryFileSizeMB()
        {
            return DataBufferLength * (double)sizeof(double) / 1048576.0;
        }

        public double GetTotalSizeOfTemporaryFilesMB()
        {
            return _model.NumberOfFiles * _model.Signals.Count * GetTemporaryFileSizeMB();
        }

        private int GetDataBufferLength()
        {
            return DataBufferLength;
        }

        // The two cursors are kept in the model as percent of the chart width.
        private int GetFirstCursor()
        {
            return (int)(_model.CursorLeftPercent * _view.ChartCtrl.Width / 100.0);
        }

        private int GetSecondCursor()
        {
            return (int)(_model.CursorRightPercent * _view.ChartCtrl.Width / 100.0);
        }

        private void SetFirstCursor(int x)
        {
            if (_view.ChartCtrl.Width > 0) _model.CursorLeftPercent = 100.0 * x / _view.ChartCtrl.Width;
        }

        private void SetSecondCursor(int x)
        {
            if (_view.ChartCtrl.Width > 0) _model.CursorRightPercent = 100.0 * x / _view.ChartCtrl.Width;
        }

        // SampleInterval is kept in microseconds (ms x 1000).
        private double GetSampleIntervalInSeconds()
        {
            return _model.MonitorSettings.SampleInterval / 1e6;
        }

        private bool IsStopRequested()
        {
            return _model.StopDataReadingThread;
        }

        private IDialogWait GetProgressWindow()
        {
            return DialogWait;
        }

        public void toolboxButtonOpenLegend_Click(object sender, EventArgs e)
        {
            OpenLegend(true);
        }

        public void toolboxButtonCloseLegend_Click(object sender, EventArgs e)
        {
            OpenLegend(false);
        }

        /// <summary>Shows (open) or hides the legend list, with the toolbox button that does the other</summary>
        public void OpenLegend(bool open)
        {
            _view.ListViewLegend.Visible = open && _model.Signals.Count > 0;
            _view.ToolboxButtonOpenLegend.Visible = !open;
            _view.ToolboxButtonCloseLegend.Visible = open;
        }

        /// <summary>Repaints the chart, its scales and the cursor bar</summary>
        private void RefreshView()
        {
            if (_view == null)
                return;
            _view.ChartCtrl.Invalidate();
            _view.HorzScale.Invalidate();
            _view.VertScaleLeft.Invalidate();
            _view.VertScaleRight.Invalidate();
            _view.CursorCtrl.Invalidate();
        }

        /// <summary>Empties the display buffer (marked as no data) and repaints</summary>
        private void ClearDisplay()
        {
            lock (_model.DatabufferLock)
            {
                if (_model.DisplayBuffer != null)
                    for (int i = 0; i < _model.DisplayBuffer.GetLength(0); i++)
                        for (int j = 0; j < _model.DisplayBuffer.GetLength(1); j++)
                            _model.DisplayBuffer[i, j] = MonitorControlModel.NO_DATA;
                _model.DisplayBufferFillIndex = 0;
                _model.DisplayBufferDataCounter = 0;
            }
            RefreshView();
        }

        /// <summary>Creates each signal's receive buffer, filled with the empty value, and the
        /// signals' lists for the writer (as 035's same step: 28800 samples for Entry, else 180000)</summary>
        private void ReinitializeSignalData()
        {
            lock (_model.DatabufferLock)
            {
                int length = _model.ComposerVersion == ComposerVersion.Entry ? 28800 : 180000;
                _model.SaveItemList = new List<List<double>>();
                for (int i = 0; i < _model.Signals.Count; i++)
                    _model.SaveItemList.Add(new List<double>());
                _model.DataBufferFillIndex = 0;
                _model.DataBuffer = new double[_model.MaxNumberOfSignals][];
                _model.NumberOfFiles = 0;
                for (int i = 0; i < _model.Signals.Count && i < _model.MaxNumberOfSignals; i++)
                {
                    _model.DataBuffer[i] = new double[length];
                    for (int j = 0; j < length; j++)
                        _model.DataBuffer[i][j] = MonitorControlModel.NO_DATA;
                }
            }
        }

        /// <summary>Takes each signal's and arithmetic signal's range (MinValue, MaxValue) into
        /// ActualMin/ActualMax by the combined index (as 035's same step)</summary>
        private void InitChList()
        {
            for (int i = 0; i < _model.Signals.Count + _model.ArithmeticSignals.Count; i++)
            {
                if (i < _model.Signals.Count)
                {
                    _model.ActualMin[i] = _model.Signals[i].MinValue;
                    _model.ActualMax[i] = _model.Signals[i].MaxValue;
                }
                else
                {
                    _model.ActualMin[i] = _model.ArithmeticSignals[i - _model.Signals.Count].MinValue;
                    _model.ActualMax[i] = _model.ArithmeticSignals[i - _model.Signals.Count].MaxValue;
                }
            }
        }

        /// <summary>Empties the receive buffer and forgets its temporary files, then creates the
        /// display buffer anew (InitDisplayBuffer, 035's InitializeSignalTable at this step)</summary>
        private void ClearBuffers()
        {
            lock (_model.DatabufferLock)
            {
                if (_model.DataBuffer != null)
                    foreach (double[] signalData in _model.DataBuffer)
                        if (signalData != null)
                            for (int j = 0; j < signalData.Length; j++)
                                signalData[j] = MonitorControlModel.NO_DATA;
                _model.DataBufferFillIndex = 0;
                _model.NumberOfFiles = 0;
            }
            InitDisplayBuffer();
        }

        /// <summary>Creates the display buffer, filled with the empty value: a ring of the samples
        /// of one time scale plus 30 columns, one row per signal and arithmetic signal (as 035's
        /// InitializeSignalTable; a zero sample interval throws there too)</summary>
        private void InitDisplayBuffer()
        {
            lock (_model.DatabufferLock)
            {
                _model.DisplayBufferLen = 30 + 1000000 * MonCtrlStyle.TimeScaleLength / _model.MonitorSettings.SampleInterval;
                _model.DisplayBuffer = new double[_model.Signals.Count + _model.ArithmeticSignals.Count, _model.DisplayBufferLen];
            }
            // Filled with the empty value and its indexes reset by the display's clear step.
            ClearDisplay();
        }
    }
}
