/*
 * Represents one drive reached through a Garrotro server at a given channel and node, and gives
 * the rest of the application its status, references, device information, logs and control
 * commands. After the container builds it, Initialize stores the server and address and creates
 * the polled data items: connection state, active reference, actual reference, status word and
 * fault count. StartUpdating and StopUpdating attach or detach the update handlers on those items
 * and switch their polling on or off. Connection updates reset cached properties, spot a different
 * drive by comparing type and firmware version, and pass the state on to the parameter source.
 * Server notifications for this drive can start a user-confirmed parameter reload on a background
 * worker.
 */
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Lib.Utils;
using Core.Modules.OpcServer.DriveControlProfile;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.UserControls.Dialogs;
using Core.Utils;
using GarrotroCommWrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using AdaptiveManagementCommands = Core.Lib.BaseClass.AdaptiveManagementCommands;
using AdaptiveManagementResp = Core.Lib.BaseClass.AdaptiveManagementResp;
using AdaptivePin = Core.Lib.BaseClass.AdaptivePin;
using AdaptivePinType = Core.Lib.BaseClass.AdaptivePinType;
using ASCX80DisplayConverter = Core.Lib.BaseClass.ASCX80DisplayConverter;
using ConnectionEventType = Core.Lib.Events.ConnectionEventType;
using DataSourceType = Core.Lib.BaseClass.DataSourceType;
using DevInfo = Core.Lib.BaseClass.DevInfo;
using DevInfoCode = Core.Lib.BaseClass.DevInfoCode;
using OpcAddress = Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddress;
using DriveModules = Core.Lib.Interface.DriveModules;
using DriveParameterType = Core.Lib.BaseClass.DriveParameterType;
using DriveUserConverter = Core.Lib.Utils.DriveUserConverter;
using FaultLogMessage = Core.Lib.BaseClass.FaultLogMessage;
using IBaseDrive = Core.Lib.Interface.IBaseDrive;
using IDriveAdapterContainer = Core.Lib.Utils.IDriveAdapterContainer;
using IGarrotroServer = Core.Lib.Interface.IGarrotroServer;
using ItemPollingPriority = Core.Lib.Interface.ItemPollingPriority;
using MemoryChipsetType = Core.Lib.Interface.MemoryChipsetType;
using StringExtension = Core.Lib.Extensions.StringExtensions;
using UserAuthenticationStateChangedEventArgs = Core.Lib.Events.UserAuthenticationStateChangedEventArgs;
using ValueListItem = Core.Lib.BaseClass.ValueListItem;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public class GarrotroDrive : DriveBase, IDeviceDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive, IDrivePropertiesLazyLoader, ISuppressibleDrive
    {
        /// <summary>
        /// GetDeviceInfo treats any device info format from this value through
        /// LastStringDisplayFormat as a plain string and passes the raw data through unchanged.
        /// Every other format is converted to text.
        /// </summary>
        private const int FirstStringDisplayFormat = 34;
        private const int LastStringDisplayFormat = 36;

        /// <summary>
        /// Builds the DriveProperties object on the first read of Properties. It is used again only
        /// after ResetDriveProperties clears the cached instance.
        /// </summary>
        private readonly IDrivePropertiesCreatorACSX80 _propertiesCreator;
        private readonly IDriveAdapterContainer _driveAdapterContainer;
        /// <summary>
        /// Holds the data items that StartUpdating and StopUpdating switch on and off.
        /// SetItemsToUpdate fills it during Initialize.
        /// </summary>
        private readonly List<IDataItem> _itemsToUpdate;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly IGarrotroWrapperProxy _wrapperProxy;

        private bool _isBluetoothUserAuthenticated;
        private DataItem _activeReferenceDataItem;
        private DataItem _actualReferenceDataItem;
        /// <summary>
        /// Set by Initialize. When false, a detected drive change is still recorded, but no
        /// reconnect request is sent to the UI.
        /// </summary>
        private bool _notifyUi;
        /// <summary>
        /// Set by CancelReadFaultAndEventLog. ReadFaultAndEventLog reads it once, after the fault
        /// log, and then clears it.
        /// </summary>
        private bool _cancelReadFaultAndEventLog;
        /// <summary>
        /// Re-entry guard for OnServerNotification while the reload prompt and progress dialog are
        /// being set up.
        /// </summary>
        private bool _isHandlingParameterChange;
        private DataItem _connectionDataItem;
        /// <summary>
        /// Together with _driveKind, this is the reference point used to decide whether a
        /// reconnected drive is a different one. It is filled from Properties on the first
        /// connection update and replaced when a change is detected.
        /// </summary>
        private string _softwareVersion;
        private string _driveKind;
        /// <summary>
        /// Set when a reconnect finds a different type or firmware version. While it is true,
        /// connection changes are not forwarded to the parameter source. Only the next transition
        /// to connected clears it.
        /// </summary>
        private bool _isDriveChanged;
        private bool _isConnected;
        private GarrotroOpcParameterSourceAdapter _parameterSource;
        private DriveProperties _properties;
        /// <summary>
        /// Tri-state: null means the handshake has not run since the last ResetDriveProperties;
        /// true or false is the cached result.
        /// </summary>
        private bool? _isVersionHandshakeOk;
        private bool? _isParameterSystemLocked;
        private string _name;
        private IDataItem _numberOfFaultsItem;
        private IGarrotroServer _server;
        /// <summary>
        /// Previous status word value. OnDataItemUpdated XORs it with the new value to find the
        /// bits that changed. It starts at 0, so on the first update every bit that is set counts
        /// as changed.
        /// </summary>
        private uint _lastStatusWord;
        /// <summary>
        /// Last raw reference value. Initialize sets it from the actual reference, SetReference
        /// replaces it, and Reference formats it instead of the live item value.
        /// </summary>
        private int _referenceRaw;
        private DataItem _statusDataItem;
        private string _bluetoothFullName;
        private bool _isBluetoothDrive;
        private bool _isUpdating;
        private bool _supressReloadMessage;
        private int _urlError;

        /// <summary>
        /// Built by the container; Init hands it its server, name, channel and node.
        /// </summary>
        public GarrotroDrive(Unity.IUnityContainer unityContainer, Core.UserAuthentication.ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver,
            ICustomLogger logger, IDrivePropertiesCreatorACSX80 propertiesCreator, IDriveAdapterContainer driveAdapterContainer,
            ILocalizationProvider localizationProvider, IGarrotroWrapperProxy wrapperProxy)
            : base(unityContainer, logOnOffPrivilegeResolver, logger)
        {
            // _itemsToUpdate starts empty. Nothing is polled until Initialize has run
            // SetItemsToUpdate and StartUpdating has been called.
            _propertiesCreator = propertiesCreator;
            _driveAdapterContainer = driveAdapterContainer;
            _localizationProvider = localizationProvider;
            _wrapperProxy = wrapperProxy;
            _itemsToUpdate = new List<IDataItem>();
        }

        /// <summary>
        /// Raised from OnConnectionItemUpdated, but only when the connection state differs from the
        /// stored one.
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;
        /// <summary>
        /// Raised from OnDataItemUpdated for status, reference and fault count changes while
        /// polling is active.
        /// </summary>
        public event EventHandler<DriveItemChangedEventArgs> DriveItemChanged;
        /// <summary>
        /// Passes on server notifications, but only those whose channel and node match this drive.
        /// </summary>
        public event EventHandler<DriveNotificationEventArgs> Notification;

        public string ActiveReference
        {
            get
            {
                // The reference number and unit always come from the polled data item. Min, max
                // and scale are taken from the server's cached reference values when present, and
                // otherwise from the item's own limits and display format.
                GarrotroReferenceValues cached = (GarrotroReferenceValues)_server.GetCachedGetActiveReferenceValues();
                int reference = (int)ActiveReferenceDataItem.Value;
                string unit = (string)ActiveReferenceDataItem.Unit;
                int min;
                int max;
                int scale;
                if (null != cached)
                {
                    min = cached.MinRaw;
                    max = cached.MaxRaw;
                    scale = cached.Scale;
                }
                else
                {
                    min = (int)ActiveReferenceDataItem.ValueMin;
                    max = (int)ActiveReferenceDataItem.ValueMax;
                    scale = ActiveReferenceDataItem.DisplayFormat;
                }
                return new GarrotroReferenceValues(reference, min, max, scale, unit).ReferenceFormatted;
            }
        }

        public uint APEngineVersion
        {
            get
            {
                try
                {
                    // The address is the version module text followed by the numeric code of
                    // AP_ENGINE_INTERFACE_VERSION. Any read or conversion failure returns 0.
                    string cmdidstr = OpcAddress.CreateString(Channel, DriveNode, StringExtension.getTxtFor((int)DriveModules.ACSX80_Version_Of_CD_FW) + ((UInt32)DevInfoCode.AP_ENGINE_INTERFACE_VERSION).ToString());
                    return Convert.ToUInt32(((IServer)_server).ReadValue(cmdidstr));
                }
                catch { return 0; }
            }
        }

        public string BluetoothFullName
        {
            get { return _bluetoothFullName; }
            set { _bluetoothFullName = value; }
        }

        /// <summary>
        /// Returns an empty string when the device info is missing, its text is null, or reading it
        /// throws.
        /// </summary>
        public string ControlBoardType
        {
            get
            {
                try
                {
                    var controlBoardType = (string)GetDeviceInfo(DevInfoCode.ControlBoardType)?.ValueString;
                    return controlBoardType ?? string.Empty;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same fallbacks as ControlBoardType: null text or any exception gives an empty string.
        /// </summary>
        public string ControlBoardVersion
        {
            get
            {
                try
                {
                    var controlBoardVersion = (string)GetDeviceInfo(DevInfoCode.ControlBoardVersion)?.ValueString;
                    return controlBoardVersion ?? string.Empty;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        public DateTime DeviceTime
        {
            // Each get or set goes straight to the server; nothing is cached here.
            get { return _server.GetDeviceTime(Channel, DriveNode); }
            set { _server.SetDeviceTime(Channel, DriveNode, value); }
        }

        public uint DeviceTimeSource
        {
            get { return _server.GetDeviceTimeSource(Channel, DriveNode); }
        }

        public bool Direction
        {
            get
            {
                // A reference of zero counts as the positive direction, because the test is
                // greater than or equal to zero.
                return (ActualReferenceBitfield.Reference >= 0d);
            }
        }

        public string DriveModel
        {
            // Unlike most device info codes, PRD_MODEL goes through the cached drive model path in
            // GetDeviceInfo rather than a direct server query.
            get { return (string)GetDeviceInfo(DevInfoCode.PRD_MODEL).ValueString; }
        }

        public string FaultCode
        {
            get
            {
                // A disconnected drive gives the text "0". A connected drive with no fault or
                // alarm entries gives an empty string.
                int faultCode = 0;
                if (!((IServer)_server).IsConnected(Channel, DriveNode))
                    return faultCode.ToString();

                string fault = string.Empty;
                List<string> faultTexts = new List<string>();

                // Faults take precedence: alarm codes are listed only when the fault bit is clear
                // and the warning bit is set.
                if (IsFault)
                {
                    foreach (int fCode in _server.GetFaultCode(Channel, DriveNode))
                    {
                        // Each entry is the fault text, then "_Code:0x", then the hex string of
                        // the code with its first two characters removed and converted to upper
                        // case.
                        faultTexts.Add(_server.GetFaultText(Channel, DriveNode, fCode) + "_Code:0x" + StringExtension.FormatToHex(fCode).Remove(0, 2).ToUpper(CultureInfo.InvariantCulture));
                    }
                }
                else if (IsWarning)
                {
                    foreach (int fCode in _server.GetAlarmCode(Channel, DriveNode))
                    {
                        faultTexts.Add(_server.GetAlarmText(Channel, DriveNode, fCode) + "_Code:0x" + StringExtension.FormatToHex(fCode).Remove(0, 2).ToUpper(CultureInfo.InvariantCulture));
                    }
                }

                if (faultTexts.Count == 0)
                    return string.Empty;

                // Joins the entries with newlines and leaves no newline after the last one. For
                // example, two faults give "A_Code:0x..." and "B_Code:0x..." on separate lines.
                for (int i = 0; i < faultTexts.Count; i++)
                {
                    if (i < faultTexts.Count - 1)
                    {
                        fault = fault + faultTexts[i] + Environment.NewLine;
                    }
                    else
                    {
                        fault = fault + faultTexts[i];
                    }
                }
                return fault;
            }
        }

        public bool HasReferenceInformation
        {
            get
            {
                // Always true for this drive type.
                return true;
            }
        }

        public bool IsBluetoothDrive
        {
            get { return _isBluetoothDrive; }
            set { _isBluetoothDrive = value; }
        }

        public override bool IsConnected
        {
            get { return _isConnected; }
        }

        /// <summary>
        /// Like IsLocal, IsReferenceEnabled, IsRunning and IsWarning, this decodes the last polled
        /// status word and returns false while the item has no value yet.
        /// </summary>
        public bool IsFault
        {
            get
            {
                var bits = new StatusBitField();
                if (null != _statusDataItem.Value)
                {
                    bits.Word = (uint)_statusDataItem.Value;
                    return bits.BIT_Fault;
                }
                return false;
            }
        }

        public bool IsLocal
        {
            get
            {
                var bits = new StatusBitField();
                if (null != _statusDataItem.Value)
                {
                    bits.Word = (uint)_statusDataItem.Value;
                    return bits.BIT_ControlGranted;
                }
                return false;
            }
        }

        public bool IsLocalRequestDisabled
        {
            get
            {
                // Runs the version handshake only once per reset. If the handshake has not
                // succeeded, or there is no status value yet, local requests are reported as not
                // disabled.
                if (!_isVersionHandshakeOk.HasValue)
                    UpdateVersionHandshake();

                if (!_isVersionHandshakeOk.HasValue)
                    return false;
                if (_isVersionHandshakeOk == false)
                    return false;
                if (null == _statusDataItem.Value)
                    return false;

                StatusBitField bits = new StatusBitField();
                // Unlike the other status getters, this one converts the value through
                // DriveUserConverter instead of casting it directly to uint.
                bits.Word = DriveUserConverter.ConvertToUInt32(_statusDataItem.Value);
                return bits.BIT_Remote;
            }
        }

        public bool? IsParameterSystemLocked
        {
            get
            {
                // Setting the property to null makes the next get ask the server again. If the
                // server still gives no value, the getter returns false instead of null.
                if (!_isParameterSystemLocked.HasValue)
                {
                    UpdateParameterSysLockedStatus();
                    if (!_isParameterSystemLocked.HasValue)
                        return false;
                }
                return _isParameterSystemLocked;
            }
            set
            {
                _isParameterSystemLocked = value;
            }
        }

        public bool IsReferenceEnabled
        {
            get
            {
                var bits = new StatusBitField();
                if (null != _statusDataItem.Value)
                {
                    bits.Word = (uint)_statusDataItem.Value;
                    return bits.BIT_ReferenceGranted;
                }
                return false;
            }
        }

        public bool IsRunning
        {
            get
            {
                var bits = new StatusBitField();
                if (null != _statusDataItem.Value)
                {
                    bits.Word = (uint)_statusDataItem.Value;
                    return bits.BIT_Modulating;
                }
                return false;
            }
        }

        public bool IsUpdating
        {
            get { return _isUpdating; }
            private set { _isUpdating = value; }
        }

        public override bool IsUserAuthenticated
        {
            // The setter stores only the Bluetooth flag. The getter uses that flag for Bluetooth
            // drives and otherwise defers to the base class state.
            get { return IsBluetoothDrive ? _isBluetoothUserAuthenticated : base.IsUserAuthenticated; }
            set { _isBluetoothUserAuthenticated = value; }
        }

        public bool IsWarning
        {
            get
            {
                var bits = new StatusBitField();
                if (null != _statusDataItem.Value)
                {
                    bits.Word = (uint)_statusDataItem.Value;
                    return bits.BIT_Warning;
                }
                return false;
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _server.SetDeviceName(Channel, DriveNode, value);
            }
        }

        public IDataItem NumberOfFaultsItem
        {
            get
            {
                // Created on first access with the value read at that moment. After that, polling
                // keeps it current once StartUpdating is called.
                if (null == _numberOfFaultsItem)
                {
                    string address = OpcAddress.CreateString(Channel, DriveNode, StringExtension.getTxtFor((int)DriveModules.ACSX80_NumberOfFaults));
                    object modVal = ((IServer)_server).ReadValue(address);
                    _numberOfFaultsItem = new DataItem
                    {
                        Server = (IServer)_server,
                        DirectValue = modVal,
                        Name = StringExtension.getTxtFor((int)DriveModules.ACSX80_NumberOfFaults),
                        OpcAddress = address
                    };
                }
                return _numberOfFaultsItem;
            }
        }

        public uint NumberOfLoggers
        {
            get
            {
                // Any read or conversion failure gives 0, the same as a drive that reports no
                // loggers.
                try
                {
                    int addrOffset = (int)DriveModules.ACSX80_NumberOfLoggers;
                    String addr = OpcAddress.CreateString(Channel, DriveNode, StringExtension.getTxtFor(addrOffset));
                    return Convert.ToUInt32(((IServer)_server).ReadValue(addr));
                }
                catch
                {
                    return 0;
                }
            }
        }

        public uint NumberOfTriggers
        {
            get
            {
                // Works the same way as NumberOfLoggers, with 0 on any failure.
                try
                {
                    int addrOffset = (int)DriveModules.ACSX80_NumberOfTriggers;
                    String addr = OpcAddress.CreateString(Channel, DriveNode, StringExtension.getTxtFor(addrOffset));
                    return Convert.ToUInt32(((IServer)_server).ReadValue(addr));
                }
                catch
                {
                    return 0;
                }
            }
        }

        public string ProductFamily
        {
            // Reads the same device info code as Type, so the two properties return the same text.
            get { return (string)GetDeviceInfo(DevInfoCode.PRD_TYPE).ValueString; }
        }

        public DriveProperties Properties
        {
            get
            {
                // Built once and cached. ResetDriveProperties clears the cache so the next access
                // rebuilds it from the drive.
                if (_properties != null)
                    return _properties;

                _properties = (DriveProperties)_propertiesCreator.Create(this);
                if (IsBluetoothDrive)
                {
                    _properties.SourceType = DataSourceType.Bluetooth;
                }

                // Assumes GetDeviceInfo returns an object; its Value is converted to the numeric
                // control profile that the drive control profile selector uses.
                DevInfo di = GetDeviceInfo(DevInfoCode.DriveControlProfile);
                _properties.DriveControlProfile = DriveUserConverter.ConvertToUInt32(di.Value);

                var settings = Core.Properties.Settings.Default;
                string serialComPort = settings != null ? settings.SerialComPort : null;
                // Sets the channel address from the serial port setting only when the creator left
                // it null, so an address already given is kept.
                if (serialComPort != null && _properties.ChannelAddress == null)
                {
                    _properties.ChannelAddress = StringExtension.getTxtFor((int)DriveModules.ACSX80_BluetoothChannelAddress) + serialComPort;
                }

                return _properties;
            }
        }

        public string Reference
        {
            // Formats the last raw value stored by Initialize or SetReference, not the live polled
            // reference.
            get { return ActualReferenceBitfield.FormatValue(_referenceRaw); }
        }

        public double ReferenceMax
        {
            get { return ActualReferenceBitfield.Max; }
        }

        public double ReferenceMin
        {
            get { return ActualReferenceBitfield.Min; }
        }

        public string ReferenceUnit
        {
            get { return ActualReferenceBitfield.Unit; }
        }

        public uint SafetyModuleVersion
        {
            get
            {
                try
                {
                    // Returns 0 if the device info is missing or cannot be converted.
                    return Convert.ToUInt32(GetDeviceInfo(DevInfoCode.SAFETY_MODULE_VERSION).Value);
                }
                catch
                {
                    return 0;
                }
            }
        }

        public override IRadiusAuthenticatedServer Server
        {
            get { return _server; }
        }

        public double SpeedActual
        {
            get { return ActualReferenceBitfield.Reference; }
        }

        public string SpeedActualFormatted
        {
            get { return ActualReferenceBitfield.ReferenceFormatted; }
        }

        public bool SupressReloadMessage
        {
            get { return _supressReloadMessage; }
            set { _supressReloadMessage = value; }
        }

        public string Type
        {
            get { return (string)GetDeviceInfo(DevInfoCode.PRD_TYPE).ValueString; }
        }

        public int URLError
        {
            get { return _urlError; }
            set { _urlError = value; }
        }

        protected IDataItem ActiveReferenceDataItem
        {
            get
            {
                // Created once. The first value, unit, limits and scale come from a direct server
                // query of the active reference values, after which polling keeps the value
                // current.
                if (null == _activeReferenceDataItem)
                {
                    string address = OpcAddress.CreateString(Channel, DriveNode, StringExtension.getTxtFor((int)DriveModules.ACSX80_ActiveReference));
                    var val = new DataItem
                    {
                        Server = (IServer)_server,
                        Name = StringExtension.getTxtFor((int)DriveModules.ACSX80_ActiveReference),
                        OpcAddress = address
                    };
                    GarrotroReferenceValues ari = (GarrotroReferenceValues)_server.GetActiveReferenceValues(Channel, DriveNode);
                    val.DirectValue = ari.ReferenceRaw;
                    val.Unit = ari.Unit;
                    val.ValueMin = ari.MinRaw;
                    val.ValueMax = ari.MaxRaw;
                    val.DisplayFormat = ari.Scale;
                    _activeReferenceDataItem = val;
                }
                return _activeReferenceDataItem;
            }
        }

        protected DataItem ActualReferenceDataItem
        {
            get
            {
                // Created once and filled the same way as the active reference item, but from the
                // actual reference values. ActualReferenceBitfield reads it on every access.
                if (null == _actualReferenceDataItem)
                {
                    string address = OpcAddress.CreateString(Channel, DriveNode, StringExtension.getTxtFor((int)DriveModules.ACSX80_ActualReference));
                    var val = new DataItem
                    {
                        Server = (IServer)_server,
                        Name = StringExtension.getTxtFor((int)DriveModules.ACSX80_ActualReference),
                        OpcAddress = address
                    };
                    GarrotroReferenceValues ari = (GarrotroReferenceValues)_server.GetActualReferenceValues(Channel, DriveNode);
                    val.DirectValue = ari.ReferenceRaw;
                    val.Unit = ari.Unit;
                    val.ValueMin = ari.MinRaw;
                    val.ValueMax = ari.MaxRaw;
                    val.DisplayFormat = ari.Scale;
                    _actualReferenceDataItem = val;
                }
                return _actualReferenceDataItem;
            }
        }

        protected DataItem ConnectionDataItem
        {
            get
            {
                // Not cached and always force-updated, so each poll reports the connection state.
                // OnConnectionItemUpdated is attached only here, once, when the item is created.
                if (null == _connectionDataItem)
                {
                    string address = OpcAddress.CreateString(Channel, DriveNode, StringExtension.getTxtFor((int)DriveModules.ACSX80_Connection_State));
                    object modVal = ((IServer)_server).ReadValue(address);
                    var val = new DataItem
                    {
                        Server = (IServer)_server,
                        DirectValue = modVal,
                        Name = StringExtension.getTxtFor((int)DriveModules.ACSX80_Connection_State),
                        OpcAddress = address,
                        PollingPriority = ItemPollingPriority.Normal,
                        IsForceUpdate = true,
                        IsCached = false
                    };
                    val.Updated += OnConnectionItemUpdated;
                    _connectionDataItem = val;
                }
                return _connectionDataItem;
            }
        }

        protected DataItem StatusDataItem
        {
            get
            {
                // Reads the status word once at creation. The status getters read the backing
                // field _statusDataItem directly, so they depend on this item having been created
                // in SetItemsToUpdate.
                if (null == _statusDataItem)
                {
                    string address = OpcAddress.CreateString(Channel, DriveNode, StringExtension.getTxtFor((int)DriveModules.ACSX80_Status_Word));
                    object modVal = ((IServer)_server).ReadValue(address);
                    var val = new DataItem
                    {
                        Server = (IServer)_server,
                        DirectValue = modVal,
                        Name = StringExtension.getTxtFor((int)DriveModules.ACSX80_Status_Word),
                        OpcAddress = address
                    };
                    _statusDataItem = val;
                }
                return _statusDataItem;
            }
        }

        private GarrotroReferenceValues ActualReferenceBitfield
        {
            get
            {
                // A new GarrotroReferenceValues is built from the current item values on every
                // access. Direction, Reference, SpeedActual and SetReference therefore always use
                // the latest polled limits and scale.
                var reference = (int)ActualReferenceDataItem.Value;
                var min = (int)ActualReferenceDataItem.ValueMin;
                var max = (int)ActualReferenceDataItem.ValueMax;
                var scale = ActualReferenceDataItem.DisplayFormat;
                var unit = (string)ActualReferenceDataItem.Unit;

                return new GarrotroReferenceValues(reference, min, max, scale, unit);
            }
        }

        public void CancelReadFaultAndEventLog()
        {
            // Only affects the next ReadFaultAndEventLog call. If that call has not yet started
            // reading the event log, the event log is skipped.
            _cancelReadFaultAndEventLog = true;
        }

        public void CoastStop()
        {
            // The control profile is looked up on every command, so Start, Stop, Reset, CoastStop
            // and SetLocalControl all follow the profile currently reported in Properties.
            DriveControlProfileSelector.GetControlProfile(this).CoastStop();
        }

        public AdaptiveProgram GetAdaptiveProgram()
        {
            // Returns a new wrapper on each call; callers get no shared instance.
            return new GarrotroAdaptiveProgram(this);
        }

        public DataLogger GetDataLogger()
        {
            // Data logging is not provided for this drive; callers receive a null-object logger.
            return new NullDataLogger();
        }

        public DevInfo GetDeviceInfo(DevInfoCode code)
        {
            // The drive model is cached in the parameter source's DriveProperties. Only when that
            // value is empty is the model read from a drive parameter, and the default model text
            // is used when the read gives a blank result.
            if (code == DevInfoCode.PRD_MODEL)
            {
                Logger.Debug(StringExtension.getTxtFor((int)DriveModules.ACSX80_ReadDriveModelMessage));
                if (string.IsNullOrEmpty(GetParameterSource().DriveProperties.DriveModel))
                {
                    string model = ReadDriveModelFromParameter();
                    GetParameterSource().DriveProperties.DriveModel = string.IsNullOrWhiteSpace(model)
                        ? StringExtension.getTxtFor((int)DriveModules.ACSX80_DefaultDriveModel)
                        : model;
                }
                string driveModel = GetParameterSource().DriveProperties.DriveModel;
                return new DevInfo(driveModel, driveModel, FirstStringDisplayFormat, DevInfoCode.PRD_MODEL);
            }

            string value = string.Empty;
            object valueData;
            int valueFormat;
            ((IServer)_server).GetDeviceInfoData(Channel, DriveNode, code, out valueData, out valueFormat);

            // If the server gives no data, the returned DevInfo carries null data and an empty
            // string.
            if (valueData != null)
            {
                DriveParameterType type = ACSX80DisplayFormat.GetType(valueFormat);
                // For example, a format between 34 and 36 passes a string through unchanged. Any
                // other format, such as 10, is converted by the ACSX80 parameter view model using
                // the type mapped from that format.
                if (valueFormat >= FirstStringDisplayFormat && valueFormat <= LastStringDisplayFormat)
                {
                    value = valueData as string;
                }
                else
                {
                    var parViewModel = new Core.Modules.ParameterBrowser.ViewModel.ParameterViewModelACSX80((IDriveParameter)null);
                    try
                    {
                        value = (string)parViewModel.ConvertToString(valueData, type, valueFormat);
                    }
                    catch (FormatException)
                    {
                        // If conversion fails with a FormatException, string data is used as it
                        // is. Any other data leaves the text empty.
                        if (valueData is string)
                            value = valueData as string ?? string.Empty;
                    }
                }
            }
            return new DevInfo(valueData, value, valueFormat, code);
        }

        public string GetDriveAddress()
        {
            // Puts the channel and node into the address format text, in that order.
            return string.Format(StringExtension.getTxtFor((int)DriveModules.ACSX80_FullNodeAddress), (object)Channel, (object)DriveNode);
        }

        public uint? GetDriveCommandWord()
        {
            return _server.ReadDriveCommandWord(Channel, DriveNode);
        }

        public override IBaseDrive GetDriveInstance()
        {
            return this;
        }

        public uint? GetDriveStatusWord()
        {
            return _server.ReadDriveStatusWord(Channel, DriveNode);
        }

        public Core.Lib.BaseClass.FaultLogger GetFaultLogger()
        {
            return new GarrotroFaultLogger(this);
        }

        public MemoryChipsetType GetMemoryChipsetType()
        {
            return _server.GetMemoryChipsetType(Channel, DriveNode);
        }

        public IDriveParameterSource GetParameterSource()
        {
            // Created on first use from the server's current groups and the drive's Properties,
            // which are also built if needed. The authentication handler is subscribed only once,
            // at creation.
            if (null == _parameterSource)
            {
                IList<GarrotroGroup> groups = _server.GetGroups(Channel, DriveNode);
                _parameterSource = new GarrotroOpcParameterSourceAdapter(groups, Properties, Logger, UserAuthenticationState);
                UserAuthenticationStateChanged += _parameterSource.UserAuthenticationStateChangedHandler;
            }
            return _parameterSource;
        }

        /// <summary>
        /// The order matters: the server, channel and node must be set before
        /// ActualReferenceBitfield builds the actual reference item from them. After that,
        /// SetItemsToUpdate creates the remaining polled items.
        /// </summary>
        public void Initialize(IGarrotroServer server, string driveName, int connectionChannel, int node, bool notifyUi)
        {
            _notifyUi = notifyUi;
            _server = server;
            _name = driveName;
            Channel = connectionChannel;
            DriveNode = node;
            _referenceRaw = ActualReferenceBitfield.ReferenceRaw;
            if (null != _server)
            {
                _server.Notification += OnServerNotification;
            }
            SetItemsToUpdate();
            // Clears any cached lock state, so the first read of IsParameterSystemLocked queries
            // the server.
            _isParameterSystemLocked = null;
        }

        public bool PollActiveReference(bool poll)
        {
            // The poll flag is ignored; the active reference is always part of the polled items.
            return true;
        }

        public List<FaultLogMessage> ReadFaultAndEventLog()
        {
            // The fault log is always read. The event log is added only if no cancel request
            // arrived during the fault log read.
            List<FaultLogMessage> allMessages = _server.ReadFaultLog(Name, Channel, DriveNode);
            if (!_cancelReadFaultAndEventLog)
            {
                allMessages.AddRange(_server.ReadEventLog(Name, Channel, DriveNode));
            }
            // Then the combined list is sorted with CompareFaultLogMessages, and the cancel flag
            // is cleared so the next call reads both logs again.
            allMessages.Sort(CompareFaultLogMessages);
            _cancelReadFaultAndEventLog = false;
            return allMessages;
        }

        public bool Reboot()
        {
            // Rebooting is refused for this connection type: a warning is logged and false is
            // returned.
            Logger.Warn("Method not allowed in OPC Communication");
            return false;
        }

        public void Reset()
        {
            DriveControlProfileSelector.GetControlProfile(this).Reset();
        }

        public void ResetDriveProperties()
        {
            // Forces Properties to be rebuilt and the version handshake to run again on the next
            // access. It also clears the stored user authentication data.
            _properties = null;
            _isVersionHandshakeOk = null;
            ClearUserAuthenticationData();
        }

        public bool SetDeviceName(string name)
        {
            // A server result of 0 counts as success.
            return _server.SetDeviceName(Channel, DriveNode, name) == 0;
        }

        public bool SetDriveCommandWord(uint command)
        {
            return _server.WriteDriveCommandWord(Channel, DriveNode, command);
        }

        public void SetLocalControl(bool value)
        {
            DriveControlProfileSelector.GetControlProfile(this).SetLocalControl(value);
        }

        public void SetReference(double referenceValue)
        {
            // Turns the engineering value into a raw value with the current actual reference
            // scaling and stores it for the Reference getter. The cast to UInt32 keeps the bit
            // pattern in the default unchecked context, so -100 is sent as 4294967196.
            _referenceRaw = ActualReferenceBitfield.ScaleValue(referenceValue);
            _server.SetReference(Channel, DriveNode, (UInt32)_referenceRaw);
        }

        public void Shutdown()
        {
            // Stops receiving server notifications, tells an existing parameter source that the
            // connection is shutting down, and drops authentication data. Polling is not stopped
            // here.
            _server.Notification -= OnServerNotification;
            GarrotroOpcParameterSourceAdapter driveParameterSource = _parameterSource;
            if (driveParameterSource != null)
            {
                NotifyParameterSource(driveParameterSource, new ConnectionChangedEventArgs(Name, Channel, DriveNode, false, ConnectionEventType.ConnectionShutdown));
            }
            ClearUserAuthenticationData();
        }

        public void Start()
        {
            DriveControlProfileSelector.GetControlProfile(this).Start();
        }

        public void StartUpdating()
        {
            // Handlers are attached to both update events, so one item can call OnDataItemUpdated
            // twice for a single change that raises both.
            foreach (var obj in _itemsToUpdate)
            {
                obj.UpdatedAllProperties += OnDataItemUpdated;
                obj.Updated += OnDataItemUpdated;
                obj.OnLine = true;
            }
            IsUpdating = true;
        }

        public void Stop()
        {
            DriveControlProfileSelector.GetControlProfile(this).Stop();
        }

        public void StopUpdating()
        {
            // Detaches the same handlers that StartUpdating attached and takes the items offline.
            // OnServerNotification uses this pair to pause polling during a parameter reload.
            foreach (DataItem obj in _itemsToUpdate)
            {
                obj.UpdatedAllProperties -= OnDataItemUpdated;
                obj.Updated -= OnDataItemUpdated;
                obj.OnLine = false;
            }
            IsUpdating = false;
        }

        public ParameterDTO TestParameter(int group, int index)
        {
            return (ParameterDTO)((IServer)_server).TestParameter(Channel, DriveNode, group, index);
        }

        public void UpdateParameterSysLockedStatus()
        {
            // Stores whatever the server reports. The IsParameterSystemLocked getter turns a
            // missing value into false.
            _isParameterSystemLocked = _server.IsParameterSystemLocked(Channel, DriveNode);
        }

        public void UpdateStatus()
        {
        }

        internal List<AdaptivePin> ReadAdaptiveBlockConnections(AdaptivePinType queryType, uint blockID)
        {
            ushort[] opsData = null;
            ushort opsLen = 0;
            ushort[] adaData = null;
            ushort adaLen = 0;
            List<AdaptivePin> result = null;

            // Output pins come back in opsData and input pins in adaData. The loops below use the
            // array lengths, not the returned length counts.
            var ret = _server.AdaptiveProgBlockConnections(Channel, DriveNode, (UInt16)queryType, blockID, 0, null, ref opsLen, ref opsData, ref adaLen, ref adaData);

            // Returns null when the call fails or either array is null. When one array has an
            // invalid length, only that array's pins are skipped, so the list can be partial or
            // empty.
            if (ret == 0 && opsData != null && adaData != null)
            {
                result = new List<AdaptivePin>();

                int len = opsData.Length;
                // Each pin takes four words. The first word holds the display format in its high
                // byte and the unit in its low byte. The second word is the connection type. The
                // third and fourth words are the low and high halves of the 32-bit raw value.
                if ((len % 4) == 0)
                {
                    for (int i = 0; i < len; i += 4)
                    {
                        var pin = new AdaptivePin
                        {
                            Type = AdaptivePinType.Output,
                            DisplayFormat = (UInt16)(opsData[i] / 256),
                            Unit = (UInt16)(opsData[i] % 256),
                            PinConnectionType = (ushort)(opsData[i + 1])
                        };

                        // For example, words 2 = 0x0001 and 3 = 0x0002 give raw 0x00020001, which
                        // is 131073.
                        uint raw = (uint)opsData[i + 3] << 16;
                        raw += opsData[i + 2];
                        pin.RawValue = raw;

                        double val = 0.0;
                        // The raw value is formatted with the pin's display format and then parsed
                        // back into a number. Text that is not numeric leaves Value null, while
                        // RawValue is still kept.
                        if (double.TryParse(ASCX80DisplayConverter.FormatToString((int)raw, pin.DisplayFormat, false, null), out val))
                        {
                            pin.Value = val;
                        }
                        else
                        {
                            pin.Value = null;
                        }

                        result.Add(pin);
                    }
                }
                else
                {
                    Logger.Error(ErrorMessages.ACSX80_INVALID_PIN_DATA_SPECIFIED_READ);
                }

                len = adaData.Length;
                // Input pins are decoded with the same four-word layout as output pins and added
                // to the same list.
                if ((len % 4) == 0)
                {
                    for (int i = 0; i < len; i += 4)
                    {
                        var pin = new AdaptivePin
                        {
                            Type = AdaptivePinType.Input,
                            DisplayFormat = (UInt16)(adaData[i] / 256),
                            Unit = (UInt16)(adaData[i] % 256),
                            PinConnectionType = (ushort)(adaData[i + 1])
                        };

                        UInt32 raw = (uint)adaData[i + 3] << 16;
                        raw += adaData[i + 2];
                        pin.RawValue = raw;

                        double val = 0.0;
                        if (double.TryParse(ASCX80DisplayConverter.FormatToString((int)raw, pin.DisplayFormat, false, null), out val))
                        {
                            pin.Value = val;
                        }
                        else
                        {
                            pin.Value = null;
                        }
                        result.Add(pin);
                    }
                }
                else
                {
                    Logger.Error(ErrorMessages.ACSX80_INVALID_PIN_DATA_SPECIFIED_READ);
                }

            }

            return result;
        }

        internal AdaptiveManagementResp WriteAdaptiveCommand(AdaptiveManagementCommands cmd, ushort[] commandData)
        {
            AdaptiveManagementResp result = null;
            UInt16 command = (ushort)cmd;
            ushort[] data = null;
            ushort response = 0;
            int dataLen = 0;

            // A null commandData array is sent with a length of 0.
            if (commandData != null)
                dataLen = commandData.Length;

            int ret = _server.AdaptiveProgManagement(Channel, DriveNode, command, (ushort)dataLen, commandData, ref response, ref data);

            // A non-zero server result gives null. A successful call with no data also gives null,
            // so callers cannot tell the two cases apart from the return value.
            if (ret != 0)
            {
                return null;
            }

            if (data != null)
            {
                result = new AdaptiveManagementResp
                {
                    Command = (AdaptiveManagementCommands)response,
                    Data = data.ToList()
                };
            }

            return result;
        }

        protected void SetItemsToUpdate()
        {
            // Each getter below creates its item on first access, so this call is where the
            // connection, reference, status and fault count items come into being.
            _itemsToUpdate.Add(ConnectionDataItem);
            _itemsToUpdate.Add(ActiveReferenceDataItem);
            // Only the actual reference item is set to check its properties while polling; the
            // other items keep their defaults.
            ActualReferenceDataItem.PollingCheckProperties = true;
            _itemsToUpdate.Add(ActualReferenceDataItem);
            _itemsToUpdate.Add(StatusDataItem);
            _itemsToUpdate.Add(NumberOfFaultsItem);
        }

        private static void NotifyParameterSource(IDriveParameterSource source, ConnectionChangedEventArgs args)
        {
            // Does nothing when either argument is null, so callers can pass a source that has not
            // been created yet.
            if (args == null)
            {
                return;
            }
            if (source == null)
            {
                return;
            }

            source.RaiseConnectionEvent(args);
        }

        private static int CompareFaultLogMessages(FaultLogMessage a, FaultLogMessage b)
        {
            // Null messages sort first. When both times parse in the yyyyMMddHHmmss format, d2 is
            // compared with d1, so newer entries come first. For example, 20240102000000 sorts
            // before 20240101000000.
            if (a == null && b == null)
                return 0;
            if (a == null)
                return -1;
            if (b == null)
                return 1;

            string p1 = a.Time;
            string p2 = b.Time;
            DateTime d1, d2;

            int ret;
            try
            {
                d1 = DateTime.ParseExact(p1, "yyyyMMddHHmmss", null);
                d2 = DateTime.ParseExact(p2, "yyyyMMddHHmmss", null);

                ret = d2.CompareTo(d1);
            }
            catch
            {
                // If either time fails to parse, the two time strings are compared directly, with
                // a first.
                ret = a.Time.CompareTo(b.Time);
            }
            return ret;
        }

        private void OnConnectionItemUpdated(IDataItem item)
        {
            // The value is cast straight to bool, so the connection state item must hold a
            // boolean.
            bool isConnected = (bool)item.Value;

            // On the first update, the kind and firmware version held in Properties are stored as
            // the reference point for spotting a drive swap later.
            if (string.IsNullOrEmpty(_driveKind) || string.IsNullOrEmpty(_softwareVersion))
            {
                _softwareVersion = Properties.SystemSoftwareVersion;
                _driveKind = Properties.Kind;
            }

            // Updates that repeat the stored state are ignored, so everything below runs only on a
            // transition.
            if (isConnected == _isConnected)
                return;

            if (isConnected)
            {
                _isDriveChanged = false;
                // A new connection throws away cached properties, the handshake result and
                // authentication data. It also re-reads the parameter lock before the drive
                // identity is read again.
                ResetDriveProperties();
                IsParameterSystemLocked = null;
                UpdateParameterSysLockedStatus();

                string kind = (string)GetDeviceInfo(DevInfoCode.PRD_TYPE).ValueString;
                string softwareVersion = ((string)GetDeviceInfo(DevInfoCode.SW_VERSION_FW).ValueString).Trim();

                // A drive that reports an empty type or firmware version is treated as still
                // disconnected.
                if (string.IsNullOrEmpty(softwareVersion) || string.IsNullOrEmpty(kind))
                {
                    isConnected = false;
                }
                else
                {
                    Logger.Debug(string.Format(StringExtension.getTxtFor((int)DriveModules.ACSX80_ConnectedDriveInfoMessage), Channel, DriveNode, kind, softwareVersion, _driveKind, _softwareVersion));

                    // A different type or firmware version marks the drive as changed and updates
                    // the stored reference point. When _notifyUi is set, it also asks the
                    // navigation to reconnect, on the UI thread.
                    if (_driveKind != kind || _softwareVersion != softwareVersion)
                    {
                        var notification = new ReconnectNetworkEventArgs();
                        notification.Optional = false;
                        notification.NewDrive = string.Format(StringExtension.getTxtFor((int)DriveModules.ACSX80_ReconnectDriveFormat), Channel, DriveNode, kind, softwareVersion);
                        notification.PrevDrive = string.Format(StringExtension.getTxtFor((int)DriveModules.ACSX80_ReconnectDriveFormat), Channel, DriveNode, _driveKind, _softwareVersion);

                        Logger.Debug(string.Format(StringExtension.getTxtFor((int)DriveModules.ACSX80_DriveChangedMessage), Channel, DriveNode, kind, softwareVersion));
                        _softwareVersion = softwareVersion;
                        _driveKind = kind;
                        _isDriveChanged = true;

                        if (_notifyUi)
                        {
                            ThreadUtil.ExecuteInUiThread(() =>
                            {
                                InstanceContainer.DriveNavigationInstance.ReconnecNetwork(notification);
                            }, DispatcherPriority.Normal);
                        }
                    }
                }
            }

            // While a drive change is pending, the parameter source is not notified. The reconnect
            // request is expected to replace it. Otherwise the source gets the new state and the
            // current authentication state.
            if (!_isDriveChanged)
            {
                GarrotroOpcParameterSourceAdapter source = _parameterSource;
                if (source != null)
                {
                    NotifyParameterSource(source, new ConnectionChangedEventArgs(Name, Channel, DriveNode, isConnected, ConnectionEventType.ConnectedStatusChanged));
                    source.UserAuthenticationStateChangedHandler(this, new UserAuthenticationStateChangedEventArgs(this, UserAuthenticationState));
                }
            }

            if (item.Name == StringExtension.getTxtFor((int)DriveModules.ACSX80_Connection_State))
            {
                // The event carries the item's raw value, not the local isConnected, which the
                // empty-identity check above may have set to false.
                ConnectionChanged?.Invoke(this, new ConnectionChangedEventArgs(Name, Channel, DriveNode, (bool)item.Value, ConnectionEventType.ConnectedStatusChanged));
            }

            // The stored state is updated last, so the early return above compares against the
            // previous transition.
            _isConnected = isConnected;
            HandleUserAuthenticationStateOnConnectionStateChange(isConnected);
        }

        private void OnServerNotification(object sender, DriveNotificationEventArgs e)
        {
            // Notifications for other channels or nodes are dropped before anything is passed on.
            if (e == null)
                return;
            if (this.Channel != e.Channel)
                return;
            if (DriveNode != e.Node)
                return;

            EventsExtensions.Raise(Notification, this, e);

            if (e.Notification == null)
                return;

            // A change in the RADIUS feature state is handled by itself and never leads to a
            // parameter reload.
            if (e.Notification.RadiusFeatureActiveStateChanged)
            {
                HandleRadiusFeatureActiveStateChangeNotification();
                return;
            }

            if (!e.Notification.ParametersHaveChanged && !e.Notification.LanguageItemsChanged)
                return;

            // A second parameter or language notification that arrives while the first is being
            // set up is ignored. The flag is cleared in the finally block once the worker has
            // started.
            if (_isHandlingParameterChange)
                return;

            try
            {
                _isHandlingParameterChange = true;

                string message = string.Concat(new string[]
                {
                    StringExtension.getTxtFor((int)DriveModules.ACSX80_ReloadMessageChannel),
                    Channel.ToString(),
                    StringExtension.getTxtFor((int)DriveModules.ACSX80_ReloadMessageNode),
                    DriveNode.ToString(),
                    StringExtension.getTxtFor((int)DriveModules.ACSX80_ReloadMessageDrive),
                    Name
                });

                // When SupressReloadMessage is set, the reload runs without asking the user.
                // Otherwise the user's answer in the message box decides.
                bool reload = SupressReloadMessage || ReloadParametersMessageBox.Show(message);
                if (!reload)
                    return;

                // Polling stops before the reload and restarts in both exit paths below.
                StopUpdating();

                ProgressDialog progressDialog = null;
                // The dialog is created synchronously on the UI thread, so progressDialog is
                // assigned before the code below uses it.
                ThreadUtil.ExecuteInUiThreadSynchronous(() =>
                {
                    var dialog = new ProgressDialog(false, _localizationProvider);
                    dialog.Description = Environment.NewLine + _localizationProvider.GetTranslation(StringExtension.getTxtFor((int)DriveModules.ACSX80_ReadingParametersTranslationKey));
                    dialog.ProgressBarVisibility = Visibility.Visible;
                    dialog.CancelButtonVisibility = Visibility.Hidden;
                    dialog.DisableCloseButton = true;
                    progressDialog = dialog;
                    progressDialog.CreateCustomWindow();
                }, DispatcherPriority.Normal);

                GarrotroOpcParameterSourceAdapter driveParameterSource = _parameterSource;
                // If there is no parameter source, the dialog is closed and polling is started
                // again before returning.
                if (driveParameterSource == null)
                {
                    ThreadUtil.ExecuteInUiThread(new Action(progressDialog.CloseCustomWindow), DispatcherPriority.Normal);
                    StartUpdating();
                    return;
                }

                // The source is told the parameters are invalid before the reload starts. On
                // completion, ParametersChanged follows.
                NotifyParameterSource(driveParameterSource, new ConnectionChangedEventArgs(Name, Channel, DriveNode, true, ConnectionEventType.ParametersNotValid));

                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerSupportsCancellation = false;
                DoWorkEventHandler doWork = ReloadParameters;
                RunWorkerCompletedEventHandler workCompleted = null;
                // Runs after ReloadParameters has finished. It closes the dialog, announces the
                // changed parameters, refreshes the lock state and resumes polling. Then it
                // detaches its handlers and disposes the worker.
                workCompleted = (s, workerArgs) =>
                {
                    ThreadUtil.ExecuteInUiThread(new Action(progressDialog.CloseCustomWindow), DispatcherPriority.Normal);
                    NotifyParameterSource(driveParameterSource, new ConnectionChangedEventArgs(Name, Channel, DriveNode, true, ConnectionEventType.ParametersChanged));
                    UpdateParameterSysLockedStatus();
                    StartUpdating();
                    worker.DoWork -= doWork;
                    worker.RunWorkerCompleted -= workCompleted;
                    worker.Dispose();
                };
                worker.DoWork += doWork;
                worker.RunWorkerCompleted += workCompleted;
                worker.RunWorkerAsync();
            }
            finally
            {
                _isHandlingParameterChange = false;
            }
        }

        private string ReadDriveModelFromParameter()
        {
            // Looks up the parameter that holds the drive model through the adapter container, and
            // falls back to a default parameter id when none is found.
            string parameterId = _driveAdapterContainer.FindItem((DriveProperties)GetParameterSource().DriveProperties, null, StringExtension.getTxtFor((int)DriveModules.ACSX80_DriveModelItemKey));
            if (string.IsNullOrWhiteSpace(parameterId))
                parameterId = StringExtension.getTxtFor((int)DriveModules.ACSX80_DefaultDriveModelParameter);

            string address = string.Format(StringExtension.getTxtFor((int)DriveModules.ACSX80_ParameterAddressFormat), (object)Channel, (object)DriveNode) + parameterId;
            object modVal = ((IServer)_server).ReadValue(address);

            // The group number is the part of the id before the first dot; for example "12.34"
            // gives 12. An id whose first part is not an integer makes int.Parse throw.
            int group = _wrapperProxy.Group_Exists(Channel, DriveNode, int.Parse(parameterId.Split('.')[0], CultureInfo.InvariantCulture));
            IList<IDataItem> items = _server.GetParameterItems(Channel, DriveNode, group);

            IDataItem item = null;
            if (items != null)
                item = items.FirstOrDefault(x => x.OpcAddress.Equals(address, StringComparison.OrdinalIgnoreCase));

            string modelName = null;
            if (item != null)
            {
                // The raw value is matched against the item's value list, so a numeric code shows
                // as its listed name. Without a match, the raw value is returned as text.
                ValueListItem valueItem = item.ValueNames.FirstOrDefault(p => p.Value == Convert.ToUInt32(modVal, CultureInfo.InvariantCulture));
                if (valueItem != null)
                    modelName = valueItem.Name;
            }

            if (!string.IsNullOrWhiteSpace(modelName))
                return modelName;

            return Convert.ToString(modVal, CultureInfo.InvariantCulture);
        }

        private void UpdateVersionHandshake()
        {
            int requestedVersion = 1;
            int expectedVersion = 1;
            // Requests version 1 and expects 1 back. Any other answer marks the handshake as
            // failed, and IsLocalRequestDisabled then reports false.
            if (_server.VersionHandshake(Channel, DriveNode, requestedVersion, expectedVersion) != expectedVersion)
            {
                _isVersionHandshakeOk = false;
            }
            else
            {
                _isVersionHandshakeOk = true;
            }
        }

        private void OnDataItemUpdated(IDataItem item)
        {
            // Updates with no value are dropped. So are all updates when no one is subscribed to
            // DriveItemChanged, although the stored status word is then also left unchanged.
            if (item.Value == null)
                return;
            if (DriveItemChanged == null)
                return;

            if (item.Name == StringExtension.getTxtFor((int)DriveModules.ACSX80_Status_Word))
            {
                StatusBitField bf = new StatusBitField();
                // Only bits that flipped raise events. For example, a last word of 0b0101 and a
                // new word of 0b0110 give changed bits 0b0011.
                uint changedBits = (uint)item.Value ^ _lastStatusWord;
                _lastStatusWord = (uint)item.Value;
                bf.Word = changedBits;

                if (bf.BIT_Warning)
                    DriveItemChanged.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Warning));
                // The Fault event is raised on every status word update, whether or not the
                // fault bit changed.
                DriveItemChanged.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Fault));
                if (bf.BIT_ControlGranted)
                    DriveItemChanged.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Local));
                if (bf.BIT_Started)
                    DriveItemChanged.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Running));
            }
            else if (item.Name == StringExtension.getTxtFor((int)DriveModules.ACSX80_ActualReference))
            {
                DriveItemChanged.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Reference));
            }
            else if (item.Name == StringExtension.getTxtFor((int)DriveModules.ACSX80_ActiveReference))
            {
                DriveItemChanged.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.ActiveReference));
            }
            else if (item.Name == StringExtension.getTxtFor((int)DriveModules.ACSX80_NumberOfFaults))
            {
                DriveItemChanged.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Fault));
            }
            else if (item.Name != StringExtension.getTxtFor((int)DriveModules.ACSX80_Connection_State))
            {
                DriveItemChanged.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Undefined));
            }
        }

        private void ReloadParameters(object sender, DoWorkEventArgs e)
        {
            // Runs on the background worker thread. It clears the lock state, which the completion
            // handler re-reads, and it relies on _parameterSource having been checked for null
            // before the worker started.
            IsParameterSystemLocked = null;
            // The groups are browsed again before they are read, so the adapters are built from
            // the drive's current group list. The language files are uploaded after that.
            _server.ReBrowseGroups(Channel, DriveNode);
            IList<GarrotroGroup> groups = _server.GetGroups(Channel, DriveNode);
            _parameterSource.SetGroups(groups.Select(CreateParameterGroupAdapter));
            _server.UploadAndParseLanguageFiles(Channel, DriveNode);
        }

        private IDriveParameterGroup CreateParameterGroupAdapter(GarrotroGroup group)
        {
            // Each group adapter is tied to the drive's single parameter source.
            return new GarrotroParameterGroupAdapter(group, _parameterSource);
        }
    }
}
