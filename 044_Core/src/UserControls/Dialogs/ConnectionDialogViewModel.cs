/*
 * Holds the state and commands behind the connection dialog, and writes the user's channel choices
 * into two INI files and the application settings. Initialize must run first. It loads both INI
 * files and sets the labels and panel visibilities. Then, depending on DriveUserVersion, it either
 * reads the switches from the files or lists COM ports and starts Bluetooth. Each switch property
 * writes its file through UpdateCommunicationSetting or ShowDdcsVersionCheckWarning, flips itself
 * back when the write fails, and then refreshes IsConnectEnabled. Bluetooth state comes from the
 * IBluetoothConnection scan events, event-aggregator messages and a background poll in
 * CheckBluetoothConnectivityStatus, and these feed the shared _isBluetoothConnectionOn flag and
 * the device collection the view binds to.
 */
namespace Core.UserControls.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.IO.Abstractions;
    using System.IO.Ports;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using Core.Bluetooth;
    using Core.Lib.Events;
    using Core.Lib.Extensions;
    using Core.Lib.Interface;
    using Core.Lib.IniParsing;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Lib.UserControls.NotificationBoxServices;
    using Core.Lib.Utils;
    using Core.Lib.ViewModel;
    using Core.Modules.HelpAbout.ViewModel;
    using Core.Properties;
    using Core.UserControls.NotificationBoxServices;
    using Core.Utils;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Win32;

    /// <summary>
    /// View model for the connection dialog. It keeps the channel switches in the DAC Ethernet and
    /// Drive DA INI files and drives the serial port and Bluetooth lists. The Torvimex version uses
    /// the entry, COM and Bluetooth panels, while the Pro version uses the channel switches.
    /// </summary>
    public class ConnectionDialogViewModel : BaseViewModel, IConnectionDialogViewModel
    {
        /// <summary>
        /// Keys and values of the DAC Ethernet INI file: ActiveSectionKey under
        /// CommunicationSection names the section that holds the channel switches, and the port IDs
        /// below are the switch keys inside it.
        /// </summary>
        private const string ActiveSectionKey = "ActiveSection";
        /// <summary>
        /// RunConfigurator replaces this name with ConfiguratorFileName in this assembly's path, so
        /// the configurator is looked for next to it.
        /// </summary>
        private const string ApplicationFileName = "Core.dll";
        private const string BluetoothPortId = "Bluetooth";
        private const string CimConfigValue = "CimConfig";
        private const string CommunicationSection = "Communication";
        private const string ConfigurationInformation = "ConfigurationInformation";
        private const string ConfiguratorDownloadLink = "https://downloads.example/configurator";
        private const string ConfiguratorFileName = "Configurator.exe";
        /// <summary>
        /// Both INI paths are relative; Initialize joins them to the PublicDocumentsDriveWare
        /// folder before loading.
        /// </summary>
        private const string DacEthIniFile = @"Config\Config\DAC_EthConnection.ini";
        /// <summary>
        /// ShowDdcsVersionCheckWarning compares the Version key of this section with
        /// RequiredDdcsVersion, and any other value brings up the warning box.
        /// </summary>
        private const string DdcsVersionSection = "DdcsInformation";
        private const string cfgEthVersionString = "Version";
        /// <summary>
        /// The switch values written to the file. For the SerialCom key the meaning is inverted, so
        /// 0 means on, while for the other channel keys 1 means on.
        /// </summary>
        private const string DisabledValue = "0";
        private const string DriveDaIniFile = @"Config\Config\Drive_DA\Config.ini";
        private const string EnabledValue = "1";
        private const string EthPortId = "Ethernet";
        /// <summary>
        /// A regular string holding the two characters backslash and n, which translated texts use
        /// to mark line breaks; ShowDdcsVersionCheckWarning replaces it with Environment.NewLine.
        /// </summary>
        private const string LineBreakToken = "\\n";
        private const string OfflineDialogId = "00000000-0000-0000-0000-000000000000";
        private const string RequiredDdcsVersion = "MultiBus";
        private const string UsbPortId = "SerialCom";
        private const string VirtualDriveName = "VirtualDrive";
        private const string VirtualPortId = "VirtualBus";

        /// <summary>
        /// Resource keys for the localization provider. Label keys are resolved by
        /// UpdateTranslations, which runs again on each language change; message keys are resolved
        /// each time their dialog is shown.
        /// </summary>
        private readonly string _torvimexBluetoothNotOnContentKey = "TorvimexBluetoothNotOnContentKey";
        private readonly string btBluetoothCommunicationContentKey = "BtBluetoothCommunicationContentKey";
        private readonly string _pvNotInstalledContentKey = "PvNotInstalledContentKey";
        private readonly string _versionCheckControlDialogTitle = "VersionCheckControlDialogTitle";
        private readonly string btEcDrivesContentKey = "BtEcDrivesContentKey";
        private readonly string btDemoContentKey = "BtDemoContentKey";
        private readonly string btEthernetCommunicationContentKey = "BtEthernetCommunicationContentKey";
        private readonly string btEthernetConfiguratorContentKey = "btEthernetConfiguratorContentKey";
        private readonly string _ddcsNotSupportedContentKey = "DdcsNotSupportedContentKey";
        private readonly string _requiresMultiBusContentKey = "RequiresMultiBusContentKey";
        private readonly string btOfflineContentKey = "BtOfflineContentKey";
        private readonly string _updateLinkContentKey = "UpdateLinkContentKey";
        private readonly string btOnlineContentKey = "BtOnlineContentKey";
        private readonly string btUsbCommunicationContentKey = "BtUsbCommunicationContentKey";
        private readonly string btVirtualCommunicationContentKey = "BtVirtualCommunicationContentKey";
        private readonly string _bluetoothConnectionRequestContentKey = "BluetoothConnectionRequestContentKey";
        private readonly string _offlineDialogTitleContentKey = "OfflineVirtualDrivesTitleContentKey";
        private readonly string _offlineDialogMessageContentKey = "OfflineVirtualDrivesNotInstalledContentKey";
        /// <summary>
        /// Set by InitializeBluetoothAsync once Bluetooth was found on; from then on
        /// CheckBluetoothConnectivityStatus starts no more background polls.
        /// </summary>
        private bool _isBluetoothInitialized;
        /// <summary>
        /// Generation counter for the background poll: each new poll takes the incremented value,
        /// and a running poll keeps looping only while its own number is still the latest.
        /// </summary>
        private int _bluetoothPoll;
        private readonly IApplicationFoldersProvider _applicationFoldersProvider;
        private readonly ICoreSettings _coreSettings;
        private readonly IIniFileHandler _dacEthIniHandler;
        private readonly IIniFileHandler _driveDaIniHandler;
        private readonly IFileSystem _fileSystem;
        private readonly ICustomLogger _logger;
        private readonly IMessageWindowProvider _messageWindowProvider;
        private readonly IMessageWindowService _messageWindowService;
        private readonly INotificationBoxViewModel _notificationBoxViewModel;
        private Visibility demo;
        private Visibility offlineButtonVisibility;
        /// <summary>
        /// Null until Initialize runs, so before that the version checks in IsConnectEnabled,
        /// IsOfflineEnabled and UpdateVisibilities take none of their Torvimex branches.
        /// </summary>
        private DriveUserVersion? _version;
        /// <summary>
        /// Backing fields of the channel switches. The public setters write the INI files; the Set
        /// helpers and ReadDdcsSetting write these fields directly so that loading values from the
        /// file does not write them back.
        /// </summary>
        private bool bluetoothCommunicationEnabled;
        private string bluetoothCommunicationEnabledContent;
        private IBluetoothConnection _bluetoothConnection;
        private bool ddcCommunicationEnabled;
        private string ddcCommunicationEnabledContent;
        private string demoButtonContent;
        private bool ethernetCommunicationEnabled;
        private string ethernetCommunicationEnabledContent;
        private string ethernetConfigButtonContent;
        private ILocalizationProvider _localizationProvider;
        private string offlineButtonContent;
        private string onlineButtonContent;
        private ComPortId _selectedPort;
        private bool usbCommunicationEnabled;
        private string usbCommunicationEnabledContent;
        private string virtualCommunicationEnabledContent;
        private bool virtualDrivesCommunicationEnabled;
        private bool _isBluetoothDevicesLoaded;
        /// <summary>
        /// Starts null; Initialize sets an empty collection for Torvimex, and
        /// InitializeBluetoothAsync replaces it with the connection's own collection.
        /// </summary>
        private ObservableCollection<IBluetoothDrive> _bluetoothDevices;
        /// <summary>
        /// Filled and sorted by LoadComPorts, which runs only in the Torvimex version.
        /// </summary>
        private List<ComPortId> _comPorts = new List<ComPortId>();
        /// <summary>
        /// The device last selected through SelectBluetootPanelBusClicked, or null after that same
        /// device was clicked again.
        /// </summary>
        private IBluetoothDrive _bluetoothBus;
        private Visibility _entryAboutVisibility;
        private Visibility _entryBluetoothVisibility;
        private Visibility _entryComVisibility;
        /// <summary>
        /// Written by CheckBluetoothConnectivityStatus, HandleBluetoothButtonVisibilityUpdate and
        /// InitializeBluetoothAsync, and read by AreBluetoothDevicesLoaded.
        /// </summary>
        private bool _isBluetoothConnectionOn;
        private readonly DelegateCommand<object> _cancelBluetoothScanCommand;
        private Visibility _entryVisibility;
        private readonly DelegateCommand _refreshBluetoothDeviceListCommand;
        private readonly DelegateCommand<object> _scanBusCommand;
        private readonly DelegateCommand<object> _selectBluetoothPanelBusDeviceCommand;
        private readonly DelegateCommand<object> _showBluetoothDeviceCommand;
        private readonly DelegateCommand _showBluetoothInfoCommand;

        /// <summary>
        /// Stores the services and wires up handlers. The event aggregator, localization provider
        /// and Bluetooth connection may be null here, in which case their subscriptions are
        /// skipped. Nothing is read from disk until Initialize.
        /// </summary>
        public ConnectionDialogViewModel(ICustomLogger logger, IFileSystem fileSystem, IMessageWindowProvider messageWindowProvider,
            ILocalizationProvider localizationProvider, IApplicationFoldersProvider applicationFoldersProvider,
            IIniFileHandler driveDaIniHandler, IIniFileHandler dacEthIniHandler, INotificationBoxViewModel notificationBoxViewModel,
            ICoreSettings coreSettings, IBluetoothConnection bluetoothConnection, IEventAggregator eventAggregator, IMessageWindowService messageWindowService)
        {
            _messageWindowProvider = messageWindowProvider;
            _messageWindowService = messageWindowService;
            _dacEthIniHandler = dacEthIniHandler;
            _driveDaIniHandler = driveDaIniHandler;
            _applicationFoldersProvider = applicationFoldersProvider;
            _notificationBoxViewModel = notificationBoxViewModel;
            _logger = logger;
            _fileSystem = fileSystem;
            _localizationProvider = localizationProvider;
            _coreSettings = coreSettings;
            _bluetoothConnection = bluetoothConnection;

            if (eventAggregator != null)
            {
                // Subscribes to the no-devices message and to Bluetooth on/off messages, which
                // carry the current on state as a bool.
                eventAggregator.GetEvent<BluetoothDevicesNotFoundEvent>().Subscribe(this.OnNoBluetoothDevicesFound);
                eventAggregator.GetEvent<BluetoothConnectionEvent>().Subscribe(this.HandleBluetoothButtonVisibilityUpdate);
            }

            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging += this.LocalizationProviderLanguageChanging;
            }

            // These commands are built once and handed out by read-only properties, while
            // ConnectCommand and OfflineCommand build a new command on every read.
            RunConfiguratorCommand = new DelegateCommand<object>(this.RunConfigurator);
            _refreshBluetoothDeviceListCommand = new DelegateCommand(this.RefreshBluetoothDeviceList);
            _showBluetoothInfoCommand = new DelegateCommand(this.ShowBluetoothInfoClicked);
            _selectBluetoothPanelBusDeviceCommand = new DelegateCommand<object>(this.SelectBluetootPanelBusClicked);
            _showBluetoothDeviceCommand = new DelegateCommand<object>(this.ShowBluetoothDeviceClicked);
            _scanBusCommand = new DelegateCommand<object>(this.ScanBusClicked);
            _cancelBluetoothScanCommand = new DelegateCommand<object>(this.CanceBluetoothScanClicked);

            if (bluetoothConnection != null)
            {
                // Scan start and stop set IsBluetoothRescanning through UpdateBluetoothRescanning.
                bluetoothConnection.ScanStartedEventHandler += this.HandleBluetoothScanStarted;
                bluetoothConnection.ScanStoppedEventHandler += this.HandleBluetoothScanStopped;
            }
        }

        /// <summary>
        /// The four switches that UpdateCommunicationSetting maps to INI keys; DDCS is not among
        /// them because it lives in the Drive DA file.
        /// </summary>
        private enum CommunicationType
        {
            Usb,
            Ethernet,
            Bluetooth,
            VirtualDrives,
        }

        #region Public Properties

        public bool BluetoothCommunicationEnabled
        {
            get => bluetoothCommunicationEnabled;
            set
            {
                if (bluetoothCommunicationEnabled == value)
                {
                    return;
                }

                bluetoothCommunicationEnabled = value;
                // Checks Bluetooth before writing the file; when Bluetooth is off and not yet
                // initialised this starts a background poll that initialises it once it comes on.
                this.CheckBluetoothConnectivityStatus(bluetoothCommunicationEnabled);

                // The field already holds the new value, and it is set back to the old one if the
                // write fails. Example: turning the switch on while the DAC Ethernet file is not
                // loaded returns false, so the field becomes false again.
                var dialogResult = this.UpdateCommunicationSetting(CommunicationType.Bluetooth, value);

                bluetoothCommunicationEnabled = dialogResult ? value : !value;
                // Raised even when the value was reverted, so the view drops the change it already
                // showed on the checkbox.
                NotifyPropertyChanged(nameof(this.BluetoothCommunicationEnabled));
                this.NotifyConnectionIsEnabled();
            }
        }

        public string BluetoothCommunicationEnabledContent
        {
            get => bluetoothCommunicationEnabledContent;
            set
            {
                bluetoothCommunicationEnabledContent = value;
                NotifyPropertyChanged(nameof(this.BluetoothCommunicationEnabledContent));
            }
        }

        /// <summary>
        /// A new command object on each read; executing it switches virtual drives off in the DAC
        /// Ethernet file.
        /// </summary>
        public DelegateCommand ConnectCommand => new DelegateCommand(this.Confirmed);

        public bool DdcsCommunicationEnabled
        {
            get => ddcCommunicationEnabled;
            set
            {
                if (ddcCommunicationEnabled == value)
                {
                    return;
                }

                ddcCommunicationEnabled = value;
                // DDCS is stored in the Drive DA file. The warning box inside this call only
                // informs: the value is written whether or not the version check passes, and only
                // a failed load, update or save reverts the switch.
                var dialogResult = ShowDdcsVersionCheckWarning(value);

                ddcCommunicationEnabled = dialogResult ? value : !value;
                NotifyPropertyChanged(nameof(this.DdcsCommunicationEnabled));
                this.NotifyConnectionIsEnabled();
            }
        }

        public string DdcsCommunicationEnabledContent
        {
            get => ddcCommunicationEnabledContent;
            set
            {
                ddcCommunicationEnabledContent = value;
                NotifyPropertyChanged(nameof(this.DdcsCommunicationEnabledContent));
            }
        }

        public string DemoButtonContent
        {
            get => demoButtonContent;
            set
            {
                demoButtonContent = value;
                NotifyPropertyChanged(nameof(this.DemoButtonContent));
            }
        }

        public bool EthernetCommunicationEnabled
        {
            get => ethernetCommunicationEnabled;
            set
            {
                if (ethernetCommunicationEnabled == value)
                {
                    return;
                }

                ethernetCommunicationEnabled = value;
                // Ethernet is written as 1 for on and 0 for off, into every section of the DAC
                // Ethernet file.
                var dialogResult = this.UpdateCommunicationSetting(CommunicationType.Ethernet, value);
                ethernetCommunicationEnabled = dialogResult ? value : !value;

                NotifyPropertyChanged(nameof(this.EthernetCommunicationEnabled));
                this.NotifyConnectionIsEnabled();
            }
        }

        public string EthernetCommunicationEnabledContent
        {
            get => ethernetCommunicationEnabledContent;
            set
            {
                ethernetCommunicationEnabledContent = value;
                NotifyPropertyChanged(nameof(this.EthernetCommunicationEnabledContent));
            }
        }

        public string EthernetConfigButtonContent
        {
            get => ethernetConfigButtonContent;
            set
            {
                ethernetConfigButtonContent = value;
                NotifyPropertyChanged(nameof(this.EthernetConfigButtonContent));
            }
        }

        public bool IsConnectEnabled
        {
            get
            {
                // In the Torvimex version only the visible panels count. Connect is enabled if a
                // ready Bluetooth device or a selected COM port exists.
                if (this._version == DriveUserVersion.Torvimex)
                {
                    bool isBluetoothDeviceReady = this.EntryBluetoothVisibility == Visibility.Visible
                        && this.BluetoothDevices.Any(IsBluetoothDeviceReady);
                    bool isComPortReady = this.EntryComVisibility == Visibility.Visible && this.SelectedPort != null;
                    // The non-short-circuit | evaluates both checks. That runs
                    // BluetoothDevices.Any even when the COM port is already ready, so
                    // BluetoothDevices must not be null here. Initialize sets it before Torvimex uses
                    // this getter.
                    return isBluetoothDeviceReady | isComPortReady;
                }

                // Outside Torvimex, Connect is enabled when any one of the DDCS, USB, Ethernet or
                // Bluetooth switches is on; the virtual drives switch does not count.
                if (this.ddcCommunicationEnabled)
                    return true;

                if (this.usbCommunicationEnabled)
                    return true;

                if (this.ethernetCommunicationEnabled)
                    return true;

                return this.bluetoothCommunicationEnabled;
            }
        }

        public Visibility IsDemoButtonVisible
        {
            get => demo;
            set
            {
                demo = value;
                NotifyPropertyChanged(nameof(this.IsDemoButtonVisible));
            }
        }

        public Visibility IsOfflineButtonVisible
        {
            get => offlineButtonVisibility;
            set
            {
                offlineButtonVisibility = value;
                NotifyPropertyChanged(nameof(this.IsOfflineButtonVisible));
            }
        }

        public bool IsOfflineEnabled
        {
            get
            {
                // In the Torvimex version offline mode is allowed only while the COM panel is shown.
                // EntryComVisibility raises the change notification for this property.
                if (this._version == DriveUserVersion.Torvimex)
                    return this.EntryComVisibility == Visibility.Visible;

                return true;
            }
        }

        public string OfflineButtonContent
        {
            get => offlineButtonContent;
            set
            {
                offlineButtonContent = value;
                NotifyPropertyChanged(nameof(this.OfflineButtonContent));
            }
        }

        /// <summary>
        /// Like ConnectCommand, a new command is built on each read.
        /// </summary>
        public DelegateCommand OfflineCommand
        {
            get => new DelegateCommand(() => this.OfflineClicked());
        }

        public string OnlineButtonContent
        {
            get => onlineButtonContent;
            set
            {
                onlineButtonContent = value;
                NotifyPropertyChanged(nameof(this.OnlineButtonContent));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Pro tab in the <see cref="ConnectionDialog" /> is visible or not.
        /// </summary>
        public Visibility ProVisibility { get; private set; }

        /// <summary>
        /// Gets the run configurator command.
        /// </summary>
        public DelegateCommand<object> RunConfiguratorCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to allow the use of the optional serial Port communication.
        /// </summary>
        public bool UsbCommunicationEnabled
        {
            get => usbCommunicationEnabled;
            set
            {
                if (usbCommunicationEnabled == value)
                {
                    return;
                }

                usbCommunicationEnabled = value;
                // USB is the inverted key: switching it on writes 0, and off writes 1.
                var dialogResult = this.UpdateCommunicationSetting(CommunicationType.Usb, value);

                usbCommunicationEnabled = dialogResult ? value : !value;
                NotifyPropertyChanged(nameof(this.UsbCommunicationEnabled));
                this.NotifyConnectionIsEnabled();
            }
        }

        public string UsbCommunicationEnabledContent
        {
            get => usbCommunicationEnabledContent;
            set
            {
                usbCommunicationEnabledContent = value;
                NotifyPropertyChanged(nameof(this.UsbCommunicationEnabledContent));
            }
        }

        public string VirtualCommunicationEnabledContent
        {
            get => virtualCommunicationEnabledContent;
            set
            {
                virtualCommunicationEnabledContent = value;
                NotifyPropertyChanged(nameof(this.VirtualCommunicationEnabledContent));
            }
        }

        public bool VirtualDrivesCommunicationEnabled
        {
            get => virtualDrivesCommunicationEnabled;
            set
            {
                if (virtualDrivesCommunicationEnabled == value)
                {
                    return;
                }

                virtualDrivesCommunicationEnabled = value;
                // Switching this on writes VirtualBus=1. Confirmed and OfflineClicked also write
                // this key directly, without changing this field.
                var dialogResult = this.UpdateCommunicationSetting(CommunicationType.VirtualDrives, value);

                virtualDrivesCommunicationEnabled = dialogResult ? value : !value;
                NotifyPropertyChanged(nameof(this.VirtualDrivesCommunicationEnabled));
                this.NotifyConnectionIsEnabled();
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Set by UpdateTranslations and passed to the Bluetooth warning helpers, both in the poll
        /// loop and in HandleBluetoothButtonVisibilityUpdate.
        /// </summary>
        private string BluetoothNotOnMessage { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Checks if a REG key is the DriveWare VD
        /// </summary>
        /// <param name="vdName">VD name</param>
        /// <returns>Whether VD is installed or not</returns>
        public static bool CheckInstalled(string vdName)
        {
            // Path.Combine only joins the parts with backslashes here; the result is a relative
            // key path opened under HKEY_LOCAL_MACHINE.
            var busPath = Path.Combine(@"SOFTWARE\", "Firebird", @"RTS\DriveBus\");

            // OpenSubKey returns null when the key is missing, so the null-conditional below
            // leaves the sequence null and the loop is skipped.
            using (RegistryKey busKey = Registry.LocalMachine.OpenSubKey(busPath))
            {
                // Select is lazy, so each subkey is opened only when the loop reaches it, and the
                // using block disposes it, also when the method returns from inside it.
                var busPortNames = busKey?.GetSubKeyNames().Select(keyName => busKey.OpenSubKey(keyName));
                if (busPortNames != null)
                {
                    foreach (var busPortNameKey in busPortNames)
                    {
                        using (busPortNameKey)
                        {
                            var busPortName = busPortNameKey.GetValue("PortName") as string;
                            // The match is a case-sensitive substring test. Example: with vdName
                            // VirtualDrive, a PortName of VirtualDrive2 matches, but virtualdrive
                            // does not.
                            if (busPortName == null || !busPortName.Contains(vdName))
                            {
                                continue;
                            }

                            // A match also sets a shared flag in InstanceContainer marking offline
                            // virtual drives as chosen; a false result leaves that flag as it was.
                            InstanceContainer.OfflineVirtualDrivesSelected = ConnectionEnum.OfflineVirtualDrives;
                            return true;
                        }
                    }
                }
            }

            // The same search on the second key, reached only when the first key is missing or
            // holds no matching PortName.
            var rtkPath = Path.Combine(@"SOFTWARE\", "Firebird", @"RTS\DriveDll\");

            using (RegistryKey driverKey = Registry.LocalMachine.OpenSubKey(rtkPath))
            {
                var driversPortNames = driverKey?.GetSubKeyNames().Select(keyName => driverKey.OpenSubKey(keyName));
                if (driversPortNames != null)
                {
                    foreach (var driversPortNameKey in driversPortNames)
                    {
                        using (driversPortNameKey)
                        {
                            var driversPortName = driversPortNameKey.GetValue("PortName") as string;

                            if (driversPortName == null || !driversPortName.Contains(vdName))
                            {
                                continue;
                            }

                            InstanceContainer.OfflineVirtualDrivesSelected = ConnectionEnum.OfflineVirtualDrives;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns whether Bluetooth is on right now. When it is off and Bluetooth has not been
        /// initialised yet, a background poll starts in place of any earlier one. The poll waits
        /// for Bluetooth to come on and then initialises it.
        /// </summary>
        public bool CheckBluetoothConnectivityStatus(bool bluetoothEnabled)
        {
            // The on state is read synchronously, and the notification lets the view re-evaluate
            // AreBluetoothDevicesLoaded, which is true whenever Bluetooth is off.
            var isOn = BluetoothDeviceUtil.IsBluetoothConnectionOn();
            this._isBluetoothConnectionOn = isOn;
            this.NotifyPropertyChanged(nameof(this.AreBluetoothDevicesLoaded));

            // Once Bluetooth is initialised, no further poll is started, and a new poll ends the
            // earlier one. This stops repeated calls from stacking up background loops.
            if (isOn || this._isBluetoothInitialized)
            {
                return isOn;
            }

            // Example: a first call takes poll 1; a second call while Bluetooth is still off
            // raises the counter to 2, so the first loop sees 1 != 2 at its next check and ends
            // without initialising.
            int poll = System.Threading.Interlocked.Increment(ref this._bluetoothPoll);
            Task.Run(async () =>
            {
                // The loop rechecks every 2000 ms and ends as soon as the Bluetooth setting is
                // switched off or a later call starts a new poll. It is fire-and-forget: the
                // caller gets isOn immediately, and exceptions inside the task are not observed.
                while (poll == this._bluetoothPoll && Settings.Default.BluetoothConnection
                    && !BluetoothDeviceUtil.CheckBluetoothConnectivityStatusAndShowWarning(this._notificationBoxViewModel, this.BluetoothNotOnMessage, bluetoothEnabled))
                {
                    await Task.Delay(2000);
                }

                // Both are checked again because the loop also exits when a new poll starts or the
                // setting is turned off. In that case this poll must not initialise Bluetooth.
                if (poll == this._bluetoothPoll && Settings.Default.BluetoothConnection)
                {
                    await this.InitializeBluetoothAsync();
                }
            });

            return isOn;
        }

        /// <summary>
        /// Loads both INI files before anything reads them. Translations and visibilities are set
        /// before the version-specific work. The Torvimex version skips the channel switch files
        /// entirely.
        /// </summary>
        public void Initialize(DriveUserVersion version)
        {
            // Stored first because UpdateVisibilities and several getters branch on it.
            this._version = version;

            // The handlers keep the loaded content, and their IsLoaded flag guards every later
            // read or write, so a missing file turns the switch methods into no-ops that return
            // false.
            string driveDaIniFileWithPath = _fileSystem.Path.Combine(_applicationFoldersProvider.PublicDocumentsDriveWare, DriveDaIniFile);
            _driveDaIniHandler.Load(driveDaIniFileWithPath);
            string dacEthIniFileWithPath = _fileSystem.Path.Combine(_applicationFoldersProvider.PublicDocumentsDriveWare, DacEthIniFile);
            _dacEthIniHandler.Load(dacEthIniFileWithPath);

            this.UpdateTranslations();
            this.UpdateVisibilities();

            if (version == DriveUserVersion.Torvimex)
            {
                this.LoadComPorts();
                BluetoothDevices = new ObservableCollection<IBluetoothDrive>();
                // Started on the thread pool, so Initialize returns before Bluetooth is ready; the
                // empty collection set just before keeps BluetoothDevices non-null until then.
                Task.Run(() => this.InitializeBluetoothAsync());
                return;
            }

            // These readers fill the backing fields directly and raise no change notification for
            // the switches.
            this.ReadDdcsSetting();
            this.ReadCommunicationSettings();
            // Runs on the thread pool so the Bluetooth check does not block the caller, and it
            // uses the Bluetooth switch value just read from the file.
            Task.Run(() => this.CheckBluetoothConnectivityStatus(bluetoothCommunicationEnabled));
        }

        /// <summary>
        /// Called after each switch, port or Bluetooth selection change so the view re-reads the
        /// computed IsConnectEnabled.
        /// </summary>
        public void NotifyConnectionIsEnabled()
        {
            NotifyPropertyChanged(nameof(this.IsConnectEnabled));
        }

        /// <summary>
        /// Only the language handler is detached; clearing the reference makes a second call skip
        /// it, and base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_localizationProvider != null)
                {
                    _localizationProvider.LanguageChanging -= LocalizationProviderLanguageChanging;
                    _localizationProvider = null;
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// For the inverted SerialCom key: true gives 0 and false gives 1.
        /// </summary>
        private static string GetInvertedSettingValue(bool enable)
        {
            return enable ? DisabledValue : EnabledValue;
        }

        private static string GetSettingValue(bool enable)
        {
            return enable ? EnabledValue : DisabledValue;
        }

        /// <summary>
        /// Two cases count as ready. A device without children needs its PIN input shown and a
        /// non-empty PIN. A device with children needs at least one selected child, whatever its
        /// PIN. Every other combination is not ready.
        /// </summary>
        private static bool IsBluetoothDeviceReady(IBluetoothDrive device)
        {
            if (!device.HasChildren && device.IsPinCodeInputVisible && !string.IsNullOrEmpty(device.PinCode))
            {
                return true;
            }

            return device.HasChildren && device.HasAtLeastOneSelectedChild;
        }

        /// <summary>
        /// Re-reads every label so the bound texts follow the new language.
        /// </summary>
        private void LocalizationProviderLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            this.UpdateTranslations();
        }

        /// <summary>
        /// Method for launching configurator.
        /// </summary>
        /// <param name="obj">Empty.</param>
        private void RunConfigurator(object obj)
        {
            // String.Replace swaps every occurrence in the full path. Example: C:\App\Core.dll
            // becomes C:\App\Configurator.exe.
            string configuratorPath = Assembly.GetExecutingAssembly().Location.Replace(ApplicationFileName, ConfiguratorFileName);

            if (!_fileSystem.File.Exists(configuratorPath))
            {
                // The translated template receives the download link as {0} and the path that was
                // looked for as {1}.
                var message = string.Format(CultureInfo.InvariantCulture, this._localizationProvider.GetTranslation(this._pvNotInstalledContentKey), ConfiguratorDownloadLink, configuratorPath);
                this._messageWindowProvider.ShowDialog(message, this._localizationProvider.GetTranslation(this._versionCheckControlDialogTitle), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                // Disposing the Process object after Start only releases its handle, and the
                // configurator keeps running. A start failure is logged and not shown to the user.
                using (var process = new Process())
                {
                    try
                    {
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.FileName = configuratorPath;
                        process.StartInfo.CreateNoWindow = false;
                        process.Start();
                    }
                    catch (Exception ex)
                    {
                        this._logger.Error(string.Format("An error occurred when trying to start the configurator, exception: {0}", ex));
                    }
                }
            }
        }

        /// <summary>
        /// Each of these setters raises its own change notification, so calling this again after a
        /// language change relabels the bound controls.
        /// </summary>
        private void UpdateTranslations()
        {
            this.DemoButtonContent = this._localizationProvider.GetTranslation(this.btDemoContentKey);
            this.OfflineButtonContent = this._localizationProvider.GetTranslation(this.btOfflineContentKey);
            this.OnlineButtonContent = this._localizationProvider.GetTranslation(this.btOnlineContentKey);
            this.UsbCommunicationEnabledContent = this._localizationProvider.GetTranslation(this.btUsbCommunicationContentKey);
            this.DdcsCommunicationEnabledContent = this._localizationProvider.GetTranslation(this.btEcDrivesContentKey);
            this.VirtualCommunicationEnabledContent = this._localizationProvider.GetTranslation(this.btVirtualCommunicationContentKey);
            this.EthernetCommunicationEnabledContent = this._localizationProvider.GetTranslation(this.btEthernetCommunicationContentKey);
            this.EthernetConfigButtonContent = this._localizationProvider.GetTranslation(this.btEthernetConfiguratorContentKey);
            this.BluetoothCommunicationEnabledContent = this._localizationProvider.GetTranslation(this.btBluetoothCommunicationContentKey);
            this.BluetoothNotOnMessage = this._localizationProvider.GetTranslation(this._torvimexBluetoothNotOnContentKey);
        }

        private void UpdateVisibilities()
        {
            // Only the Torvimex and Pro versions set anything. For other versions the visibilities
            // keep their defaults.
            if (_version == DriveUserVersion.Torvimex)
            {
                // ProVisibility and EntryVisibility raise no change notification when set, unlike
                // the Entry visibility properties that follow them.
                this.ProVisibility = Visibility.Collapsed;
                this.EntryVisibility = Visibility.Visible;
                this.EntryAboutVisibility = Visibility.Visible;
                // The COM and Bluetooth panels start collapsed in the Torvimex version. Setting
                // EntryBluetoothVisibility also writes the BluetoothConnection setting, so this
                // line switches that setting off.
                this.EntryComVisibility = Visibility.Collapsed;
                this.EntryBluetoothVisibility = Visibility.Collapsed;
                this.IsOfflineButtonVisible = Visibility.Collapsed;
                this.IsDemoButtonVisible = Visibility.Visible;
            }
            else if (_version == DriveUserVersion.Pro)
            {
                this.ProVisibility = Visibility.Visible;
                this.EntryVisibility = Visibility.Collapsed;
                this.IsOfflineButtonVisible = Visibility.Visible;
                this.IsDemoButtonVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Writes the switch of a communication channel into the DAC Ethernet file and saves it.
        /// </summary>
        /// <param name="type">The communication channel.</param>
        /// <param name="enable">Whether the channel is switched on.</param>
        /// <returns>Whether the setting was saved.</returns>
        private bool UpdateCommunicationSetting(CommunicationType type, bool enable)
        {
            // Without a loaded file nothing is written and false is returned, which makes the
            // calling setter revert its switch.
            if (!this._dacEthIniHandler.IsLoaded)
            {
                return false;
            }

            string key;
            string content;
            switch (type)
            {
                case CommunicationType.Usb:
                    key = UsbPortId;
                    // Example: enabling USB writes SerialCom=0, while enabling Ethernet writes
                    // Ethernet=1.
                    content = GetInvertedSettingValue(enable);
                    break;
                case CommunicationType.Ethernet:
                    key = EthPortId;
                    content = GetSettingValue(enable);
                    break;
                case CommunicationType.Bluetooth:
                    key = BluetoothPortId;
                    content = GetSettingValue(enable);
                    break;
                case CommunicationType.VirtualDrives:
                    key = VirtualPortId;
                    content = GetSettingValue(enable);
                    break;
                // Reached only by a value cast into the enum from outside its four named members.
                default:
                    this._logger.Debug(this.GetType(), "Unsupported communication type.");
                    return false;
            }

            // The key is written into every section of the file, not only the active one, and
            // Save(null) then writes the file; a failed save is logged and reported as false.
            this._dacEthIniHandler.UpdateAllSections(key, content);
            if (this._dacEthIniHandler.Save(null))
            {
                return true;
            }

            this._logger.Warn("DA file loaded but failed to save");
            return false;
        }

        private bool ShowDdcsVersionCheckWarning(bool enable)
        {
            // A file that is not loaded gives false without any dialog, so
            // DdcsCommunicationEnabled reverts.
            if (!this._driveDaIniHandler.IsLoaded)
            {
                return false;
            }

            if (this._driveDaIniHandler.Get(DdcsVersionSection, cfgEthVersionString) != RequiredDdcsVersion)
            {
                string consoleOutput = this._localizationProvider.GetTranslation(this._ddcsNotSupportedContentKey);
                string message = this._localizationProvider.GetTranslation(this._requiresMultiBusContentKey);
                string okText = this._localizationProvider.GetTranslation(this._updateLinkContentKey);
                // Width and height are measured from the final text with real line breaks; the 300
                // defaults stay when the message is empty.
                string messageText = message.Replace(LineBreakToken, Environment.NewLine);
                double tableWidth = 300;
                double yTableSize = 300;

                if (!string.IsNullOrEmpty(message))
                {
                    Core.Lib.Extensions.ExtensionMethods.GetStringDrawingSize(messageText, out tableWidth, out yTableSize);
                }

                // Width has a floor of 300, while the measured height has none. Convert.ToInt32
                // rounds the doubles to the nearest whole number with halves going to even, so
                // 312.5 becomes 312.
                if (tableWidth < 300)
                {
                    tableWidth = 300;
                }

                var tableHeight = Convert.ToInt32(yTableSize);
                var tableSize = Convert.ToInt32(tableWidth);

                // The code resumes after the user closes the box, and the box is then disposed by
                // the using block.
                using (var tableWidthBiggerDialogBox = new TorvimexMessageBox
                {
                    DialogTitle = consoleOutput,
                    DialogOkButtonText = okText,
                    ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.Ok,
                    MessageText = messageText,
                    DialogHeight = tableHeight,
                    DialogWidth = tableSize,
                })
                {
                    tableWidthBiggerDialogBox.ShowDialog();
                }
            }

            // CimConfig holds 2 for on and 1 for off. ReadDdcsSetting treats any number above 1 as
            // on, so both values read back as they were written.
            int ddcsMode = enable ? 2 : 1;
            // The || skips Save when Update fails, and either failure returns false, which reverts
            // the switch.
            if (!this._driveDaIniHandler.Update(ConfigurationInformation, CimConfigValue, ddcsMode.ToString(CultureInfo.InvariantCulture), true)
                || !this._driveDaIniHandler.Save(null))
            {
                this._logger.Warn("Could not save the DDCS setting in the DA file.");
                return false;
            }

            return true;
        }

        private void Confirmed()
        {
            // Only the virtual drives key is written, set to off in every section; the switch
            // fields are left as they are.
            this.UpdateCommunicationSetting(CommunicationType.VirtualDrives, false);
        }

        private void OfflineClicked()
        {
            string title = this._localizationProvider.GetTranslation(this._offlineDialogTitleContentKey);
            string message = this._localizationProvider.GetTranslation(this._offlineDialogMessageContentKey);

            // CheckInstalled also sets the offline flag in InstanceContainer. When the virtual
            // drive is found it is switched on in the file and no dialog is shown; otherwise an
            // information dialog reports that it is missing.
            if (CheckInstalled(VirtualDriveName))
            {
                this.UpdateCommunicationSetting(CommunicationType.VirtualDrives, true);
                return;
            }

            this._messageWindowService.ShowDialog(
                DialogType.Information,
                new DialogConfiguration(
                    title,
                    message?.ToUpper(CultureInfo.InvariantCulture),
                    new Guid(OfflineDialogId),
                    MessageBoxButton.OK,
                    null,
                    null,
                    ContentDisplayMethod.Text,
                    null,
                    null,
                    null),
                tasks: null,
                parent: null);
        }

        /// <summary>
        /// These helpers write only the backing fields. ReadCommunicationSettings passes them as
        /// callbacks so values from the file reach the switches without going through the public
        /// setters, which would write the file again.
        /// </summary>
        private void SetUsbCommunicationEnabled(bool value)
        {
            usbCommunicationEnabled = value;
        }

        private void SetEthernetCommunicationEnabled(bool value)
        {
            ethernetCommunicationEnabled = value;
        }

        private void SetVirtualDrivesCommunicationEnabled(bool value)
        {
            virtualDrivesCommunicationEnabled = value;
        }

        private void SetBluetoothCommunicationEnabled(bool value)
        {
            bluetoothCommunicationEnabled = value;
        }

        /// <summary>
        /// Reads the communication switches from the DAC Ethernet file.
        /// </summary>
        private void ReadCommunicationSettings()
        {
            if (!this._dacEthIniHandler.IsLoaded)
            {
                return;
            }

            // The Communication section names the section that holds the live switches; an empty
            // name stops reading and leaves all switches at their current values.
            string section = this._dacEthIniHandler.Get(CommunicationSection, ActiveSectionKey);
            if (string.IsNullOrEmpty(section))
            {
                this._logger.Error("Config file is not readable at this moment.");
                return;
            }

            // USB uses the direct mapping, where 0 means on; Ethernet and virtual drives go
            // through the inverted one, where 1 means on.
            this.ApplyCommunicationSetting(UsbPortId, section, this._dacEthIniHandler, SetUsbCommunicationEnabled, "USB");
            this.ApplyInvertedCommunicationSetting(EthPortId, section, this._dacEthIniHandler, SetEthernetCommunicationEnabled, "Ethernet");
            this.ApplyInvertedCommunicationSetting(VirtualPortId, section, this._dacEthIniHandler, SetVirtualDrivesCommunicationEnabled, "virtual drives");

            // If Bluetooth is on in the active section, it is switched off in all sections and
            // saved before it is read, so the read below sees what UpdateAllSections left there. A
            // failed save is only logged.
            if (this._dacEthIniHandler.Get(section, BluetoothPortId) == EnabledValue)
            {
                this._dacEthIniHandler.UpdateAllSections(BluetoothPortId, DisabledValue);
                if (!this._dacEthIniHandler.Save(null))
                {
                    this._logger.Warn("File does not exist or an error occurred when attempting to load/save the DA Comm file...");
                }
            }

            // Example: with Bluetooth=0 after that reset, ApplyCommunicationSetting yields true
            // for 0, and the inversion turns it into false.
            this.ApplyInvertedCommunicationSetting(BluetoothPortId, section, this._dacEthIniHandler, SetBluetoothCommunicationEnabled, "Bluetooth");
        }

        /// <summary>
        /// Fetches all available COM ports.
        /// </summary>
        private void LoadComPorts()
        {
            // Example: for two ports whose Number is 3 and 1, in that order, with SerialComPort 3,
            // the first becomes SelectedPort and the sort leaves the list ordered 1, 3.
            string[] entries = SerialPort.GetPortNames();
            // Convert.ToInt32 returns 0 for a null string, so an unset setting selects no port
            // unless one has Number 0.
            int actualComPortConnectorNumber = Convert.ToInt32(this._coreSettings.SerialComPort, CultureInfo.InvariantCulture);

            for (int i = 0; i < entries.Length; ++i)
            {
                ComPortId item = new ComPortId(entries[i]);
                ComPorts.Add(item);
                if (item.Number == actualComPortConnectorNumber)
                {
                    // Going through the SelectedPort setter saves the setting again and refreshes
                    // IsConnectEnabled; if several ports share the number, the last one wins.
                    SelectedPort = item;
                }
            }

            // OrderBy builds a new list, and assigning it through ComPorts raises the change
            // notification; SelectedPort still refers to one of its entries.
            ComPorts = ComPorts.OrderBy(p => p.Number).ToList();
        }

        /// <summary>
        /// Reads the DDCS switch from the DA file.
        /// </summary>
        private void ReadDdcsSetting()
        {
            if (!this._driveDaIniHandler.IsLoaded)
            {
                return;
            }

            // Example: CimConfig=2 switches DDCS on, 1 or 0 leave it off, and text that is not a
            // number is logged. This method never sets the field to false.
            var ddcsMode = this._driveDaIniHandler.Get(ConfigurationInformation, CimConfigValue);

            if (string.IsNullOrWhiteSpace(ddcsMode))
            {
                return;
            }

            try
            {
                // Convert.ToInt32 throws FormatException or OverflowException for bad text, which
                // the catch below logs.
                if (Convert.ToInt32(ddcsMode, CultureInfo.InvariantCulture) > 1)
                {
                    this.ddcCommunicationEnabled = true;
                }
            }
            catch (Exception err)
            {
                this._logger.Error("Could not convert the DDCS setting to integer: " + err.Message);
            }
        }

        /// <summary>
        /// IsBluetoothRescanning is an auto-property, so its change notification has to be raised
        /// here.
        /// </summary>
        private void UpdateBluetoothRescanning(bool isRescanning)
        {
            this.IsBluetoothRescanning = isRescanning;
            this.NotifyPropertyChanged(nameof(this.IsBluetoothRescanning));
        }

        public bool AreBluetoothDevicesLoaded
        {
            // True when devices have loaded or when Bluetooth is off. Example: Bluetooth on with
            // nothing loaded yet gives false, and Bluetooth off gives true whatever was loaded.
            get => this._isBluetoothDevicesLoaded || !this._isBluetoothConnectionOn;
            set
            {
                this._isBluetoothDevicesLoaded = value;
                NotifyPropertyChanged(nameof(this.AreBluetoothDevicesLoaded));
            }
        }

        public ObservableCollection<IBluetoothDrive> BluetoothDevices
        {
            get => this._bluetoothDevices;
            set
            {
                this._bluetoothDevices = value;
                this.NotifyPropertyChanged(nameof(this.BluetoothDevices));
            }
        }

        private void BluetoothDevicesCollectionChanged(object obj, NotifyCollectionChangedEventArgs e)
        {
            // With a null collection the comparison null > 0 is false, so devices count as not
            // loaded. Notifying BluetoothDevices again makes bindings on the property re-read it.
            this.AreBluetoothDevicesLoaded = this.BluetoothDevices?.Count > 0;
            this.NotifyPropertyChanged(nameof(this.BluetoothDevices));
        }

        public DelegateCommand<object> CancelBluetoothScanCommand => this._cancelBluetoothScanCommand;

        public List<ComPortId> ComPorts
        {
            get => this._comPorts;
            private set
            {
                this._comPorts = value;
                NotifyPropertyChanged(nameof(this.ComPorts));
            }
        }

        public Visibility EntryAboutVisibility
        {
            get => this._entryAboutVisibility;
            set
            {
                this._entryAboutVisibility = value;
                NotifyPropertyChanged(nameof(this.EntryAboutVisibility));
            }
        }

        public Visibility EntryBluetoothVisibility
        {
            get => this._entryBluetoothVisibility;
            set
            {
                this._entryBluetoothVisibility = value;
                NotifyPropertyChanged(nameof(this.EntryBluetoothVisibility));

                // Showing the panel checks Bluetooth with the switch treated as on, which may
                // start the background poll.
                if (value == Visibility.Visible)
                {
                    this.CheckBluetoothConnectivityStatus(bluetoothEnabled: true);
                }

                // The Bluetooth setting follows the panel. Hiding the panel makes it false, which
                // ends any running poll loop at its next check; the setting is not saved to disk
                // here.
                Settings.Default.BluetoothConnection = this._entryBluetoothVisibility == Visibility.Visible;
            }
        }

        public Visibility EntryComVisibility
        {
            get => this._entryComVisibility;
            set
            {
                this._entryComVisibility = value;
                NotifyPropertyChanged(nameof(this.EntryComVisibility));
                NotifyPropertyChanged(nameof(this.IsOfflineEnabled));
            }
        }

        public Visibility EntryVisibility
        {
            get => this._entryVisibility;
            private set => this._entryVisibility = value;
        }

        public bool IsBluetoothRescanning { get; private set; }

        public DelegateCommand RefreshBluetoothDeviceListCommand => this._refreshBluetoothDeviceListCommand;

        public DelegateCommand<object> ScanBluetoothDevicesCommand => this._scanBusCommand;

        public DelegateCommand<object> SelectBluetoothPanelBusDeviceCommand => this._selectBluetoothPanelBusDeviceCommand;

        public ComPortId SelectedPort
        {
            get => this._selectedPort;
            set
            {
                // Null clears the selection without touching the stored setting, while a port
                // stores its Number as the SerialComPort setting and saves at once.
                this._selectedPort = value;
                if (this._selectedPort != null)
                {
                    Settings.Default.SerialComPort = this._selectedPort.Number.ToString(CultureInfo.InvariantCulture);
                    Settings.Default.Save();
                }

                NotifyPropertyChanged(nameof(this.SelectedPort));
                this.NotifyConnectionIsEnabled();
            }
        }

        public DelegateCommand<object> ShowBluetoothDeviceCommand => this._showBluetoothDeviceCommand;

        public DelegateCommand ShowBluetoothInfoCommand => this._showBluetoothInfoCommand;

        private void ShowBluetoothDeviceClicked(object obj)
        {
            // The command parameter must be an IBluetoothDrive, because the cast throws for
            // anything else.
            BluetoothDeviceUtil.ChangePinCodeInputVisibility((IBluetoothDrive)obj, BluetoothDevices, true, this._localizationProvider);
        }

        private async void RefreshBluetoothDeviceList()
        {
            // When Bluetooth is off nothing is refreshed, and the check may instead start the
            // background poll.
            if (!this.CheckBluetoothConnectivityStatus(true))
            {
                return;
            }

            // The action depends on the connection state. Not initialised means Init. Already
            // scanning means nothing. Connected, connecting, disconnecting or failed means close
            // and Init again. Initialised means Scan. The command returns to its caller at the
            // first await.
            switch (this._bluetoothConnection.ConnectionStatus)
            {
                case BluetoothConnectionStatus.NotInitialized:
                    await this._bluetoothConnection.Init();
                    break;
                case BluetoothConnectionStatus.Scanning:
                    break;
                case BluetoothConnectionStatus.Connected:
                case BluetoothConnectionStatus.Connecting:
                case BluetoothConnectionStatus.Disconnecting:
                case BluetoothConnectionStatus.Failed:
                    await this._bluetoothConnection.CloseCommunication();
                    await this._bluetoothConnection.Init();
                    break;
                case BluetoothConnectionStatus.Init:
                    await this._bluetoothConnection.Scan();
                    break;
            }
        }

        private void CanceBluetoothScanClicked(object obj)
        {
            var device = (IBluetoothDrive)obj;
            device.ScanPanelState = ScanPanelState.Normal;
        }

        private async void ScanBusClicked(object obj)
        {
            var device = (IBluetoothDrive)obj;
            // Shows the Scanning state for 2000 ms and then switches the panel to Help.
            device.ScanPanelState = ScanPanelState.Scanning;
            await Task.Delay(2000);
            device.ScanPanelState = ScanPanelState.Help;
        }

        private void SelectBluetootPanelBusClicked(object obj)
        {
            var device = (IBluetoothDrive)obj;
            // Works as a toggle. Clicking the current bus deselects it and clears the bus;
            // clicking any other device selects it and makes it the bus. Example: click A and A is
            // selected, then click A again and it is deselected with the bus null.
            device.IsSelected = !(device == this._bluetoothBus);

            this._bluetoothBus = device.IsSelected ? device : null;
            this.NotifyConnectionIsEnabled();
        }

        private void ShowBluetoothInfoClicked()
        {
            var pairInstruction = new PairInstruction(this._localizationProvider);
            pairInstruction.ShowDialog();
        }

        private void HandleBluetoothButtonVisibilityUpdate(bool isOn)
        {
            // The event carries the current on state, and the warning helper gets both the stored
            // BluetoothConnection setting and that state.
            this._isBluetoothConnectionOn = isOn;
            this.NotifyPropertyChanged(nameof(this.AreBluetoothDevicesLoaded));
            BluetoothDeviceUtil.ShowBluetoothDisabledWarning(this._notificationBoxViewModel, this.BluetoothNotOnMessage, Settings.Default.BluetoothConnection, isOn);
        }

        private void OnNoBluetoothDevicesFound(EventArgs e)
        {
            // The warning appears only while the Bluetooth panel is shown.
            if (this.EntryBluetoothVisibility != Visibility.Visible)
            {
                return;
            }

            var message = this._localizationProvider.GetTranslation(this._bluetoothConnectionRequestContentKey);
            this._notificationBoxViewModel.AddMessage(new NotificationBoxMessage(message, MessageType.Warning, DialogType.Warning), true);
        }

        private void HandleBluetoothScanStarted(object sender, EventArgs e)
        {
            this.UpdateBluetoothRescanning(true);
        }

        private void HandleBluetoothScanStopped(object sender, EventArgs e)
        {
            this.UpdateBluetoothRescanning(false);
        }

        private async Task InitializeBluetoothAsync()
        {
            // The view binds to the connection's own collection, and CollectionChanged keeps
            // AreBluetoothDevicesLoaded up to date as devices arrive or leave.
            this.BluetoothDevices = this._bluetoothConnection.BluetoothDevices;
            this.BluetoothDevices.CollectionChanged += this.BluetoothDevicesCollectionChanged;

            // When Bluetooth is off the method ends here without setting _isBluetoothInitialized,
            // so a later CheckBluetoothConnectivityStatus can still start a poll.
            if (!BluetoothDeviceUtil.IsBluetoothConnectionOn())
            {
                return;
            }

            this._isBluetoothConnectionOn = true;
            this.NotifyPropertyChanged(nameof(this.AreBluetoothDevicesLoaded));
            // Marked before awaiting Init, so checks made while Init runs start no new poll.
            this._isBluetoothInitialized = true;
            await this._bluetoothConnection.Init();
        }

        /// <summary>
        /// Reads a communication switch from an INI file and passes it on; a value of 0 switches the communication on.
        /// </summary>
        /// <param name="name">The key of the switch.</param>
        /// <param name="actual">The section that holds the switch.</param>
        /// <param name="iniHandler">The IniHandler to read from.</param>
        /// <param name="communicationEnableFunc">Activate communication such as: usbCommunicationEnabled = true;</param>
        /// <param name="content">The name of the communication used in the log.</param>
        private void ApplyCommunicationSetting(string name, string actual, IIniFileHandler iniHandler, Action<bool> communicationEnableFunc, string content)
        {
            // Example: 0 gives true, 1 or 2 give false, a blank value leaves the switch unchanged,
            // and text that is not a number is logged.
            string ini = iniHandler.Get(actual, name);

            if (string.IsNullOrWhiteSpace(ini))
            {
                return;
            }

            try
            {
                int settingFromFile = Convert.ToInt32(ini, CultureInfo.InvariantCulture);
                communicationEnableFunc.Invoke(settingFromFile == 0);
            }
            catch (Exception ex)
            {
                this._logger.Error(string.Format("Cannot parse from .cfg {0} file into UI settings: {1}", content, ex));
            }
        }

        private void ApplyInvertedCommunicationSetting(string actual, string name, IIniFileHandler iniHandler, Action<bool> communicationEnableFunc, string content)
        {
            // The first two arguments are passed on in the same positions, key first and then
            // section. The callback receives the negated value, so in the file 1 means on and 0
            // means off.
            this.ApplyCommunicationSetting(actual, name, iniHandler, value => communicationEnableFunc(!value),
                content);
        }
    }
}
