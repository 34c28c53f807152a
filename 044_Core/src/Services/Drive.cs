using System;
using System.Threading;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Garrotro = Core.Lib.Garrotro;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Core.Utils;

// ------------------------------------------------------------
namespace Core.Services
{
    // ============================================================
    public class Drive : IActiveDrive, IUiDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive, IDisposable
    {
        private IDeviceDrive _drive = null;
        private List<string> m_UpdatingList;

        #region DECLARATIONS

        #region Events

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;
        public event EventHandler<DriveConnectionFailureEventArgs> DriveConnectionFailure;
        public event EventHandler<ActiveDriveControlBlockEventArgs> DriveControlBlock;
        /// <summary>
        /// Device information has changed.
        /// </summary>
        public event EventHandler<DriveItemChangedEventArgs> DriveInfoChanged;
        public event EventHandler<DriveNotificationEventArgs> DriveNotification;
        public event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged; //IAuthenticatedDrive

        #endregion

        #region Properties

        /// <summary>
        /// Returns the current local reference value.
        /// </summary>
        public string ActiveReference
        {
            get
            {
                return _drive.ActiveReference;
            }
        }

        /// <summary>
        /// Gets the OPC item names that are always allowed to read by the IAuthenticatedDrive.
        /// These OPC items will be polled even when the user is not authenticated.
        /// The list contains one OPC item name by default.
        ///   - "ReadDeviceType"
        /// Additional OPC items' names can be added to the list with the method AddAlwaysAllowedOpcItemToRead(...).
        /// </summary>
        public List<string> AlwaysAllowedOpcItemNamesToRead
        {
            get { return _drive.AlwaysAllowedOpcItemNamesToRead; }
        }

        /// <summary>
        /// Returns a string describing the complete path of the this Bluetooth service.
        /// </summary>
        /// <returns>A string describing the full name of this Bluetooth service including the Bluetooth address and port number etc.</returns>
        public string BluetoothFullName => _drive != null ? _drive.BluetoothFullName : null;

        /// <summary>
        /// Returns the telnet channel having this drive.
        /// </summary>
        public int Channel => _drive != null ? _drive.Channel : -1;

        /// <summary>
        /// Gets the drive direction.
        /// </summary>
        /// <returns>
        /// True if drive is in reversed mode;
        /// false if drive is in forward mode.
        /// </returns>
        public bool Direction => _drive.Direction;

        /// <summary>
        /// Gets a string (IP, Opcions...) describing the connection of the drive.
        /// </summary>
        public string DriveAddress => _drive.GetDriveAddress();

        /// <summary>
        /// List of drive data groups.
        /// </summary>
        public List<IDriveDataGroup> DriveDataGroups { get; private set; }

        /// <summary>
        /// Returns the drive model.
        /// </summary>
        public string DriveModel => _drive.DriveModel;

        /// <summary>
        /// The node number of the drive.
        /// </summary>
        public int DriveNode => _drive != null ? _drive.DriveNode : -1;

        /// <summary>
        /// Returns the drive properties.
        /// DriveSerialID property is used to identify the drive: 
        ///  - In case of OPC drives: Serial number is read from the drive.
        ///  - In case of Garrotro drives: Serial number is automatically assigned by Garrotro server 
        ///    based on the location of the drive.
        ///    Location is e.g.
        ///     - If direct connection:  Connected network adapter (Default, Bluetooth, COM-port) and drive's node number
        ///     - If Ethernet connection: The IP address or hostname
        /// DriveSerialID will change if drive is connected using different cable/media.
        /// </summary>
        public DriveProperties DriveProperties => _drive?.GetParameterSource()?.DriveProperties;

        /// <summary>
        /// Returns the first drive fault code as string.  
        /// Fault code includes the page number plus the fault code.  
        /// Fault code which has page 0 has a page number marked as "-".
        /// If drive is not connected this will return empty string.
        /// </summary>
        public string FaultCode => IsConnected ? _drive.FaultCode : String.Empty;

        /// <summary>
        /// Returns the drive connection state.
        /// </summary>
        public bool IsConnected { get; set; } = false;

        /// <summary>
        /// True if drive has an active fault.
        /// </summary>
        public bool IsFault => _drive.IsFault;

        /// <summary>
        /// Returns true if drive is controlled locally.
        /// 
        /// If current control place is 1 (control from panel) then this is true. Otherwise false.
        /// </summary>
        public bool IsLocal => _drive.IsLocal;

        /// <summary>
        /// Returns true if local control is disabled on the drive.
        /// </summary>
        public bool IsLocalRequestDisabled => _drive.IsLocalRequestDisabled;

        public bool IsLoggingOn => _drive.IsLoggingOn;

        public bool? IsParameterSystemLocked => _drive.IsParameterSystemLocked;

        /// <summary>
        /// 
        /// If drive supports references then this will return true. Otherwise false.
        /// </summary>
        public bool IsReferenceEnabled => _drive.IsReferenceEnabled;

        /// <summary>
        /// Returns true if the drive is running.
        /// This property makes a non blocking read operation (device-asynchronous read).
        /// R01.01 and higher.
        /// </summary>
        public bool IsRunning => _drive.IsRunning;

        /// <summary>
        /// Returns true if all registered call has cleared the StartUpdating method;
        /// </summary>
        public bool IsUpdating => _drive.IsUpdating;

        /// <summary>
        /// Returns true if drive's user has been logged on.
        /// </summary>
        public bool IsUserAuthenticated => IsConnected && _drive.IsUserAuthenticated;

        public bool? IsUserAuthenticationFeatureEnabled => _drive.IsUserAuthenticationFeatureEnabled;

        public bool? IsUserAuthenticationFeatureImplemented => _drive.IsUserAuthenticationFeatureImplemented;

        /// <summary>
        /// Gets information whether the User Authentication feature 
        /// is supported by the Drive or Not.
        /// </summary>
        public bool IsUserAuthenticationSupported => _drive.IsUserAuthenticationSupported;

        public bool IsWarning => _drive.IsWarning;

        /// <summary>
        /// Name of this drive.
        /// </summary>
        public string Name
        {
            get { return _drive?.Name; }
            // The getter tolerates a null device but the setter does not. Setting Name after
            // Dispose throws.
            set { _drive.Name = value; }
        }

        public string ProductFamily => _drive.ProductFamily;

        public string Reference => _drive.Reference;

        public double ReferenceMaxValue => _drive.ReferenceMax;

        public double ReferenceMinValue => _drive.ReferenceMin;

        public string ReferenceUnit => _drive.ReferenceUnit;

        /// <summary>
        /// Returns the authentication server configuration the UserAuthenticationDrive is connected to.
        /// </summary>
        public IRadiusAuthenticatedServer Server => _drive.Server;

        public string SpeedActual => _drive.SpeedActualFormatted;

        /// <summary>
        /// Returns true if a device supports keeping track of 
        /// the minimum and maximum value of the drive reference.
        /// </summary>
        public bool SupportsMinMaxValues => _drive.HasReferenceInformation;

        public string SystemSoftwareVersion => _drive.Properties.SystemSoftwareVersion;

        /// <summary>
        /// Gets or sets the current time.
        /// </summary>
        public DateTime Time
        {
            get { return _drive.DeviceTime; }
            set { _drive.DeviceTime = value; }
        }

        /// <summary>
        /// Returns drive type:
        /// Garrotro or OPC
        /// </summary>
        public string Type => _drive.Type; 

        public int URLError => _drive.URLError;

        /// <summary>
        /// Gets the ReadOnly type with the minimum required access level
        /// of the currently logged on user.
        /// If the current user's access level is higher than DataView then
        /// DataView is returned. If the user is not authenticated and the drive is not local
        /// NotAuthenticated level is returned. If the drive is local then it returned LocalMode Level.
        /// </summary>
        public Core.Lib.Interface.AuthenticationUserAccessLevel UserAuthenticationAccessLevel => _drive.UserAuthenticationAccessLevel;

        /// <summary>
        /// Gets the user authentication feature enabled value.
        /// </summary>
        public Core.Lib.Interface.AuthenticationFeatureEnabledState UserAuthenticationFeatureEnabled => _drive.UserAuthenticationFeatureEnabled;

        /// <summary>
        /// Gets the version of the User Authentication feature 
        /// implemented in the device being interfaced
        /// by this IAuthenticatedDrive.
        /// </summary>
        public Core.Lib.Interface.AuthenticationFeatureVersion UserAuthenticationFeatureVersion => (Core.Lib.Interface.AuthenticationFeatureVersion)_drive.UserAuthenticationFeatureVersion;

        /// <summary>
        /// Gets the user authentication data encryption method
        /// the device actually interfaced by this IAuthenticatedDrive
        /// expects for some data (e.g. logon data) to be encrypted.
        /// The supported encryption methods are defined in
        /// UserAuthenticationEncryptionMethod enumeration.
        /// </summary>
        public Core.Lib.Interface.AuthenticationEncryptionMethod UserAuthenticationLogOnDataEncryptionMethod => _drive.UserAuthenticationLogOnDataEncryptionMethod;

        /// <summary>
        /// Returns the authentication server configuration the UserAuthenticationDrive is connected to.
        /// </summary>
        public IUserAuthenticationServerConfiguration UserAuthenticationServerConfiguration => _drive.UserAuthenticationServerConfiguration;

        /// <summary>
        /// Gets the user authentication data encryption method
        /// the device actually interfaced by this IAuthenticatedDrive
        /// expects for some data (e.g. logon data) to be encrypted.
        /// The supported encryption methods are defined in
        /// UserAuthenticationEncryptionMethod enumeration.
        /// </summary>
        public Core.Lib.Interface.AuthenticationEncryptionMethod UserAuthenticationSharedSecretEncryptionMethod => _drive.UserAuthenticationSharedSecretEncryptionMethod;

        public Core.Lib.Interface.AuthenticationState UserAuthenticationState => _drive.UserAuthenticationState;

        #endregion

        #endregion DECLARATIONS

        #region EVENTS

        #endregion

        #region CONSTRUCTORS

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        public Drive(IDeviceDrive opcDrive)
        {
            // The update list must exist before anything else runs. Dispose and RegisterUpdateCall
            // dereference it without a null check.
            InitializeMembers();
            _drive = opcDrive;
            // Handlers are attached before IsConnected is set. A connection event raised during
            // registration can therefore be overwritten by the unconditional true below.
            RegisterEventHandlers();
            // Construction assumes the wrapped device is already connected. The flag only changes
            // later through OnConnectionChanged.
            IsConnected = true;
        } // Drive(...)

        #endregion CONSTRUCTORS

        #region METHODS

        #region PUBLIC METHODS

        public bool AddAlwaysAllowedOpcItemToRead(string opcItemName)
        {
            return _drive.AddAlwaysAllowedOpcItemToRead(opcItemName);
        }

        public void ClearUserAuthenticationData()
        {
            _drive.ClearUserAuthenticationData();
        }

        public void CoastStop()
        {
            _drive.CoastStop();
        }

        public void Dispose()
        {
            DriveDataGroups?.Clear();

            if (m_UpdatingList.Count > 0)
            {
                if (_drive != null)
                {
                    // Iterates over a copy because RemoveRegisteredUpdateCall removes from
                    // m_UpdatingList, and changing a List during foreach throws
                    // InvalidOperationException.
                    foreach (var updateCaller in m_UpdatingList.ToArray())
                    {
                        RemoveRegisteredUpdateCall(updateCaller);
                    }
                }
                else
                {
                    m_UpdatingList.Clear();
                }
            }

            // Must run while _drive is still set. UnregisterEventHandlers returns early on null,
            // so the handlers would stay attached to the device.
            UnregisterEventHandlers();

            // After this, members that dereference _drive without a null check throw
            // NullReferenceException. Name, Channel, DriveNode, BluetoothFullName, DriveProperties
            // and Reboot still return fallback values.
            _drive = null;
            // Clearing the outward events drops every subscriber, so this wrapper keeps no
            // listener alive once it is disposed.
            DriveInfoChanged = null;
            DriveNotification = null;
            DriveConnectionFailure = null;
            DriveControlBlock = null;
            ConnectionChanged = null;
        }

        public AuthenticationDataProcessState GetAuthenticationDataProcessState()
        {
            return _drive.GetAuthenticationDataProcessState();
        }

        public int GetAuthenticationDataProcessTimeout()
        {
            return _drive.GetAuthenticationDataProcessTimeout();
        }

        public DevInfo GetDeviceInfo(DevInfoCode code)
        {
            return _drive.GetDeviceInfo(code);
        }

        public IBaseDrive GetDriveInstance()
        {
            // Hands out the inner device, not this wrapper. Events subscribed on it bypass the
            // forwarding done here.
            return _drive;
        }

        public FaultLogger GetFaultLogger()
        {
            return _drive.GetFaultLogger();
        }

        public ISuppressibleDrive GetSuppressibleDrive()
        {
            // Returns null when the wrapped device does not implement ISuppressibleDrive. Callers
            // must check the result.
            var supDrive = _drive as ISuppressibleDrive;
            return supDrive;
        }

        public byte[] GetUserAuthenticationLogOnDataEncryptionSalt()
        {
            // The cast throws InvalidCastException if the device returns a salt that is not a byte
            // array. A null result passes through as null.
            return (byte[])_drive.GetUserAuthenticationLogOnDataEncryptionSalt();
        }

        public byte[] GetUserAuthenticationSharedSecretEncryptionSalt()
        {
            return (byte[])_drive.GetUserAuthenticationSharedSecretEncryptionSalt();
        }

        /// <summary>
        /// Doesn't allow user to change drive Reference or start and control drive.
        /// </summary>
        public bool IsDriveControlBlocked()
        {
            // Reads a shared flag in InstanceContainer, so the result is the same for every Drive
            // instance and not specific to this device.
            return InstanceContainer.DisableToolBar;
        }

        public bool IsSameDrive(IBaseDrive drive)
        {
            return _drive.IsSameDrive(drive);
        }

        public void LoadDriveDataGroups()
        {
            // Replaces any earlier list with an empty one. Until this is called, DriveDataGroups
            // is null.
            DriveDataGroups = new List<IDriveDataGroup>();
        }

        public void LogOff(int timeoutMs, CancellationToken? cancellationToken)
        {
            _drive.LogOff(timeoutMs, cancellationToken);
        }

        public Garrotro.AuthenticationDataResponse LogOn(string userName, string password, int? timeoutMs, CancellationToken? cancellationToken)
        {
            return _drive.LogOn(userName, password, timeoutMs, cancellationToken);
        }

        /// <summary>
        /// Verifies that long time running process is not currently ongoing -
        /// for instance drive file transfer etc.
        /// Locally controlled drive operation cannot be done if a long time process is
        /// currently prevented or running.
        /// </summary>
        public bool LongOperationPrevented()
        {
            // Shows the warning only when the drive is both panel-controlled and running. In every
            // other case the operation may go ahead and false is returned.
            if (!IsLocal || !IsRunning)
            {
                return false;
            }

            var message = InstanceContainer.Localization.GetTranslation("CannotDoOperationInControlPanelDriveCurrentlyRunning");
            // Translations store line breaks as the two characters backslash and n. They are
            // turned into real newlines before measuring, so the measured size matches the shown
            // text.
            message = message.Replace("\\n", Environment.NewLine);

            double measuredHeigth = 0;
            double measuredWidth = 0;

            // The measured text size becomes the dialog size, so the box fits the translated
            // message instead of a fixed size.
            message.GetStringDrawingSize(out measuredWidth, out measuredHeigth);

            var warnMsg = new TorvimexMessageBox
            {
                DialogTitle = "",
                DialogOkButtonText = InstanceContainer.Localization.GetTranslation("OK"),
                MessageText = message,
                ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.Ok,
                DialogWidth = Convert.ToInt32(measuredWidth),
                DialogHeight = Convert.ToInt32(measuredHeigth),
                DialogCanResizeWithGrip = false
            };

            // Blocks until the user confirms. A true result means the caller must not perform the
            // operation.
            warnMsg.ShowDialog();

            return true;
        }

        /// <summary>
        /// Refresh local reference value
        /// </summary>
        public bool PollActiveReference(bool poll)
        {
            return _drive.PollActiveReference(poll);
        }

        public void RaiseDriveControlBlockNotification(bool block)
        {
            // Raise is an extension method from Core.Lib.Extensions, so calling it with no
            // subscribers goes through that helper rather than a null-conditional invoke.
            DriveControlBlock.Raise(this, new ActiveDriveControlBlockEventArgs { BlockControl = block });
        }

        public bool Reboot()
        {
            // The only command that tolerates a disposed wrapper. It returns false instead of
            // throwing.
            return _drive?.Reboot() ?? false;
        }

        public bool RefreshUserAuthenticationData()
        {
            return _drive.RefreshUserAuthenticationData();
        }

        public void RegisterUpdateCall(string caller)
        {
            // Duplicates are kept, and RemoveRegisteredUpdateCall removes only the first match, so
            // each registration needs its own removal.
            m_UpdatingList.Add(caller);

            // The count is always at least 1 after the Add, so every registration asks
            // StartUpdating. StartUpdating returns early when the device already reports
            // IsUpdating.
            if (m_UpdatingList.Count > 0)
            {
                StartUpdating();
            }
        }

        public void RemoveFromLocalControl()
        {
            ChangeLocalControl(false);
        }

        public void RemoveRegisteredUpdateCall(string caller)
        {
            // Only the name list changes here. Updating on the device is not stopped by this call,
            // and removing an unknown name does nothing.
            m_UpdatingList.Remove(caller);
        }

        public void ResetFaults()
        {
            _drive.Reset();
        }

        public void SetReference(double value)
        {
            _drive.SetReference(value);
        }

        public AuthenticationOperationErrorCode? SetSharedSecret(byte[] sharedSecret)
        {
            return _drive.SetSharedSecret(sharedSecret);
        }

        public void SetToLocalControl()
        {
            ChangeLocalControl(true);
        }

        /// <summary>
        /// Starts periodical reading of parameters
        /// </summary>
        public void Start()
        {
            _drive.Start();
        }

        public void StartUpdating()
        {
            // Stops repeated registrations from restarting device updating and from logging once
            // per caller.
            if (IsUpdating)
            {
                return;
            }

            Logger.Instance.Info(string.Format("Starting updating {0}.", Name), typeof(Drive), "StartUpdating");

            _drive.StartUpdating();
        }

        public void Stop()
        {
            _drive.Stop();
        }

        public ParameterDTO TestParameter(int group, int index)
        {
            return _drive.TestParameter(group, index);
        }

        protected void UserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs eventArgs)
        {
            // Passes the original sender on, unlike the other forwarders, which raise with this
            // wrapper as the sender.
            UserAuthenticationStateChanged?.Invoke(sender, eventArgs);
        }

        #endregion PUBLIC METHODS

        #region PRIVATE METHODS
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        private void RegisterEventHandlers()
        {
            if (_drive == null)
            {
                return;
            }

            _drive.DriveItemChanged += new EventHandler<DriveItemChangedEventArgs>(OnDriveItemChanged);
            _drive.ConnectionChanged += new EventHandler<ConnectionChangedEventArgs>(OnConnectionChanged);
            _drive.Notification += new EventHandler<DriveNotificationEventArgs>(OnDriveNotification);
            ((IAuthenticatedDrive)_drive).UserAuthenticationStateChanged += new EventHandler<UserAuthenticationStateChangedEventArgs>(UserAuthenticationStateChangedHandler);

            // A parameter source of another type makes this cast throw InvalidCastException. A
            // null source is skipped.
            var driveparamsource = (IDriveParameterSource)_drive.GetParameterSource();
            if (driveparamsource != null)
            {
                // The same OnConnectionChanged handler is also attached to the parameter source,
                // so one physical change can reach this class twice and raise each outward event
                // twice.
                driveparamsource.ConnectionChanged += new EventHandler<ConnectionChangedEventArgs>(OnConnectionChanged);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        private void UnregisterEventHandlers()
        {
            if (_drive == null)
            {
                return;
            }

            // Removal with a new delegate works because delegate equality compares target and
            // method, not the instance.
            _drive.DriveItemChanged -= new EventHandler<DriveItemChangedEventArgs>(OnDriveItemChanged);
            _drive.ConnectionChanged -= new EventHandler<ConnectionChangedEventArgs>(OnConnectionChanged);
            _drive.Notification -= new EventHandler<DriveNotificationEventArgs>(OnDriveNotification);
            ((IAuthenticatedDrive)_drive).UserAuthenticationStateChanged -= new EventHandler<UserAuthenticationStateChangedEventArgs>(UserAuthenticationStateChangedHandler);

            var driveparamsource = (IDriveParameterSource)_drive.GetParameterSource();
            if (driveparamsource != null)
            {
                driveparamsource.ConnectionChanged -= new EventHandler<ConnectionChangedEventArgs>(OnConnectionChanged);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        private void OnDriveNotification(object sender, DriveNotificationEventArgs e)
        {
            DriveNotification.Raise(this, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        private void InitializeMembers()
        {
            DriveDataGroups = null;
            m_UpdatingList = new List<string>();
        }

        private void OnDriveItemChanged(object sender, DriveItemChangedEventArgs e)
        {
            // Reuses the incoming event arguments, so the receiver gets the same item information
            // the device reported.
            DriveInfoChanged?.Invoke(this, e);
        }

        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // Adopts the state from the event before anything is raised, so handlers that read
            // IsConnected, FaultCode or IsUserAuthenticated see the new value.
            IsConnected = e.IsConnected;

            // DriveConnectionFailure is raised only when the connection is lost, and it carries
            // no details.
            if (!e.IsConnected)
            {
                DriveConnectionFailure?.Invoke(this, new DriveConnectionFailureEventArgs());
            }

            // RaisedItem.Undefined tells DriveInfoChanged listeners that the change is not tied to one
            // item, so they should refresh everything that depends on the connection.
            DriveInfoChanged?.Invoke(this, new DriveItemChangedEventArgs(RaisedItem.Undefined));

            // Reports ConnectionEventType.CommonConnect when the drive is connected and
            // ConnectionEventType.Disconnected when it is not.
            ConnectionChanged?.Invoke(this, new ConnectionChangedEventArgs(Name, Channel, DriveNode, IsConnected, IsConnected ? ConnectionEventType.CommonConnect : ConnectionEventType.Disconnected));
        }

        private void ChangeLocalControl(bool local)
        {
            _drive.SetLocalControl(local);
        }

        #endregion PRIVATE METHODS

        #region PROPERTY CHANGE HANDLERS

        #endregion // PROPERTY CHANGE HANDLERS

        #endregion METHODS
    } // public class Drive : IActiveDrive
} // namespace Core.Services
// ============================================================
