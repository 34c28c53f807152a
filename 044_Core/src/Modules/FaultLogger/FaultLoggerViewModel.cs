using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Core.Bluetooth;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.Events;
using Core.Lib.Utils;
using Core.Lib.ViewModel.Events;
using Core.Modules.FaultLogger.View;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.StatusWindow;
using Core.UserControls;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.FaultLogger
{
    public class FaultLoggerViewModel : INotifyPropertyChanged, IDriveViewModel, IViewModel, IDisposable
    {
        /// <summary>
        /// The dispatcher proxy.
        /// </summary>
        private readonly IDispatcherProxy dispatcherProxy;

        /// <summary>
        /// The drive service.
        /// </summary>
        private readonly IDriveService driveService;

        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Guards the start of the update worker.
        /// </summary>
        private readonly object reentrancyLock = new object();

        private IBluetoothConnection bluetoothConnection;

        private bool isDisposed;

        /// <summary>
        /// The drive with drive parameter source.
        /// </summary>
        private IUiDrive drive;

        /// <summary>
        /// The drive parameter source.
        /// </summary>
        private IDriveParameterSource driveParameterSource;

        /// <summary>
        /// The fault logger which reads the fault log messages.
        /// </summary>
        private Core.Lib.BaseClass.FaultLogger faultLogger;

        /// <summary>
        /// The OPC server.
        /// </summary>
        private IServer opcServer;

        /// <summary>
        /// The progress window.
        /// </summary>
        private IProgressWindow progressWindow;

        /// <summary>
        /// The UpdateWorker.
        /// </summary>
        private BackgroundWorker updateWorker;

        /// <summary>
        /// Creates a new instance of the <see cref="FaultLoggerViewModel" /> class.
        /// </summary>
        public FaultLoggerViewModel(FaultLoggerView faultLoggerView, ICustomLogger logger, IDriveService driveService
            , IServer opcServer, ILocalizationProvider localizationProvider, IMessageWindowProvider messageWindowProvider
            , IEventAggregator eventAggregator, IDispatcherProxy dispatcherProxy, IBluetoothConnection bluetoothConnection)
        {
            this.faultLoggerView = faultLoggerView;
            Logger = logger;
            this.driveService = driveService;
            this.opcServer = opcServer;
            LocalizationProvider = localizationProvider;
            MessageWindowProvider = messageWindowProvider;
            this.eventAggregator = eventAggregator;
            this.dispatcherProxy = dispatcherProxy;
            this.bluetoothConnection = bluetoothConnection;
            updateWorker = SetupUpdateWorker();
            FaultMessages = new ObservableCollection<FaultLogMessage>();
            WireUpView();

            ClearCommand = new DelegateCommand<object>(ClearFaultLogMessage);
            RefreshCommand = new DelegateCommand<object>(RefreshMessages);
        }

        /// <summary>
        /// The property change event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Clears all fault log messages.
        /// </summary>
        public DelegateCommand<object> ClearCommand { get; }

        /// <summary>
        /// Get the fault log messages.
        /// </summary>
        public ObservableCollection<FaultLogMessage> FaultMessages { get; set; }

        public bool IsBluetoothDrive { get; set; }
        /// <summary>
        /// Refresh all fault log messages
        /// </summary>
        public DelegateCommand<object> RefreshCommand { get; }

        /// <summary>
        /// Gets the serialized channel and node of the attached drive.
        /// </summary>
        public string SerializedState
        {
            get {
                if (drive == null)
                {
                    // An empty string marks that no drive is attached; otherwise the channel and
                    // node are serialized.
                    return string.Empty;
                }

                StatusDriveDTO driveDTO = new StatusDriveDTO();
                driveDTO.Channel = drive.Channel;
                driveDTO.DriveNode = drive.DriveNode;

                return ClassSerializer.Serialize(driveDTO);
            }
        }

        /// <summary>
        /// Returns the view instance.
        /// </summary>
        public IView View => faultLoggerView;

        /// <summary>
        /// Gets the view.
        /// </summary>
        protected FaultLoggerView faultLoggerView { get; private set; }

        /// <summary>
        /// Gets the localization provider.
        /// </summary>
        protected ILocalizationProvider LocalizationProvider { get; }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        protected ICustomLogger Logger { get; }

        /// <summary>
        /// Gets the message window provider.
        /// </summary>
        protected IMessageWindowProvider MessageWindowProvider { get; }

        /// <summary>
        /// Check if the view is connected to a FaultLogger
        /// </summary>
        /// <returns>
        /// True if the view is connected to a drive
        /// </returns>
        public bool AttachedToDrive()
        {
            return faultLogger != null;
        }

        /// <summary>
        /// Tries to connect the view with the fault logger. If the fault logger cannot be connected
        /// the view will stay without fault logger. This action can be invoked again to retry connecting
        /// the view with the fault logger.
        /// </summary>
        /// <param name="channel">The channel/server index on which the drive is located.</param>
        /// <param name="node">The <see cref="Drive.Node"/> of the drive.</param> 
        public void AttachToBluetoothDrive(int channel, int node)
        {
            // Removes the handlers of any earlier drive, so repeated attaching never subscribes
            // twice.
            DetachDrive();

            // The Bluetooth connection's server replaces opcServer. Later lookups, such as
            // ShowFaultLogData, go to that server.
            opcServer = bluetoothConnection.ServerInstance;
            drive = driveService.AttachedBluetoothDrive;
            ((IAuthenticatedDrive)drive).UserAuthenticationStateChanged += Drive_UserAuthenticationStateChanged;

            // Without an active Bluetooth drive there is no parameter source.
            driveParameterSource = (IDriveParameterSource)bluetoothConnection.ActiveDrive?.GetParameterSource();

            if (driveParameterSource != null)
            {
                driveParameterSource.ConnectionChanged += DriveParameterSource_ConnectionChanged;
            }

            // Activity follows whether a Bluetooth drive is active. Later changes arrive through
            // ConnectionChanged.
            View.IsActive = bluetoothConnection.ActiveDrive != null;
            // The view's dispose callback disposes this view model. The null return value is not
            // used here.
            View.Dispose = () => { this.Dispose(); return null; };

            // Without a fault logger the view stays attached but empty, and AttachedToDrive
            // returns false, so attaching can be retried.
            this.faultLogger = drive?.GetFaultLogger();

            if (faultLogger != null)
            {
                faultLogger.Updated += FaultLogger_Updated;
            }

            // Starts the first read right away, with the progress window shown.
            UpdateMessages(false);
        }

        /// <summary>
        /// Tries to connect the view with the fault logger. If the fault logger cannot be connected
        /// the view will stay without fault logger. This action can be invoked again to retry connecting
        /// the view with the fault logger.
        /// </summary>
        /// <param name="channel">The channel/server index on which the drive is located.</param>
        /// <param name="node">The <see cref="Drive.Node"/> of the drive.</param>
        public void AttachToDrive(int channel, int node)
        {
            ChangeDriveAttachmentState(channel, node);
            UpdateMessages(false);
        }

        /// <summary>
        /// Detaches the drive.
        /// </summary>
        public void DetachDrive()
        {
            if (drive != null)
            {
                ((IAuthenticatedDrive)drive).UserAuthenticationStateChanged -= Drive_UserAuthenticationStateChanged;

                drive = null;
            }

            if (driveParameterSource != null)
            {
                driveParameterSource.ConnectionChanged -= DriveParameterSource_ConnectionChanged;
                driveParameterSource = null;
            }

            if (faultLogger != null)
            {
                faultLogger.Updated -= FaultLogger_Updated;
                faultLogger = null;
            }
        }

        /// <summary>
        /// Releases the update worker and detaches the drive.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Refreshes the log messages while the view has the focus.
        /// </summary>
        /// <param name="autoUpdate">
        /// True to update without showing the progress window.
        /// </param>
        public void RefreshLogMessages(bool autoUpdate = false)
        {
            // Refreshes, including the read on the fault logger, are skipped entirely while the
            // view is not focused.
            if (!View.HasFocus)
            {
                return;
            }

            // Asks the fault logger to reload, then reads its current messages through the worker.
            faultLogger?.UpdateMessages();
            UpdateMessages(autoUpdate);
        }

        protected internal static uint CalculateInterval(DataloggerConfiguration config)
        {
            if(config == null)
            {
                // UInt32.MaxValue stands for an unknown interval when no configuration was parsed.
                return UInt32.MaxValue;
            }
            // The product of TimeLevel and Multiplier is only checked for overflow in a checked
            // context. In the default unchecked context a large product wraps around instead of
            // reaching the catch. Example: 10 × 50 = 500.
            try
            {
                return config.TimeLevel * config.Multiplier;
            }
            catch
            {
                return UInt32.MaxValue;
            }
        }

        /// <summary>
        /// Change the value of the drive parameter source to connect to a new drive
        /// </summary>
        /// <param name="channel"> New channel</param>
        /// <param name="driveNode"> New node</param>
        protected internal void ChangeDriveAttachmentState(int channel, int driveNode)
        {
            DetachDrive();

            // Casting to IAuthenticatedDrive throws if the drive does not implement it.
            drive = driveService.GetDrive(channel, driveNode);
            ((IAuthenticatedDrive)drive).UserAuthenticationStateChanged += Drive_UserAuthenticationStateChanged;

            driveParameterSource = opcServer.GetParameterSource(channel, driveNode);

            if (driveParameterSource != null)
            {
                driveParameterSource.ConnectionChanged += DriveParameterSource_ConnectionChanged;
            }

            // The view is inactive when there is no server or the drive is not connected.
            View.IsActive = opcServer != null && opcServer.DriveConnected(channel, driveNode);
            View.Dispose = () => { this.Dispose(); return null; };

            this.faultLogger = drive?.GetFaultLogger();
            if (faultLogger != null)
            {
                faultLogger.Updated += FaultLogger_Updated;
            }
        }

        /// <summary>
        /// Gets the logging time from the current Log messages.
        /// </summary>
        /// <param name="loggerFileRef">The fileRef of the datalogger.</param>
        /// <returns>
        /// The logging time from the log messages. If the time cannot be found the current time of the
        /// system in returned.
        /// </returns>
        protected internal DateTime GetLogTime(uint loggerFileRef)
        {
            try
            {
                DateTime time;
                foreach(var msg in FaultMessages)
                {
                    // Only the first message with a matching file reference decides the time, even
                    // if later messages share it.
                    if (msg != null && msg.FileRef == loggerFileRef) // first message with the same fileRef is used
                    {
                        // The fixed format "dd-MM-yyyy; HH:mm:ss" is tried first, for example
                        // "03-07-2021; 14:05:09". Any other text falls back to Convert.ToDateTime
                        // with the current culture. If that throws, the error is logged and the
                        // current time is used.
                        if(DateTime.TryParseExact(msg.Time, "dd-MM-yyyy; HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out time)){
                            return time;
                        }
                        else
                        {
                            return Convert.ToDateTime(msg.Time);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("[GetLogTime]" + e.Message);
            }

            // Also reached when no message matches or FaultMessages is empty.
            return DateTime.Now;
        }

        /// <summary>
        /// Setup the OPC update worker.
        /// </summary>
        /// <returns>The configured <see cref="BackgroundWorker"/> instance.</returns>
        protected internal BackgroundWorker SetupUpdateWorker()
        {
            var worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += UpdateWorker_DoWork;
            worker.RunWorkerCompleted += UpdateWorkerCompleted;
            return worker;
        }

        /// <summary>
        /// Show Data Logger Data from a download or from a file
        /// </summary>
        /// <param name="loggerFileRef">The File Ref Number of the FaultLogger</param>
        protected internal void ShowFaultLogData(uint loggerFileRef)
        {
            if (drive == null)
            {
                return;
            }

            // The drive is looked up on the current opcServer by the channel and node of the
            // attached drive. A null result skips parsing and the offline log message is shown.
            IDeviceDrive opcDrive = opcServer.GetDrive(drive.Channel, drive.DriveNode);

            ProgressShowWindow(LocalizationProvider.GetTranslation("Datalogger_Upload"), null);

            try
            {
                var worker = new BackgroundWorker();
                worker.WorkerSupportsCancellation = false;
                worker.DoWork += (sender, args) =>
                {
                    DataloggerConfiguration dataloggerConfig = null;
                    DataloggerSampleSets configMap = default(DataloggerSampleSets);
                    bool quick = false;
                    // The log time is read here on the worker thread while FaultMessages belongs
                    // to the UI thread. A refresh running at the same time can make the loop
                    // throw, and then the current time is used.
                    DateTime logTime = GetLogTime(loggerFileRef);

                    if (opcDrive != null)
                    {
                        // A drive that reports no dataloggers, and is an OpcDrive, is parsed by
                        // the dedicated x80 parser. All other drives use their own datalogger
                        // reader.
                        if (opcDrive.Properties.NumberOfDataloggers == 0 && opcDrive is OpcDrive)
                        {
                            var parser = new Modules.OpcServer.OPCx80FaultDataloggerParser();
                            quick = parser.ReadAndParseFaultDataLogger(loggerFileRef, out dataloggerConfig, out configMap, opcDrive as OpcDrive);
                        }
                        else
                        {
                            quick = opcDrive.GetDataLogger().ReadAndParseFaultDataLogger(loggerFileRef, out dataloggerConfig, out configMap);
                        }
                    }

                    // A false result also covers a missing drive. No data is shown, and the
                    // progress window is still closed by the completed handler.
                    if (!quick)
                    {
                        string tempMsg = LocalizationProvider.GetTranslation("monitorOfflineLog");
                        Logger.Debug(typeof(FaultLoggerViewModel), tempMsg);
                        MessageWindowProvider.Show(tempMsg);
                        return;
                    }

                    try
                    {
                        uint interval = CalculateInterval(dataloggerConfig);
                        InstanceContainer.MonitorModuleInstance.ShowDataloggerData(
                            interval, ref dataloggerConfig, ref configMap, logTime);
                    }
                    catch (Exception e)
                    {
                        string tempMsg = LocalizationProvider.GetTranslation("error_open_faultlog");
                        Logger.Debug(typeof(FaultLoggerViewModel), tempMsg + "; " + e.Message);
                        MessageWindowProvider.Show(tempMsg);
                    }
                };

                worker.RunWorkerCompleted += (sender, args) =>
                {
                    // Closing goes through the dispatcher because the progress window was opened
                    // on the UI thread.
                    dispatcherProxy.BeginInvoke((Action)(() => ProgressHideWindow()));
                };

                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                var translation = LocalizationProvider.GetTranslation("monitorOfflineLog");
                Logger.Debug(typeof(FaultLoggerViewModel), translation + "; " + ex.Message);

                MessageWindowProvider.Show(translation + ";");
                ProgressHideWindow();
            }
        }

        /// <summary>
        /// Update the messages if no background task is in progress. The <see cref="UpdateWorker_DoWork"/>
        /// will be the task to execute to update the log messages.
        /// </summary>
        /// <param name="skipProgressWindow">Don't show a ProgressWindow</param>
        protected internal void UpdateMessages(bool skipProgressWindow)
        {
            Logger.Info(typeof(FaultLoggerViewModel), "");

            // The progress window is shown before the busy check. If the request is dropped, the
            // running worker's completed handler still closes it, and ProgressShowWindow never
            // opens a second window.
            if (!skipProgressWindow)
            {
                ProgressShowWindow(LocalizationProvider.GetTranslation(""), new Action(CancelReading));
            }

            // The lock and the IsBusy check make a request that arrives while a read is running a
            // no-op, because RunWorkerAsync throws on a busy worker. The dropped request does not
            // queue a second read.
            lock (reentrancyLock)
            {
                if (!updateWorker.IsBusy)
                {
                    updateWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Handles updates after the background worker finished.
        /// </summary>
        /// <param name="sender">The action requestor.</param>
        /// <param name="e">Result arguments.</param>
        protected internal void UpdateWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed read leaves the current list untouched and only closes the progress window,
            // so the user keeps the last messages that were read successfully.
            if(e.Error != null)
            {
                Logger.Info(typeof(FaultLoggerViewModel), "Update messages, got no data from OPC!");
                dispatcherProxy.BeginInvoke((Action)(() => ProgressHideWindow()));
                return;
            }
            
            if (e.Result != null)
            {
                var results = e.Result as List<FaultLogMessage>;
                // The completed event may not arrive on the UI thread, and FaultMessages is bound
                // to the view, so the list is rebuilt through the dispatcher proxy.
                dispatcherProxy.BeginInvoke((Action)(() => {
                    ProgressHideWindow();
                    FaultMessages.Clear();
                    foreach (var msg in results)
                    {
                        FaultMessages.Add(msg);
                    }

                    faultLoggerView.Data = FaultMessages;
                    // An empty property name tells WPF bindings that every property of this
                    // instance may have changed.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(""));
                }));
            }
        }

        /// <summary>
        /// Dispose the instance
        /// </summary>
        /// <param name="disposing">true if Dispose was called by the user, false if Dispose was called
        /// from the Finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // The drive is detached first, so late Updated or authentication events cannot
                // start a new read while the worker is being stopped.
                DetachDrive();

                if (faultLoggerView != null)
                {
                    faultLoggerView.IsActive = false;
                    faultLoggerView.Dispose = null;
                    faultLoggerView.DataContext = null;
                    faultLoggerView.Data = null;
                    faultLoggerView.ActionFlogDataShow = null;
                    faultLoggerView = null;
                }

                if (updateWorker != null)
                {
                    // Off a dispatcher thread, disposal blocks until the worker stops, in steps of
                    // 200 ms. GetMessages only ends early if it reacts to the cancellation, so a
                    // long read keeps this loop waiting. On a dispatcher thread it does not wait,
                    // because the busy flag only clears once that thread dispatches again.
                    while (updateWorker.IsBusy && Dispatcher.FromThread(Thread.CurrentThread) == null)
                    {
                        updateWorker.CancelAsync();
                        Thread.Sleep(200);
                    }

                    // Handlers are removed here, so a finishing run can no longer call into this
                    // disposed instance.
                    updateWorker.DoWork -= UpdateWorker_DoWork;
                    updateWorker.RunWorkerCompleted -= UpdateWorkerCompleted;
                    updateWorker.Dispose();
                    updateWorker = null;
                }
            }

            isDisposed = true;
        }

        /// <summary>
        /// Wire up the view controls
        /// </summary>
        private void WireUpView()
        {
            if (faultLoggerView == null)
            {
                return;
            }

            this.faultLoggerView.DataContext = this;
            this.faultLoggerView.Data = FaultMessages;
            this.faultLoggerView.ActionFlogDataShow = ShowFaultLogData;
            // The view may close only while no update read is running. After disposal updateWorker
            // is null and closing is allowed.
            this.faultLoggerView.CanClose = new Func<bool>(() => updateWorker == null || !updateWorker.IsBusy);
        }

        private void ProgressHideWindow()
        {
            if (progressWindow != null)
            {
                progressWindow.Close();
                progressWindow = null;
            }
        }

        private void ProgressShowWindow(string message, Action cancel = null)
        {
            // Only one progress window exists at a time. A second request keeps the first window,
            // its message and its cancel action.
            if (progressWindow != null)
            {
                return;
            }

            progressWindow = new ProgressDialogHelper(dispatcherProxy, LocalizationProvider) { CancelProcedure = cancel };
            // The cancel button is visible only when a cancel action is given. The fault data
            // upload passes none, so it cannot be cancelled.
            progressWindow.CreateAndShowDialog(message,
                cancel != null ? Visibility.Visible : Visibility.Collapsed, true);
        }

        private void DriveParameterSource_ConnectionChanged(object sender, ConnectionChangedEventArgs eventArgs)
        {
            // Other connection event types leave the active state unchanged.
            if (eventArgs.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                View.IsActive = eventArgs.IsConnected;
            }
        }

        /// <summary>
        /// The actual UpdateWorker task that is used to load messages from the fault logger.
        /// </summary>
        /// <param name="sender">The UpdateWorker.</param>
        /// <param name="e">The arguments of the DoWork event.</param>
        private void UpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; with no fault logger attached the result is an empty
            // list, so the completed handler clears the shown messages instead of skipping the
            // update.
            e.Result = faultLogger?.GetMessages() ?? new List<FaultLogMessage>();
        }

        private void ClearFaultLogMessage(object obj)
        {
            string alertMessage;
            string headerMessage;
            alertMessage = LocalizationProvider.GetTranslation("clearMessages");
            headerMessage = LocalizationProvider.GetTranslation("confirmation");

            if (MessageWindowProvider.ShowDialog(alertMessage, headerMessage, MessageBoxButton.YesNo, MessageBoxImage.None)
                == MessageBoxResult.Yes)
            {
                // Clears only the displayed list; the next refresh reads the messages again from
                // the fault logger.
                FaultMessages.Clear();
            }
        }

        /// <summary>
        /// Updates the messages.
        /// </summary>
        /// <param name="obj">
        /// not used
        /// </param>
        private void RefreshMessages(object obj)
        {
            UpdateMessages(false);
        }

        /// <summary>
        /// Requests closing the view when the user is no longer authenticated.
        /// </summary>
        /// <param name="sender">The drive.</param>
        /// <param name="eventArgs">The authentication state.</param>
        private void Drive_UserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs eventArgs)
        {
            // Losing authentication publishes a close request for this view model type and drive.
            // Closing the view is left to the subscriber.
            if(!eventArgs.IsUserAuthenticated)
            { 
                eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>()
                    .Publish(new DriveViewModelCloseRequestedEventArgs(this.GetType(), eventArgs.Drive));
            }
        }

        /// <summary>
        /// Updates the messages on the view's dispatcher when the fault logger has new data.
        /// </summary>
        private void FaultLogger_Updated()
        {
            // The fault logger event can be raised off the UI thread. Marshalling to the view's
            // dispatcher keeps the progress window and the worker start on the UI thread. If the
            // view was already released, faultLoggerView is null here.
            faultLoggerView.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => UpdateMessages(false)));
        }

        private void CancelReading()
        {
            // With no fault logger, cancelling does nothing and the running read completes
            // normally.
            faultLogger?.CancelReading();
        }
    }
}
