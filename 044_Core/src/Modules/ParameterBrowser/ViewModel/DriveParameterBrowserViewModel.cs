/*
 * Drives a parameter browser window for one drive, reached either through the active Bluetooth
 * drive or through the server at a channel and drive node. OpenFrom records that identity, binds
 * the drive in InitDrive, and attaches a parameter source taken from the Bluetooth drive or the
 * repository. Reload later re-reads the source and restarts updating. Connection events from the
 * parameter source and from the user-set view model go through HandleConnectionChangedEvent, which
 * reloads on a status change and disables the view on shutdown. Saving parameters picks a backup
 * mode from the connection type, a user setting, the OPC timeout and, if needed, the user's
 * answer.
 */
using Core.Bluetooth;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.IniParsing;
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using Core.Modules.OpcServer;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.Views;
using Core.Properties;
using Core.UserControls.Dialogs;
using Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    /// <summary>
    /// Channel, DriveNode, DriveName and IsBluetoothDrive decide whether every lookup here uses the
    /// Bluetooth active drive or the server's channel and node.
    /// </summary>
    public class DriveParameterBrowserViewModel : BaseParameterBrowserViewModel, IPrintable, IPrintableContentSelection
    {
        /// <summary>
        /// Reads the OPC configuration file when the save path needs the low-priority timeout.
        /// </summary>
        private readonly IIniFileHandler _iniFileHandler;
        /// <summary>
        /// Holds the same instance that is passed to the base as the user-set view model. InitDrive
        /// and Reload also use it to bind the drive and to check user-set support.
        /// </summary>
        private readonly IOnlineUserSetViewModel FileBrowser;

        public DriveParameterBrowserViewModel(Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2 view, Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator, Core.Lib.Interface.IServer server, Core.Lib.Files.IFileNameGenerator fileNameGenerator, Core.Lib.Interface.ICustomLogger logger, Core.Lib.Interface.ILocalizationProvider localizationProvider, Core.Lib.Interface.IDriveAccessibilityService driveAccessibilityService, System.IO.Abstractions.IFileSystem fileSystem, Core.Interfaces.IPumpMessage pumpMessage, Core.Lib.Interface.IRepository repository, Core.Lib.Interface.IWindowManager windowManager, Core.Lib.UserControls.MessageWindowServices.IMessageWindowService messageWindowService, Core.Lib.App.IAppSettingsProvider appSettingsProvider, Core.Lib.Threading.IDispatcherProxy dispatcherProxy, Unity.IUnityContainer unityContainer, Core.Utils.Interfaces.IActionWithProgressProvider actionWithProgressProvider, Core.Modules.ParameterBrowser.GroupsAndParameters.IGroupsAndParametersHandlerFactory groupsAndParametersHandlerFactory, Core.Lib.UsageAnalytics.IUsageAnalyticsCollector usageAnalyticsCollector, Core.Bluetooth.IBluetoothConnection bluetoothConnection, Core.Lib.IniParsing.IIniFileHandler iniFileHandler, Core.Modules.ParameterBrowser.UserSets.IOnlineUserSetViewModel onlineUserSetViewModel)
            : base(view, eventAggregator, server, fileNameGenerator, logger, localizationProvider, driveAccessibilityService, fileSystem, pumpMessage, repository, windowManager, messageWindowService, appSettingsProvider, dispatcherProxy, onlineUserSetViewModel, unityContainer, actionWithProgressProvider, groupsAndParametersHandlerFactory, usageAnalyticsCollector, bluetoothConnection)
        {
            _iniFileHandler = iniFileHandler;
            FileBrowser = onlineUserSetViewModel;
        }


        /// <summary>
        /// Builds a ParameterBrowserState tagged as a drive source from the current name, channel,
        /// node and the view's visible columns, then returns it as the ClassSerializer text.
        /// </summary>
        public string SerializedState
        {
            get
            {
                var parameterBrowserState = new ParameterBrowserState()
                {
                    DataSourceType = (int)DataSourceType.Drive,
                    Identifier = DriveName,
                    Channel = Channel,
                    DriveNode = DriveNode,

                    VisibleColumns = this.ParameterBrowserView.VisibleColumns
                };

                return ClassSerializer.Serialize(parameterBrowserState);
            }
        }

        public override bool IsResetToDefaultEnabled()
        {
            // With no bound drive, the null result falls back to false, so reset stays enabled. It
            // is disabled only when the drive reports its parameter system as locked.
            return !(DriveInstance?.IsParameterSystemLocked ?? false);
        }

        /// <summary>
        /// Re-reads the parameter source for the current identity and attaches it only when one is
        /// found, so a missing source leaves the earlier attachment in place. It then refreshes the
        /// active flag, rebinds DriveInstance and starts its updating. The return value is always
        /// null.
        /// </summary>
        public object Reload()
        {
            IDriveParameterSource driveParameterSource = default;
            if (IsBluetoothDrive)
            {
                driveParameterSource = (IDriveParameterSource)(bluetoothConnection?.ActiveDrive)?.GetParameterSource();
            }
            else
            {
                driveParameterSource = (IDriveParameterSource)ServerInstance?.GetParameterSource(Channel, DriveNode);
            }
            if (driveParameterSource != null)
            {
                AttachDriveParameterSource(driveParameterSource);
            }

            View.IsActive = IsBluetoothDrive ? bluetoothConnection?.ActiveDrive != null : ServerInstance.DriveConnected(Channel, DriveNode);
            InitDrive();
            DriveInstance?.StartUpdating();

            // When user sets are not supported, or FileBrowser is null, parameters are reloaded on
            // a thread-pool task. Reload does not wait for that task, so it returns before the
            // reload finishes.
            if (FileBrowser?.AreUserSetsSupported != true)
            {
                Task.Run(ReloadParametersAsync);
            }
            return null;
        }

        /// <summary>
        /// Returns false without any dialog when the server is not a ServerBase. Otherwise it
        /// returns false after a failure dialog when the drive reports lost connectivity, and
        /// defers to the base check when it does not.
        /// </summary>
        public override bool ShowPreNotificationMessage()
        {
            bool connectivityLost = false;
            if (ServerInstance is ServerBase serverBase)
            {
                // The identification key is formatted with channel and node, so each drive reads
                // its own flag.
                string identificationValue = string.Format(IdentificationKeys.IdenitificationValue, Channel, DriveNode);
                var parameterValue = serverBase.ReadValue(identificationValue);
                if (parameterValue == null)
                {
                    connectivityLost = false;
                }
                else
                {
                    // A non-null value must be a boxed bool; any other type makes this cast throw.
                    connectivityLost = (bool)parameterValue;
                }
            }
            else
            {
                return false;
            }
            if (!connectivityLost)
            {
                return base.ShowPreNotificationMessage();
            }
            else
            {
                MessageWindowService.ShowDialog(
                    DialogType.Failed,
                    new DialogConfiguration(
                        LocalizationProvider.GetTranslation("PreNotification"),
                        LocalizationProvider.GetTranslation("DriveConnectivityLostDetails"),
                        new Guid("80834f09-660d-4af6-8304-56d629a87b1a"),
                        MessageBoxButton.OK));
                return false;
            }
        }

        /// <summary>
        /// Returns true on success and also when no parameter source exists; in that case any
        /// attached source is detached first. It returns false only when an exception is caught and
        /// logged. The progress window is closed in the finally block on every path.
        /// </summary>
        internal bool OpenFrom(Guid windowId, string driveName, int channel, int drivenode)
        {
            IDriveParameterSource driveParameterSource = default;
            ProgressDialog progress = null;

            // The identity must be set before InitDrive, because InitDrive looks up the drive by
            // Channel and DriveNode.
            WindowId = windowId;
            DriveName = driveName;
            Channel = channel;
            DriveNode = drivenode;

            progress = new ProgressDialog(false, LocalizationProvider)
            {
                ProgressBarVisibility = Visibility.Hidden,
                CancelButtonVisibility = Visibility.Hidden,
                Description = LocalizationProvider.GetTranslation("UpdatingParameter")
            };
            progress.CreateCustomWindow();

            InitDrive();

            try
            {
                if (IsBluetoothDrive)
                {
                    driveParameterSource = (IDriveParameterSource)bluetoothConnection?.ActiveDrive?.GetParameterSource();
                }

                else
                {
                    // Non-Bluetooth drives load their source from the repository here, whereas
                    // Reload asks the server for it.
                    driveParameterSource = (IDriveParameterSource)Repository?.Load(Channel, DriveNode);
                }

                if (driveParameterSource == null)
                {
                    DetachDriveParameterSource();
                    return true;
                }
                else
                {
                    AttachDriveParameterSource(driveParameterSource);
                }
                ReloadParameters();

                View.IsActive = IsBluetoothDrive ? bluetoothConnection?.ActiveDrive != null : ServerInstance.DriveConnected(channel, drivenode);

                // Offline-drive and file sources enable the view's updating control, so the user
                // can start updating for data that is not polled live.
                if (DriveParameterSource.DriveProperties.SourceType == DataSourceType.OfflineDrive
                    || DriveParameterSource.DriveProperties.SourceType == DataSourceType.OfflineDrive
                    || DriveParameterSource.DriveProperties.SourceType == DataSourceType.File)
                {
                    this.ParameterBrowserView.CanEnableUpdating = true;
                }

                return true;
            }
            catch (Exception exception)
            {
                Logger.Error(exception.ToString());
                return false;
            }
            finally
            {
                progress?.Close();
            }
        }

        protected internal static bool IsDriveConnectedByEthernet(string channelAddress)
        {
            if (channelAddress?.Count(_ => _ == '.') != 3)
            {
                return false;
            }
            var value = channelAddress?.Split(':').FirstOrDefault();
            return System.Net.IPAddress.TryParse(value, out var _);
        }

        /// <summary>
        /// Returns the first comma-separated field of DataAccessServer/LowPriorityTimeout, but only
        /// when the value has at least three fields. For example, "500,1000,2000" gives "500",
        /// while "500,1000" gives an empty string. A failed load or a blank value also gives an
        /// empty string.
        /// </summary>
        protected internal string GetLowPriorityTimeout(string iniFilePath)
        {
            var value = string.Empty;
            if (_iniFileHandler.Load(iniFilePath))
            {
                var opcTimeOutValues = _iniFileHandler.Get("DataAccessServer", "LowPriorityTimeout");
                if (!string.IsNullOrWhiteSpace(opcTimeOutValues))
                {
                    var splittedValue = opcTimeOutValues.Split(',');
                    if (splittedValue.Length >= 3)
                    {
                        value = splittedValue[0];
                    }
                }
            }

            return value;
        }
        /// <summary>
        /// Shows a Yes/No/Cancel critical-info dialog with the motor warning, the save warning and
        /// three task lines. It then returns the button result that the message service stores
        /// after ShowDialog.
        /// </summary>
        protected internal MessageBoxResult GetUserConsentForPartialBackup()
        {
            var userConsentMessage = new StringBuilder(Environment.NewLine);
            userConsentMessage.Append(LocalizationProvider.GetTranslation("MotorWillMove"));
            userConsentMessage.Append(Environment.NewLine);
            userConsentMessage.Append("");
            userConsentMessage.Append(Environment.NewLine);
            userConsentMessage.Append(Environment.NewLine);
            userConsentMessage.Append(LocalizationProvider.GetTranslation("SaveParamWarning"));
            MessageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(
                userConsentMessage.ToString(),
                LocalizationProvider.GetTranslation("CheckSystemStateSaveParameters"),
                new Guid("91fbe472-d052-45ca-a6b4-84ace5408a05"),
                MessageBoxButton.YesNoCancel, null, null, ContentDisplayMethod.ScrollableMessage, null, null, null),
                new List<TaskResult>
                {
                    (TaskResult)(LocalizationProvider.GetTranslation("ExecuteBackupProcess") + Environment.NewLine),
                    (TaskResult)(LocalizationProvider.GetTranslation("DoNotExecuteBackup") + Environment.NewLine),
                    (TaskResult)(LocalizationProvider.GetTranslation("PreventParameterLoss") + Environment.NewLine),
                });
            return MessageWindowService.Result;
        }
        /// <summary>
        /// Non-Ethernet drives save at once, with backup set to the QuickParameterBackup setting.
        /// Ethernet drives with that setting on save with backup. Otherwise the OPC low-priority
        /// timeout is checked: good latency saves without backup, and poor latency asks the user.
        /// Cancel aborts, Yes saves with backup, and any other answer saves without it.
        /// </summary>
        protected internal void VerifyLatencyAndSaveParameter(IDeviceDrive drive)
        {
            var executeBackup = Settings.Default.QuickParameterBackup;

            // A null drive makes the address null, which counts as not Ethernet.
            if (!IsDriveConnectedByEthernet(drive?.Properties.ChannelAddress))
            {
                SaveParameterSource(null, executeBackup);
                return;
            }

            if (executeBackup)
            {
                SaveParameterSource(null, true);
                return;
            }

            // The timeout is read from the OPC configuration editor's file in the public documents
            // folder.
            var opcConfigFile = Path.Combine(
                ApplicationFoldersProvider.Instance.PublicDocumentsDriveWare,
                Constants.OpcConfigurationEditorConfigFileName);

            var lowPriorityTimeout = GetLowPriorityTimeout(opcConfigFile);

            if (LatencyAnalyzer.HasGoodLatency(lowPriorityTimeout))
            {
                SaveParameterSource(null, false);
                return;
            }

            var saveParameterWarningResult = GetUserConsentForPartialBackup();
            if (saveParameterWarningResult == MessageBoxResult.Cancel)
            {
                return;
            }
            SaveParameterSource(null, saveParameterWarningResult == MessageBoxResult.Yes);
        }
        /// <summary>
        /// Column layout is saved and the parameter list cleared before the base dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ParameterBrowserView != null)
            {
                ParameterBrowserView.SaveColumnDetails();
            }

            if (Parameters != null)
            {
                Parameters.Clear();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Unhooks notifications from the previously bound drive before replacing it. On the new
        /// drive it removes and then re-adds the handler, so repeated calls with the same drive
        /// keep a single subscription. Button refresh is queued on the dispatcher and is not waited
        /// for. FileBrowser receives the drive even when it is null.
        /// </summary>
        protected override void InitDrive()
        {
            if (DriveInstance != null)
            {
                DriveInstance.Notification -= OnDriveForSingleViewNotification;
            }
            if (IsBluetoothDrive)
            {
                DriveInstance = (IDeviceDrive)bluetoothConnection?.ActiveDrive;
            }
            else
            {
                DriveInstance = ServerInstance?.GetDrive(Channel, DriveNode);
            }
            if (DriveInstance != null)
            {
                DriveInstance.Notification -= OnDriveForSingleViewNotification;
                DriveInstance.Notification += OnDriveForSingleViewNotification;
            }
            DispatcherProxy.BeginInvoke(new Action(() =>
            {
                RefreshButtons();
            }));
            FileBrowser.SetDrive(DriveInstance);
        }

        protected override void InitializeView()
        {
            base.InitializeView();

            if (this.ParameterBrowserView != null)
            {
                // Export and copy are switched on only for drive-backed browsers, after the base
                // view setup.
                this.ParameterBrowserView.IsExportEnabled = true;
                ParameterBrowserView.IsCopyEnabled = true;
            }
        }

        /// <summary>
        /// The model counts as initialized once InitDrive has bound a drive.
        /// </summary>
        protected override bool IsModelInitialized() => DriveInstance != null;

        protected override void OnUserSetViewModel_SourceConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // A null argument is ignored. Otherwise the shared handler runs and its consumed flag
            // is not used.
            if (e is null)
            {
                return;
            }
            HandleConnectionChangedEvent(e);
        }

        protected override void ParameterBrowserView_SaveParameterSource(object sender, EventArgs e)
        {
            // Stop halts the monitor and then proceeds to save; Closed and Cancel abort;
            // NoOperation and Continue proceed unchanged.
            var monitorWarningOptions = MonitoringWarningBackupRestore.ShowMonitoringWarning();
            switch (monitorWarningOptions)
            {
                case MonitorWarningOptions.NoOperation:
                case MonitorWarningOptions.Continue:
                    break;
                case MonitorWarningOptions.Stop:
                    Core.Utils.InstanceContainer.MonitorModuleInstance.StopMonitor();
                    break;
                case MonitorWarningOptions.Closed:
                case MonitorWarningOptions.Cancel:
                    return;
            }

            // The drive is looked up fresh instead of using DriveInstance, with the same Bluetooth
            // or server choice as InitDrive.
            IDeviceDrive drive = default;
            if (IsBluetoothDrive)
            {
                drive = (IDeviceDrive)bluetoothConnection?.ActiveDrive;
            }
            else
            {
                drive = ServerInstance?.GetDrive(Channel, DriveNode);
            }
            if (drive is null)
            {
                return;
            }
            _ = drive.DriveModel;
            VerifyLatencyAndSaveParameter(drive);
        }

        protected override void ParameterSourceConnectionChangedEventHandler(object sender, ConnectionChangedEventArgs e)
        {
            if (e is null)
            {
                return;
            }

            // The base handler always runs first for non-null events.
            base.ParameterSourceConnectionChangedEventHandler(sender, e);

            // Status changes and shutdowns are handled by the shared handler, which returns true
            // for them and ends processing here.
            if (HandleConnectionChangedEvent(e))
            {
                return;
            }

            if (e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                View.IsActive = e.IsConnected;
                return;
            }

            if (e.EventType == ConnectionEventType.ConnectionShutdown)
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Each button's enabled state and tooltip come from one accessibility check. An accessible
        /// button gets the generic localized tooltip, and a blocked one shows the check's
        /// description of why it is blocked. When the view is null, only a warning is logged.
        /// </summary>
        protected override void RefreshButtons()
        {
            if (this.ParameterBrowserView != null)
            {
                var transferAccessibility = IsTransferToDriveEnabled();
                ParameterBrowserView.IsTransferToDriveEnabled = transferAccessibility.IsAccessible;
                ParameterBrowserView.TransferToDriveTooltip = transferAccessibility.IsAccessible
                    ? LocalizationProvider?.GetTranslation("DownloadParameterFileToDriveTooltip1")
                    : transferAccessibility.Description;
                var saveAccessibility = IsSaveParameterEnabled();
                ParameterBrowserView.IsSaveParameterEnabled = saveAccessibility.IsAccessible;
                ParameterBrowserView.SaveParameterTooltip = saveAccessibility.IsAccessible
                    ? LocalizationProvider?.GetTranslation("SaveParameter")
                    : saveAccessibility.Description;
                return;
            }
            Logger.Warn($"{nameof(DriveParameterBrowserViewModel)}->{nameof(RefreshButtons)}, ParameterBrowserView is null");
        }

        /// <summary>
        /// Returns true when the event is consumed. That covers a null event, a status change
        /// (which triggers a full Reload) and a shutdown. Any other event type returns false so the
        /// caller can go on.
        /// </summary>
        private bool HandleConnectionChangedEvent(ConnectionChangedEventArgs e)
        {
            if (e is null) return true;
            if (e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                Reload();
                return true;

            }
            if (e.EventType == ConnectionEventType.ConnectionShutdown)
            {
                if (ParameterBrowserView is null) return true;
                // Runs synchronously on the dispatcher, so polling has stopped and the view is
                // disabled before this method returns true.
                DispatcherProxy.Invoke(() =>
                {
                    ParameterBrowserView.StopPollingParameters();
                    ParameterBrowserView.IsEnabled = false;
                });
                return true;

            }
            return false;
        }
    }
}
