/*
 * Gives an offline drive the members of the drive and authentication interfaces without any device
 * behind them. Nearly every status, reference, logger and command member returns a fixed false,
 * null, zero or empty value, and setters and action methods discard their input. Only Name, the
 * subscriber lists of the three events and the two authentication fields hold state. Reading
 * UserAuthenticationState while it is Uninitialized runs RefreshUserAuthenticationData, which
 * marks the user Authenticated with SHA512. So the drive reports an authenticated Service user
 * without any log-on call, and LogOn accepts any credentials.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.UserAuthentication;
using System;
using System.Threading;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    using System.Runtime.CompilerServices;
    using Core.Lib.Garrotro;

    public partial class OfflineDriveX80 : IOpcDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        /// <summary>
        /// Handlers are combined into fields, but in this part only UserAuthenticationStateChanged
        /// is ever raised; the connection and notification lists are stored and never invoked here.
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { connectionChangedHandlers += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { connectionChangedHandlers -= value; }
        }

        public event EventHandler<DriveNotificationEventArgs> Notification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { notificationHandlers += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { notificationHandlers -= value; }
        }

        public event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { userAuthenticationStateChangedHandlers += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { userAuthenticationStateChangedHandlers -= value; }
        }

        /// <summary>
        /// Every accessor carries NoInlining, so the JIT keeps each one as its own call even when
        /// the body only returns a constant.
        /// </summary>
        public bool IsFault { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public bool IsWarning { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public bool IsLocal { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public bool IsReferenceEnabled { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public bool IsLocalRequestDisabled { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public bool IsUpdating { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public bool IsConnected { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public string Reference { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return null; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public string ActiveReference { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return null; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        /// <summary>
        /// The poll flag is ignored and false comes back, so callers cannot tell a declined request
        /// from a failed one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool PollActiveReference(bool poll)
        {
        return false;
        }

        /// <summary>
        /// Backed by the name field, so unlike the device values around it a value written here is
        /// read back unchanged.
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{ return name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set{ name = value; }
        }

        /// <summary>
        /// Only the in-memory Name is settable; this path writes nothing and answers false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetDeviceName(string name)
        {
        return false;
        }

        /// <summary>
        /// The setter is public, unlike its neighbours, yet it discards the value, so a read after
        /// a write still yields default(DateTime).
        /// </summary>
        public DateTime DeviceTime { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return default(DateTime); } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { } }
        public uint DeviceTimeSource { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return 0u; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        /// <summary>
        /// The three logger and program getters return null, so callers must check for null before
        /// use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Core.Lib.BaseClass.FaultLogger GetFaultLogger()
        {
        return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataLogger GetDataLogger()
        {
        return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AdaptiveProgram GetAdaptiveProgram()
        {
        return null;
        }

        public string FaultCode { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return null; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public double SpeedActual { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return 0d; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        /// <summary>
        /// The formatted speed is string.Empty rather than null, while Reference and FaultCode
        /// above return null.
        /// </summary>
        public string SpeedActualFormatted { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return string.Empty; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public double ReferenceMin { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return 0d; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public double ReferenceMax { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return 0d; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public string ReferenceUnit { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return string.Empty; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public bool HasReferenceInformation { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        public bool Direction { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        /// <summary>
        /// The value is dropped; ReferenceMin and ReferenceMax both read 0, so no range is offered
        /// either.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetReference(double referenceValue)
        {
        }

        public bool IsRunning { 
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return false; } 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set { } }
        /// <summary>
        /// The update, shutdown and motion methods return at once with no effect, and IsUpdating
        /// and IsRunning stay false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartUpdating()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopUpdating()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Shutdown()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DevInfo GetDeviceInfo(DevInfoCode code)
        {
        return null;
        }

        /// <summary>
        /// Null here means no command word is available, as distinct from a zero word.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint? GetDriveCommandWord()
        {
        return null;
        }

        /// <summary>
        /// False for every command value, including 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetDriveCommandWord(uint command)
        {
        return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint? GetDriveStatusWord()
        {
        return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateStatus()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLocalControl(bool value)
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CoastStop()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateParameterSysLockedStatus()
        {
        }

        /// <summary>
        /// Unknown is returned every time, not a detected chipset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryChipsetType GetMemoryChipsetType()
        {
        return MemoryChipsetType.Unknown;
        }

        /// <summary>
        /// True whenever the state below is Authenticated, which a first read of that state brings
        /// about by itself.
        /// </summary>
        public bool IsUserAuthenticated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UserAuthenticationState == AuthenticationState.Authenticated; }
        }

        public AuthenticationState UserAuthenticationState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				
					// A lazy refresh: the first read, or any read after
					// ClearUserAuthenticationData, calls RefreshUserAuthenticationData. That call
					// goes through the setter and fires the change event before the getter
					// returns. For example, Uninitialized becomes Authenticated, subscribers are
					// told, and the getter returns Authenticated.
					if (AuthenticationState.Uninitialized == _authenticationState) {
					
						RefreshUserAuthenticationData();
					}
				
					return _authenticationState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
				
					// Assigning the current value again fires no event, so a repeated LogOn or
					// refresh while already Authenticated is silent.
					if (value != _authenticationState) {
					
						_authenticationState = value;
						
						// Fire events.
						var handler = userAuthenticationStateChangedHandlers;
						// The handler list is copied into a local first, so a subscriber removed
						// during the check cannot cause a null invocation.
						if (handler != null)
						{
							handler(this, new UserAuthenticationStateChangedEventArgs(this, _authenticationState));
						}
					}
				}
        }

        public AuthenticationEncryptionMethod UserAuthenticationLogOnDataEncryptionMethod
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reads Uninitialized until a refresh has stored SHA512. Handlers fired during
                // that first refresh still see Uninitialized, because the state is set before the
                // method is assigned.
                return _authenticationEncryptionMethod != null ? _authenticationEncryptionMethod.Value : AuthenticationEncryptionMethod.Uninitialized;
            }
        }

        public AuthenticationUserAccessLevel UserAuthenticationAccessLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				
					// Goes through IsUserAuthenticated and so may trigger the lazy refresh; after
					// that the only levels are None and Service.
					if (!IsUserAuthenticated) {
					
						return AuthenticationUserAccessLevel.None;
					}
				
					return AuthenticationUserAccessLevel.Service; }
        }

        /// <summary>
        /// The default value of the enabled-state type is returned, with no device query behind it.
        /// </summary>
        public AuthenticationFeatureEnabledState UserAuthenticationFeatureEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
					// Obviously not supported 
					return default(AuthenticationFeatureEnabledState); }
        }

        public AuthenticationFeatureVersion UserAuthenticationFeatureVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
					// Obviously not supported 
					return new AuthenticationFeatureVersion(0u); }
        }

        public bool? IsUserAuthenticationFeatureImplemented
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				
					AuthenticationFeatureVersion featureVersion;
					featureVersion = UserAuthenticationFeatureVersion;
					// Built from a version of 0, so the result rests on how
					// AuthenticationFeatureVersion reads 0. The expression is a plain bool, so
					// null is never returned.
					return ((featureVersion.IsInitialized && featureVersion.IsImplemented)); }
        }

        public bool? IsUserAuthenticationFeatureEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
				
					AuthenticationFeatureEnabledState featureEnabled;
					featureEnabled = UserAuthenticationFeatureEnabled;
					// As above, the answer comes from the default enabled state; null is never
					// returned.
					return ((featureEnabled.IsInitialized() && featureEnabled.IsEnabled())); }
        }

        /// <summary>
        /// A fixed SHA512, independent of the log-on method field and of the current state.
        /// </summary>
        public AuthenticationEncryptionMethod UserAuthenticationSharedSecretEncryptionMethod
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return AuthenticationEncryptionMethod.SHA512; }
        }

        public IUserAuthenticationServerConfiguration UserAuthenticationServerConfiguration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
					// A fresh configuration with authentication disabled is built on each read, so
					// changes made to a returned instance are lost on the next read.
					var serverConfiguration = new UserAuthenticationServerConfiguration();
					serverConfiguration.AuthenticationEnabled = false;

					return serverConfiguration; }
        }

        public bool IsLoggingOn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        /// <summary>
        /// Both salt getters return null; callers must not expect salt bytes from this drive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetUserAuthenticationLogOnDataEncryptionSalt()
        {
        return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetUserAuthenticationSharedSecretEncryptionSalt()
        {
        return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RefreshUserAuthenticationData()
        {
				// The setter fires the change event if the state was anything other than
				// Authenticated. This method has no failure path and answers true every time.
				UserAuthenticationState = AuthenticationState.Authenticated;
				
				_authenticationEncryptionMethod = AuthenticationEncryptionMethod.SHA512;
							
				return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearUserAuthenticationData()
        {
				// The event fires while the method field still holds SHA512, and the field is
				// cleared afterwards. The next read of UserAuthenticationState refreshes again, so
				// the cleared state lasts only until that read.
				UserAuthenticationState = AuthenticationState.Uninitialized;
						
				_authenticationEncryptionMethod = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AuthenticationDataResponse LogOn(string userName, string password, int? timeoutMs, CancellationToken? cancellationToken)
        {
				// The user name, password, timeout and cancellation token are ignored; every call
				// ends Authenticated.
				UserAuthenticationState = AuthenticationState.Authenticated;

				// The response reads the state back through the getter, which now reports
				// Authenticated, with error code Ok and Service access.
				return new AuthenticationDataResponse(UserAuthenticationState, AuthenticationOperationErrorCode.Ok, AuthenticationUserAccessLevel.Service); }
    }
}
