/*
 * Wraps one drive reached through an OPC server as a named tree of groups and data items, and
 * turns item reads and writes into drive status, control commands and parameter access. Status and
 * control items are looked up by group and item name on first use and cached. StartUpdating hooks
 * notify to the items that SetItemsToUpdate collected, and notify turns value changes into
 * DriveItemChanged events or, when the notification flag rises, a background ReadNotifications
 * run. Parameter or language change notifications lead to HandleParametersChangedNotification,
 * which pauses updating, writes a restart command and rebuilds the parameter groups on a worker.
 * ConnectionDataItemUpdated follows connect and disconnect transitions and spots a replaced drive
 * by its type and software version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Unity;
using Core.Utils;
using Core.Modules.DriveNavigation;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Logger = Core.Lib.BaseClass.Logger;

namespace Core.Modules.OpcServer.Wrapper
{
    public abstract class OpcDrive : DriveBase, IOpcDrive, IDeviceDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive, ISuppressibleDrive
    {
        #region fields
        /// <summary>
        /// notify compares incoming item names against these constants. NotificationDataItemName is
        /// also appended to the drive address when ReadNotifications reads and acknowledges codes.
        /// </summary>
        protected const string NotificationFlagDataItemName = "Status.System.Notification";
        protected const string NotificationDataItemName = "Status.Notification";
        protected const string FaultsName = "Faults";
        protected const string WarningsName = "Warnings";

        public event EventHandler<DriveNotificationEventArgs> Notification;
        public event EventHandler<DriveItemChangedEventArgs> DriveItemChanged;
        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;
        /// <summary>
        /// Root of the drive's group tree. Its Name doubles as the drive's Name property, and
        /// GetDriveAddress parses that name.
        /// </summary>
        private OpcGroupRoot opcGroups;

        protected IOpcServer server;

        /// <summary>
        /// Set by StartUpdating and StopUpdating only, so it tracks whether notify is attached to
        /// the update items. It is separate from updateCount, which gates ReadNotifications.
        /// </summary>
        private bool isUpdating;
        private readonly List<IDataItem> itemsToUpdate = new List<IDataItem>();

        /// <summary>
        /// The last connection state ConnectionDataItemUpdated acted on. Repeated updates with the
        /// same state return early against it.
        /// </summary>
        protected bool DriveConnected;
        /// <summary>
        /// Set once a connect transition has read a valid type and software version. It stays set
        /// until the next connect transition, and while set ConnectionUpdateParameterSource is
        /// skipped.
        /// </summary>
        protected bool DriveChanged;

        private IDataItem warningDataItem;
        private IDataItem faultDataItem;
        private IDataItem directionDataItem;
        private IDataItem actualReferenceDataItem;
        private IDataItem activeReferenceDataItem;
        private IDataItem runningStatusDataItem;
        private IDataItem localControlDataItem;
        private IDataItem localStatusDataItem;
        private IDataItem referenceDataItem;
        private IDataItem resetDataItem;
        private IDataItem startDataItem;
        private IDataItem stopDataItem;
        private readonly ILocalizationProvider localizationProvider;
        /// <summary>
        /// Type and software version last seen on connect. A mismatch on the next connect is
        /// reported as a different drive in ReconnectNetworkEventArgs.
        /// </summary>
        protected string connectionPrevType;
        protected string connectionPrevSwVer;
        /// <summary>
        /// Created lazily by GetParameterSource. Several methods use null here to mean no parameter
        /// source exists yet and skip raising events to it.
        /// </summary>
        protected IDriveParameterSource driveParameterSource;
        #endregion fields

        /// <summary>
        /// The drive's group tree is the server's group named <paramref name="name"/>.
        /// </summary>
        protected OpcDrive(IUnityContainer unityContainer, IOpcServer server, string name, Core.UserAuthentication.ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, ICustomLogger logger)
            : base(unityContainer, logOnOffPrivilegeResolver, logger)
        {
            // Stays null when no container is passed. Translation lookups then yield null text
            // instead of throwing.
            localizationProvider = unityContainer?.Resolve<ILocalizationProvider>();
            opcGroups = new OpcGroupRoot { Name = name };
            // Must follow the group tree creation, because SetServer hands the server down to
            // OpcGroups.
            SetServer(server);
        }

        /// <summary>
        /// For the XML serializer: the group tree is read from the file, the server set later.
        /// </summary>
        protected OpcDrive() : base(null, null, null)
        {
        }

        public virtual List<string> GetLanguages()
        {
            return new List<string>();
        }

        public virtual object ReadEnumValue(string opcAddress)
        {
            // Reads the current value straight from the server by address and bypasses the cached
            // data items.
            return ((IServer)server).ReadValue(opcAddress);
        }

        #region operators
        public static explicit operator OpcGroup(OpcDrive opcDrive)
        {
            // A null drive converts to a null group rather than throwing.
            return ToOpcGroup(opcDrive);
        }

        public static OpcGroup ToOpcGroup(OpcDrive opcDrive)
        {
            return opcDrive?.OpcGroups;
        }
        #endregion operators

        #region properties
        public OpcGroupRoot OpcGroups
        {
            get => opcGroups;
            set => opcGroups = value;
        }

        public void SetServer(IOpcServer opcServer)
        {
            server = opcServer;

            // Propagates the server into the group tree, so items created from it can read and
            // write. Without this, a tree loaded by the serializer has no server.
            OpcGroups.SetServer(server);
        }

        [System.Xml.Serialization.XmlIgnore]
        public override IRadiusAuthenticatedServer Server => server;

        /// <summary>
        /// Starts drive datalogger file generation
        /// </summary>
        /// <param name="error">Possible error text</param>
        /// <returns>True if datalogger address is valid and datalogger started succesfully, false if error.</returns>
        public virtual bool? StartDatalogger(ref string error)
        {
            error = String.Empty;
            return null;
        }

        public virtual bool? StopDatalogger()
        {
            return null;
        }

        public virtual ParameterWriteResult WriteValue(IDataItem item, object value, out object actualValue)
        {
            try
            {
                if (item == null)
                {
                    actualValue = null;
                    return ParameterWriteResult.Failed;
                }

                var opcAddress = (string)item.OpcAddress;

                // The server reports success as a result of 0. The value the drive actually
                // accepted comes back in actualValues, which may differ from the requested value.
                var result = ((IServer)server).WriteValues(new[] { opcAddress }, new[] { value }, out var actualValues);
                // An empty result array yields null rather than an index exception.
                actualValue = actualValues.Length != 0 ? actualValues[0] : null;

                return result == 0 ? ParameterWriteResult.Success : ParameterWriteResult.Failed;
            }
            catch (Exception ex)
            {
                // Any failure, including a non-string OpcAddress cast, is logged, shown to the
                // user in a modal box and reported as Failed with a null actual value.
                Core.Lib.BaseClass.Logger.Instance.Error("WriteValueAsync " + ex.ToString());
                MessageBox.Show("General error", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                actualValue = null;
                return ParameterWriteResult.Failed;
            }
        }

        /// <summary>
        /// The setter discards the value, so ProductFamily always reflects the Info group read
        /// through Properties.
        /// </summary>
        public virtual string ProductFamily { get => Properties.ProductFamily; set => _ = value; }
        public virtual string DriveModel => Properties.Kind;
        public virtual string Type => Properties.Kind;

        public virtual bool HasReferenceInformation => false;
        /// <summary>
        /// A missing item or a null value counts as true, so direction defaults to true until the
        /// drive reports otherwise.
        /// </summary>
        public virtual bool Direction => DirectionDataItem?.Value == null || (bool)DirectionDataItem.Value;

        /// <summary>
        /// Throws if the reference item cannot be found, because the item is dereferenced without a
        /// null check.
        /// </summary>
        public virtual double SpeedActual => Convert.ToDouble(ActualReferenceDataItem.Value);
        public virtual string SpeedActualFormatted => SpeedActual.ToString();

        /// <summary>
        /// This flag is used to resolve whether Reload -message box should be visible when drive state changes.
        /// E.g. When configuration has been uploaded from PC and the driver itself is restarted to accept the new configuration, 
        /// we should not open the Reload-message box as it might interfebe the driver restart sequence. 
        /// </summary>
        public bool SupressReloadMessage { get; set; }

        public virtual double ReferenceMin => 0;
        public virtual double ReferenceMax => 0;
        public virtual string ReferenceUnit => String.Empty;

        /// <summary>
        /// These flags read false when the item is missing or its value is still null. A non-null
        /// value must be a boxed bool or the cast throws.
        /// </summary>
        public virtual bool IsFault => FaultDataItem?.Value != null && (bool)FaultDataItem.Value;
        public virtual bool IsWarning => WarningDataItem?.Value != null && (bool)WarningDataItem.Value;
        public virtual bool IsRunning => RunningStatusDataItem?.Value != null && (bool)RunningStatusDataItem.Value;

        public virtual bool IsLocal => LocalStatusDataItem?.Value != null && (bool)LocalStatusDataItem.Value;
        public virtual bool IsLocalRequestDisabled => false;

        /// <summary>
        /// Reads the same Local status item as IsLocal, so the reference counts as enabled exactly
        /// when the drive reports local control.
        /// </summary>
        public virtual bool IsReferenceEnabled => LocalStatusDataItem?.Value != null && (bool)LocalStatusDataItem.Value;
        public override bool IsConnected => true;

        #endregion properties

        #region public methods

        public virtual uint? GetDriveCommandWord()
        {
            return null;
        }

        public virtual bool SetDriveCommandWord(uint command)
        {
            return false;
        }

        public virtual uint? GetDriveStatusWord()
        {
            return null;
        }

        public virtual void UpdateStatus()
        {
        }

        public virtual void Reset()
        {
            // When the Control group or its Reset item is absent, the command is only logged and
            // nothing is written.
            if (ResetDataItem == null)
            {
                Core.Lib.BaseClass.Logger.Instance.Error("Reset data item not found");
                return;
            }

            // Writing the value pushes the command through the data item. The same pattern drives
            // Start and Stop.
            ResetDataItem.Value = true;
        }

        /// <summary>
        /// Each lookup is cached only once it finds an item. A null result is looked up again on
        /// the next access, so items that appear later in the tree are still picked up.
        /// </summary>
        protected IDataItem ResetDataItem => resetDataItem ?? (resetDataItem = OpcGroups.GetChild("Control")?.GetItem("Reset"));
        protected IDataItem StartDataItem => startDataItem ?? (startDataItem = OpcGroups.GetChild("Control")?.GetItem("Start"));
        protected IDataItem StopDataItem => stopDataItem ?? (stopDataItem = OpcGroups.GetChild("Control")?.GetItem("Stop"));

        public virtual void Start()
        {
            if (StartDataItem == null)
            {
                Core.Lib.BaseClass.Logger.Instance.Error("Start data item not found");
                return;
            }

            StartDataItem.Value = true;
        }

        public virtual void Stop()
        {
            if (StopDataItem == null)
            {
                Core.Lib.BaseClass.Logger.Instance.Error("Stop data item not found");
                return;
            }

            StopDataItem.Value = true;
        }

        public virtual void CoastStop()
        {
        }

        public virtual void SetLocalControl(bool value)
        {
            if (LocalControlDataItem == null)
            {
                Core.Lib.BaseClass.Logger.Instance.Error("Local control data item not found");
                return;
            }

            // Both the value and OnLine follow the flag, so releasing local control also takes the
            // item off line.
            LocalControlDataItem.Value = value;
            LocalControlDataItem.OnLine = value;
        }

        public virtual void SetReference(double reference)
        {
            if (ReferenceDataItem == null)
            {
                Core.Lib.BaseClass.Logger.Instance.Error("Reference data item not found");
                return;
            }

            ReferenceDataItem.Value = reference;
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsUpdating
        {
            get => isUpdating;
            private set => isUpdating = value;
        }

        public void StartUpdating()
        {
            // Subscribes notify to both update events and brings each item on line. Calling this
            // twice without StopUpdating in between would attach notify twice.
            foreach (var dataItem in itemsToUpdate)
            {
                dataItem.UpdatedAllProperties += notify;
                dataItem.Updated += notify;
                dataItem.OnLine = true;
            }

            IsUpdating = true;
        }

        public void StopUpdating()
        {
            foreach (var dataItem in itemsToUpdate)
            {
                // The cast assumes every collected item is a DataItem. Any other IDataItem
                // implementation throws here.
                var item = (DataItem)dataItem;
                item.UpdatedAllProperties -= notify;
                item.Updated -= notify;
                item.OnLine = false;
            }

            IsUpdating = false;
        }

        protected IDataItem ReferenceDataItem => referenceDataItem ?? (referenceDataItem = OpcGroups.GetChild("Control")?.GetItem("I/O Reference"));

        /// <summary>
        /// A missing item or null value gives an empty string rather than null.
        /// </summary>
        public virtual string Reference => Convert.ToString(ReferenceDataItem?.Value ?? string.Empty);
        public virtual string ActiveReference => "";

        public virtual bool PollActiveReference(bool poll)
        {
            return true;
        }

        public virtual Core.Lib.BaseClass.FaultLogger GetFaultLogger()
        {
            return null;
        }

        public virtual ParameterDTO TestParameter(int group, int index)
        {
            return null;
        }

        public virtual string FaultCode => "";

        public virtual AdaptiveProgram GetAdaptiveProgram()
        {
            return null;
        }

        public virtual DataLogger GetDataLogger()
        {
            return null;
        }

        public virtual IDriveParameterSource GetParameterSource()
        {
            // Built once and reused. Properties is read only at creation, and a missing Parameters
            // group passes null children to the adapter.
            if (driveParameterSource == null)
            {
                driveParameterSource = new OpcParameterSourceAdapterACS800(OpcGroups.GetChild("Parameters")?.Children,
                    Properties,
                    UserAuthenticationState);
            }

            return driveParameterSource;
        }

        public virtual bool? IsParameterSystemLocked
        {
            get => false;
            set { }
        }

        /// <summary>
        /// Gets the drive address from the OPC name.
        /// </summary>
        /// <returns>A string containing the address of the drive</returns>
        public string GetDriveAddress()
        {
            // Takes everything from the last "(" onward. For a Name like "Pump (1.2)" this gives
            // "(1.2)", the form ConnectionDataItemUpdated writes. Name must contain "(" or
            // Substring throws.
            var name = Name.Substring(Name.LastIndexOf("(", System.StringComparison.Ordinal));
            return name.Trim();
        }

        public virtual DevInfo GetDeviceInfo(DevInfoCode code)
        {
            return null;
        }

        public virtual void ResetDriveProperties()
        {
        }

        public virtual DriveProperties Properties
        {
            get
            {
                // Requires an Info group. Each access builds a new DriveProperties from the
                // current item values, and values that are not strings become null.
                var infoGroup = (IOpcGroup)OpcGroups.GetChild("Info");
                var properties = new DriveProperties
                {
                    ControlBoardType = infoGroup.GetItem("Hardware - Control Unit")?.Value as string,
                    Kind = infoGroup.GetItem("Type Designation")?.Value as string,
                    Name = infoGroup.GetItem("Drive Name")?.Value as string,
                    SystemSoftwareVersion = infoGroup.GetItem("Software Version")?.Value as string,
                    ProductFamily = infoGroup.GetItem("Build - Product Family")?.Value as string,

                    Address = GetDriveAddress(),
                    ManualIdentifier = string.Empty,
                    SourceType = DataSourceType.Drive,
                    APEngineVersion = 1
                };

                return properties;
            }
        }

        public virtual bool SetDeviceName(string name)
        {
            // The address is built from channel, node and item path, not from GetDriveAddress. A
            // server result of 0 means the name was written.
            var address = OpcAddress.CreateString(Channel, DriveNode, "Info.Drive Name");
            var result = server.WriteValueOnly(address, name);

            return result == 0;
        }

        public virtual DateTime DeviceTime { get; set; }

        public virtual uint DeviceTimeSource => 0;

        public virtual bool SelectDriveLanguage()
        {
            return false;
        }

        public virtual void SetLanguage(string langCode)
        {
        }

        public void Shutdown()
        {
            driveParameterSource?.RaiseConnectionEvent(CreateConnectionChangedEventArgs(false, ConnectionEventType.ConnectionShutdown));
            ClearUserAuthenticationData();
        }

        public virtual bool Reboot()
        {
            // When the connection option is not Connect, nothing is sent and the reboot is
            // reported as successful.
            if (InstanceContainer.ConnectionOptions != ConnectionEnum.Connect)
            {
                return true;
            }

            try
            {
                // For a drive named "Pump (1.2)" this writes 60000 (one minute in milliseconds) to
                // "(1.2).0.2".
                var address = GetDriveAddress() + ".0.2";
                var delay = (uint)TimeSpan.FromMinutes(1).TotalMilliseconds;

                var result = server.WriteValueOnly(address, delay);
                // A single retry follows a non-zero result. Only a second failure returns false.
                if (result != 0)
                {
                    result = server.WriteValueOnly(address, delay);
                }

                if (result != 0)
                {
                    return false;
                }

                // After a successful write the cached properties are reset, and the reload path
                // runs with 1023 as its restart command. This includes the reload prompt unless
                // SupressReloadMessage is set.
                ResetDriveProperties();
                HandleParametersChangedNotification(1023u);
                return true;
            }
            catch (Exception ex)
            {
                Core.Lib.BaseClass.Logger.Instance.Error(ex.ToString());
                return false;
            }
        }

        #endregion public methods

        #region private methods
        /// <summary>
        /// Handler attached to the update items by StartUpdating. Null values, unnamed items and
        /// the Connected item are ignored here.
        /// </summary>
        private void notify(IDataItem dataItem)
        {
            if (dataItem.Value == null)
            {
                return;
            }

            var name = dataItem.Name;
            if (name == null)
            {
                return;
            }

            if (name == "Connected")
            {
                return;
            }

            // A true notification flag starts ReadNotifications on a background thread, so the
            // acknowledgement loop never blocks the update callback. A false flag is dropped.
            if (name == NotificationFlagDataItemName)
            {
                if ((bool)dataItem.Value)
                {
                    Core.Lib.BaseClass.Logger.Instance.Debug("notify OnNotification called from: " + Name);
                    ThreadUtil.ExecuteInBackground(ReadNotifications);
                }

                return;
            }

            if ((name == "Status.System.Fault") || (name == FaultsName))
            {
                DriveItemChanged?.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Fault));
            }
            else if ((name == "Status.System.Warning") || (name == WarningsName))
            {
                DriveItemChanged?.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Warning));
            }
            else if (name == ActualReferenceDataItem?.Name)
            {
                DriveItemChanged?.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Reference));
            }
            else if (name == ActiveReferenceDataItem?.Name)
            {
                DriveItemChanged?.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.ActiveReference));
            }
            else
            {
                DriveItemChanged?.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Undefined));
            }
        }

        /// <summary>
        /// Gate for ReadNotifications: 1 lets a run proceed, 0 turns it away. Access goes through
        /// Interlocked so background runs and other threads see a consistent value.
        /// </summary>
        private int updateCount;

        private bool GetIsUpdating()
        {
            // Exchanging the field with its own value is used as an atomic read. The result is
            // true only when the counter holds exactly 1.
            return 1 == System.Threading.Interlocked.Exchange(ref updateCount, updateCount);
        }
        private void SetIsUpdating(bool value)
        {
            System.Threading.Interlocked.Exchange(ref updateCount, value ? 1 : 0);
        }

        private void ReadNotifications()
        {
            // If another run holds the gate, or it is closed, this run returns without touching
            // the server.
            if (!GetIsUpdating())
            {
                return;
            }

            // The gate is closed before any server I/O and reopened at the end of the method.
            // An exception inside the loop reopens it before the exception is passed on, so later
            // notification flags are still handled.
            SetIsUpdating(false);

            var address = GetDriveAddress() + "." + NotificationDataItemName;
            var notificationCodes = new List<uint>();
            // Caps the loop at 100 codes, so a drive that keeps returning non-zero values cannot
            // hold this thread forever.
            var count = 100;

            try
            {
            while (count > 0)
            {
                var code = Convert.ToUInt32(((IServer)server).ReadValue(address));
                // A code of 0 means the queue is empty and ends reading.
                if (code == 0)
                {
                    break;
                }

                notificationCodes.Add(code);

                // Each code is acknowledged by writing it back to the same address before the next
                // read. A failed acknowledgement is only logged, and the loop goes on.
                var result = server.WriteValueOnly(address, code);
                if (result != 0)
                {
                    Core.Lib.BaseClass.Logger.Instance.Warn(string.Format("Acknowledging drive notification failed, error {0}", result));
                }

                count--;
            }
            }
            catch
            {
                SetIsUpdating(true);
                throw;
            }

            // Count reaches 0 only when all 100 reads returned codes. That is reported because
            // more codes may still be queued.
            if (count <= 0)
            {
                Core.Lib.BaseClass.Logger.Instance.Warn("Maximum number of drive notifications read");
            }

            // Several parameter or language change codes collapse into a single flag, so the user
            // sees one notification and one reload no matter how many such codes were read.
            var parametersChanged = false;
            foreach (var code in notificationCodes)
            {
                var notification = new DriveNotification(code);

                if (notification.ParametersHaveChanged || notification.LanguageItemsChanged)
                {
                    parametersChanged = true;
                }
                else if (notification.RadiusFeatureActiveStateChanged)
                {
                    // RADIUS state changes are handled here and are not forwarded as Notification
                    // events.
                    HandleRadiusFeatureActiveStateChangeNotification();
                }
                else
                {
                    EventsExtensions.Raise(Notification, this, new DriveNotificationEventArgs
                    {
                        Notification = notification,
                        Channel = Channel,
                        Node = DriveNode,
                        DriveName = Name
                    });
                }
            }

            if (parametersChanged)
            {
                // A single notification with the fixed code 50867 stands for all the parameter and
                // language changes collected above.
                EventsExtensions.Raise(Notification, this, new DriveNotificationEventArgs
                {
                    Notification = new DriveNotification(50867u),
                    Channel = Channel,
                    Node = DriveNode,
                    DriveName = Name
                });

                // Reload runs only when a parameter source already exists. Without one there are
                // no parameter groups to rebuild.
                if (driveParameterSource != null)
                {
                    HandleParametersChangedNotification();
                }
            }

            // Only reached when the loop did not throw. The classification and event steps are
            // outside the catch, so an exception there leaves the gate closed.
            SetIsUpdating(true);
        }

        private ConnectionChangedEventArgs CreateConnectionChangedEventArgs(bool isConnected, ConnectionEventType connectionChangedEventType)
        {
            return new ConnectionChangedEventArgs(Name, Channel, DriveNode, isConnected, connectionChangedEventType);
        }

        /// <summary>
        /// Gets the parameter groups of the drive.
        /// </summary>
        protected virtual IEnumerable<IDriveParameterGroup> GetGroups()
        {
            return new List<IDriveParameterGroup>();
        }

        protected WaitHandle HandleParametersChangedNotification()
        {
            // Default restart command for notification-driven reloads. Reboot passes its own value
            // instead.
            uint restartCmd = 3u;
            return HandleParametersChangedNotification(restartCmd);
        }

        protected WaitHandle HandleParametersChangedNotification(uint restartCmd)
        {
            ProgressDialog progressDialog = null;

            const string message = "[{0}.{1}] Parameter changed: {2}";
            // SupressReloadMessage skips the prompt and reloads directly. Otherwise the user's
            // answer decides, and declining returns null with updating left untouched.
            var reload = SupressReloadMessage || ReloadParametersMessageBox.Show(string.Format(message, Channel, DriveNode, Name));
            if (!reload)
            {
                return null;
            }

            // Runs synchronously on the UI thread, so progressDialog is assigned before the worker
            // starts and before its completion handler closes it. If monitoring is running it is
            // stopped first and the user is told why.
            Action createCustomWindow =
                () =>
                {
                    if (InstanceContainer.MonitorModuleInstance.IsMonitorRunning)
                    {
                        var reloadMessage = localizationProvider?.GetTranslation("ReloadParameters");

                        IMonitorModuleInstance monitorModuleInstance = InstanceContainer.MonitorModuleInstance;
                        monitorModuleInstance.StopMonitor();

                        MessageBox.Show(reloadMessage, "", MessageBoxButton.OK);
                    }

                    progressDialog = new ProgressDialog(false, localizationProvider)
                    {
                        Description = Environment.NewLine + localizationProvider?.GetTranslation("NoDriveLanguageDetected")
                    };
                    progressDialog.ProgressBarVisibility = Visibility.Visible;
                    progressDialog.CancelButtonVisibility = Visibility.Hidden;
                    progressDialog.DisableCloseButton = true;
                    progressDialog.CreateCustomWindow();
                };

            // Detaches notify before the drive restarts, so item updates arriving during the
            // reload do not raise events.
            StopUpdating();

            ThreadUtil.ExecuteInUiThreadSynchronous(createCustomWindow, DispatcherPriority.Normal);

            // Tells the parameter source that its values are no longer valid before the restart is
            // written.
            driveParameterSource?.RaiseConnectionEvent(CreateConnectionChangedEventArgs(true, ConnectionEventType.ParametersNotValid));

            var worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = false;
            // Returned to the caller and signalled in the completion handler's finally block. A
            // caller can wait on it to know the reload has finished, even if completion threw.
            var workerCompleted = new AutoResetEvent(false);

            worker.DoWork += delegate
            {
                // Skips the restart when not in Connect mode. The completion handler still runs
                // and raises its events.
                if (InstanceContainer.ConnectionOptions != ConnectionEnum.Connect)
                {
                    return;
                }

                // For a drive named "Pump (1.2)" the restart command is written to "(1.2).0.1"
                // after a one second pause.
                var address = (string)(GetDriveAddress() + ".0.1");
                Thread.Sleep(1000);
                ((OpcServer)server).WriteValueOnly(address, restartCmd);

                // Drops the cached group children and resets the lock flag to null so it is read
                // again. The default language is then applied and the parameter groups rebuilt
                // from GetGroups.
                OpcGroups.ClearChildren();
                IsParameterSystemLocked = null;
                SetLanguage(InstanceContainer.DriveLanguages.DefaultLanguage);

                driveParameterSource?.SetGroups(GetGroups());
            };
            worker.RunWorkerCompleted += delegate
            {
                try
                {
                    ThreadUtil.ExecuteInUiThread(progressDialog.CloseCustomWindow, DispatcherPriority.Normal);

                    // The "ParametersChanged" event is raised on every completion, including when
                    // DoWork returned early because the connection option was not Connect.
                    driveParameterSource?.RaiseConnectionEvent(CreateConnectionChangedEventArgs(true,
                        ConnectionEventType.ParametersChanged));

                    // Refreshes the lock state after the rebuild. Updating resumes only in Connect
                    // mode, which restores the notify subscriptions removed by StopUpdating.
                    UpdateParameterSysLockedStatus();

                    if (InstanceContainer.ConnectionOptions == ConnectionEnum.Connect)
                    {
                        StartUpdating();
                    }

                    worker.Dispose();
                }
                finally
                {
                    workerCompleted.Set();
                }
            };

            worker.RunWorkerAsync();
            return workerCompleted;
        }

        public virtual void ConnectionUpdateParameterSource(bool connectionStatus) { }

        protected void ConnectionDataItemUpdated(IDataItem obj)
        {
            // Any non-zero value counts as connected.
            var connected = Convert.ToUInt32(obj.Value) != 0;

            // Seeds the previous type and version on first use, so the first connect is compared
            // against what Properties reports instead of against empty strings.
            if (string.IsNullOrEmpty(connectionPrevType) || string.IsNullOrEmpty(connectionPrevSwVer))
            {
                connectionPrevSwVer = Properties.SystemSoftwareVersion;
                connectionPrevType = Properties.Kind;
            }

            // Only transitions are acted on. A repeated value with the same state changes nothing.
            if (connected == DriveConnected)
            {
                return;
            }

            if (connected)
            {
                DriveChanged = false;
                ResetDriveProperties();
                // Rebuilds Name as "<drive name> (<channel>.<node>)". GetDriveAddress later
                // extracts the parenthesised part from it.
                Name = Properties.Name + " (" + Channel.ToString() + "." + DriveNode.ToString() + ")";
                IsParameterSystemLocked = null;
                UpdateParameterSysLockedStatus();

                var type = GetDeviceInfo(DevInfoCode.PRD_TYPE).ValueString;
                var swVersion = GetDeviceInfo(DevInfoCode.SW_VERSION_FW).ValueString.Trim();

                // Missing type or version information demotes the transition to disconnected, and
                // no reconnect is requested.
                if (string.IsNullOrEmpty(swVersion) || string.IsNullOrEmpty(type))
                {
                    connected = false;
                }
                else
                {
                    // For example, on channel 1, node 2, the same type and version both give
                    // "1.2.<type>.<version>" for NewDrive and PrevDrive. A change puts the stored
                    // values into PrevDrive so the navigation can tell a different drive has
                    // appeared.
                    var driveTypeChanged = connectionPrevType != type || connectionPrevSwVer != swVersion;

                    var notification = new ReconnectNetworkEventArgs
                    {
                        Optional = false,
                        NewDrive = $"{Channel}.{DriveNode}.{type}.{swVersion}",
                        PrevDrive = driveTypeChanged
                            ? $"{Channel}.{DriveNode}.{connectionPrevType}.{connectionPrevSwVer}"
                            : $"{Channel}.{DriveNode}.{type}.{swVersion}"
                    };

                    connectionPrevSwVer = swVersion;
                    connectionPrevType = type;
                    DriveChanged = true;

                    // The reconnect request is posted to the UI thread without waiting for it.
                    ThreadUtil.ExecuteInUiThread(
                        () => InstanceContainer.DriveNavigationInstance.ReconnecNetwork(notification),
                        DispatcherPriority.Normal);
                }
            }

            // Skipped while DriveChanged is set. Any exception from the parameter source update is
            // swallowed so the connection state is still recorded below.
            if (!DriveChanged)
            {
                try
                {
                    ConnectionUpdateParameterSource(connected);
                }
                catch
                {
                }
            }

            // Only the item named "Connected" raises ConnectionChanged. Other items routed here
            // still update DriveConnected and the authentication state.
            if (obj.Name == "Connected")
            {
                EventHandler<ConnectionChangedEventArgs> handler = ConnectionChanged;
                if (handler != null)
                {
                    handler(this, CreateConnectionChangedEventArgs(connected, ConnectionEventType.ConnectedStatusChanged));
                }
            }

            DriveConnected = connected;
            HandleUserAuthenticationStateOnConnectionStateChange(connected);
        }

        /// <summary>
        /// Updates the Parameter system lock status. The result is read asynchronously
        /// </summary>
        public virtual void UpdateParameterSysLockedStatus()
        {
        }

        /// <summary>
        /// Gets the memory chipset type of the drive.
        /// </summary>
        /// <returns>The memory chipset type</returns>
        public MemoryChipsetType GetMemoryChipsetType()
        {
            string type;
            object value;

            ((IServer)server).GetDeviceInfoData(Channel, DriveNode, DevInfoCode.DiUvcdDrivebaseMemoryChipsetType, out value, out int error);
            // A null value or an empty string both map to Unknown.
            if (value == null)
            {
                return MemoryChipsetType.Unknown;
            }

            type = value as string;
            if (string.IsNullOrEmpty(type))
            {
                return MemoryChipsetType.Unknown;
            }

            if (type.StartsWith("ST16", StringComparison.Ordinal))
            {
                return MemoryChipsetType.Winbond_FB14;
            }

            // This exact-match check must come before the "M25P" prefix check, because "M25PE16"
            // also starts with "M25P" and would otherwise map to Winbond.
            if (type.Equals("M25PE16"))
            {
                return MemoryChipsetType.Macronix;
            }

            if (type.StartsWith("M25P", StringComparison.Ordinal))
            {
                return MemoryChipsetType.Winbond;
            }

            return MemoryChipsetType.Unknown;
        }

        public override IBaseDrive GetDriveInstance()
        {
            return this;
        }

        #endregion

        public string Name
        {
            // The drive name is stored as the root group's name, so renaming the drive renames the
            // group as well.
            get => OpcGroups.Name;
            set => OpcGroups.Name = value;
        }

        public int URLError { get; set; }

        public string BluetoothFullName { get; } = "";

        #region Protected Methods

        /// <summary>
        /// Status items follow the same lazy pattern as the control items: cached once found,
        /// looked up again while missing.
        /// </summary>
        protected IDataItem DirectionDataItem => directionDataItem ?? (directionDataItem = OpcGroups.GetChild("Status")
            ?.GetItem("Direction"));

        protected virtual IDataItem ActualReferenceDataItem => actualReferenceDataItem ?? (actualReferenceDataItem =
            OpcGroups.GetChild("Status")?.GetItem("I/O Reference"));

        protected virtual IDataItem ActiveReferenceDataItem => activeReferenceDataItem ?? (activeReferenceDataItem =
            OpcGroups.GetChild("Status")?.GetItem("I/O Reference"));

        protected IDataItem WarningDataItem => warningDataItem ?? (warningDataItem = OpcGroups.GetChild("Status")
            ?.GetItem("Warning"));

        protected IDataItem FaultDataItem => faultDataItem ?? (faultDataItem = OpcGroups.GetChild("Status")
             ?.GetItem("Fault"));

        protected IDataItem RunningStatusDataItem => runningStatusDataItem ?? (runningStatusDataItem =
            OpcGroups.GetChild("Status")?.GetItem("Running"));

        protected IDataItem LocalControlDataItem => localControlDataItem ?? (localControlDataItem = OpcGroups.GetChild("Control")
             ?.GetItem("Local"));

        protected IDataItem LocalStatusDataItem => localStatusDataItem ?? (localStatusDataItem = OpcGroups.GetChild("Status")
            ?.GetItem("Local"));

        public IOpcServer GetServer()
        {
            return server;
        }

        /// <summary>
        /// Filled by SetItemsToUpdate and consumed by StartUpdating and StopUpdating. Subclasses
        /// can add their own items through this list.
        /// </summary>
        protected List<IDataItem> ItemsToUpdate => itemsToUpdate;

        protected virtual void SetItemsToUpdate()
        {
            // Only items found in the tree are added, so missing items are simply not updated.
            if (FaultDataItem != null)
            {
                ItemsToUpdate.Add(FaultDataItem);
            }

            if (WarningDataItem != null)
            {
                ItemsToUpdate.Add(WarningDataItem);
            }

            if (RunningStatusDataItem != null)
            {
                ItemsToUpdate.Add(RunningStatusDataItem);
            }

            if (LocalStatusDataItem != null)
            {
                ItemsToUpdate.Add(LocalStatusDataItem);
            }

            if (DirectionDataItem != null)
            {
                ItemsToUpdate.Add(DirectionDataItem);
            }

            if (ActualReferenceDataItem != null)
            {
                // Only the actual reference item is marked with PollingCheckProperties before it
                // is added.
                ActualReferenceDataItem.PollingCheckProperties = true;
                ItemsToUpdate.Add(ActualReferenceDataItem);
            }
        }

        #endregion Protected Methods
        #region Authentication
        /// <summary>
        /// The parameter source is told first, then the base class. The explicit cast throws if an
        /// existing source does not implement IAuthenticatedDriveParameterSource, and a null source
        /// is skipped.
        /// </summary>
        protected override void NotifyUserAuthenticationStateChanged(AuthenticationState? newState)
        {
            //Notify drive itself.
            ((IAuthenticatedDriveParameterSource)driveParameterSource)?.UserAuthenticationStateChangedHandler(this, new UserAuthenticationStateChangedEventArgs(this, ResolveAuthenticationState(newState)));
            //Continue with base functionality
            base.NotifyUserAuthenticationStateChanged(newState);
        }
        #endregion
    }
}
