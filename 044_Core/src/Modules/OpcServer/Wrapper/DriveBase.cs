using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;

using Unity;

using Core.Lib;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Tasks;
using Core.UserAuthentication;

using IBaseDrive = Core.Lib.Interface.IBaseDrive;

namespace Core.Modules.OpcServer.Wrapper
{
	/// <summary>
	/// Base class for the implementation of any kind of drive with user authentication feature.
	/// </summary>
	public abstract class DriveBase : IRadiusAuthenticatedDrive
	{
        #region Fields
        private readonly List<string> m_alwaysAllowedOpcItemNamesToRead;
        private AuthenticationFeatureEnabledState? m_cachedUserAuthenticationFeatureEnabled;  // cached device firmware value for the 'authenticationFeatureEnabled' INF parameter
        private AuthenticationFeatureVersion m_cachedUserAuthenticationFeatureVersion;  // cached authentication feature version
        private AuthenticationEncryptionMethod? m_cachedUserAuthenticationLogOnDataEncryptionMethod;  // cached device firmware value for the 'authenticationLogOnDataEncryptionMethod' INF parameter
        private byte[] m_cachedUserAuthenticationLogOnDataEncryptionSalt;  // cached device firmware value for the 'authenticationLogOnDataEncryptionSalt' INF parameter
        private AuthenticationEncryptionMethod? m_cachedUserAuthenticationSharedSecretEncryptionMethod;  // cached device firmware value for the 'authenticationSharedSecretEncryptionMethod' INF parameter
        private byte[] m_cachedUserAuthenticationSharedSecretEncryptionSalt;  // cached device firmware value for the 'authenticationSharedSecretEncryptionSalt' INF parameter
        private AuthenticationState? m_cachedUserAuthenticationState;
        private AuthenticationUserAccessLevel? m_cachedUserAuthenticationUserAccessLevel;
        private EventHandler<UserAuthenticationStateChangedEventArgs> m_userAuthenticationStateChanged;
        private int m_Channel;
        private int m_DriveNode;
        private bool m_isLoggingOff;
        private bool m_isLoggingOn;
        private ICustomLogger m_logger;
        private readonly ILogOnOffPrivilegeResolver m_logOnOffPrivilegeResolver;
        private readonly IUnityContainer m_unityContainer;
        #endregion  // Fields


        #region Constructors (1)
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveBase"/> class.
        /// </summary>
        /// <param name="unityContainer">The Unity container.</param>
        /// <param name="logOnOffPrivilegeResolver">The log on / log off privilege resolver.</param>
        /// <param name="logger">A logger instance.</param>
        protected DriveBase (IUnityContainer unityContainer, ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, ICustomLogger logger)
        {
            this.m_alwaysAllowedOpcItemNamesToRead = new List<string> ();
            this.Logger = logger;
            this.m_unityContainer = unityContainer;
            this.m_logOnOffPrivilegeResolver = logOnOffPrivilegeResolver;
        }
        #endregion  // Constructors


        #region Events (1)
        /// <summary>
        /// Notifies when the state of the user authentication changes.
        /// </summary>
        public event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged
        {
            add
            {
                EventHandler<UserAuthenticationStateChangedEventArgs> originalValue, latestValue;
                // Lock-free subscription: the combined delegate is only stored if the field still
                // holds the value it was built from. Otherwise the loop rebuilds it from the newer
                // value, so concurrent adds are not lost.
                do
                {
                    originalValue = this.m_userAuthenticationStateChanged;
                    var comparand = (EventHandler<UserAuthenticationStateChangedEventArgs>) Delegate.Combine (originalValue, value);
                    latestValue = Interlocked.CompareExchange (ref this.m_userAuthenticationStateChanged, comparand, originalValue);
                } while (!ReferenceEquals (latestValue, originalValue));
            }
            remove
            {
                EventHandler<UserAuthenticationStateChangedEventArgs> originalValue, latestValue;
                // Same compare-and-swap retry as in add, so a concurrent add or remove cannot be
                // overwritten.
                do
                {
                    originalValue = this.m_userAuthenticationStateChanged;
                    var comparand = (EventHandler<UserAuthenticationStateChangedEventArgs>) Delegate.Remove (originalValue, value);
                    latestValue = Interlocked.CompareExchange (ref this.m_userAuthenticationStateChanged, comparand, originalValue);
                } while (!ReferenceEquals (latestValue, originalValue));
            }
        }
        #endregion  // Events


        #region Properties (21)
        /// <summary>
        /// OPC item names allowed to be read even when the current user has not logged in the drive.
        /// </summary>
        public List<string> AlwaysAllowedOpcItemNamesToRead => new List<string> (m_alwaysAllowedOpcItemNamesToRead);
        
        /// <summary>
        /// Gets or sets the OPC group channel.
        /// </summary>
        public int Channel
        {
            get { return this.m_Channel; }
            set { this.m_Channel = value; }
        }
        
        /// <summary>
        /// Gets or sets the remote drive node address.
        /// </summary>
        public int DriveNode
        {
            get { return this.m_DriveNode; }
            set { this.m_DriveNode = value; }
        }

        /// <summary>
        /// Indicates whether the connection to the drive is up or not.
        /// </summary>
        public abstract bool IsConnected { get; }
        
        /// <summary>
        /// Indicates whether a log off sequence is successfully processed or not.
        /// </summary>
        [XmlIgnore]
        public bool IsLoggingOff
        {
            get { return this.m_isLoggingOff; }
            private set { this.m_isLoggingOff = value; }
        }
        
        /// <summary>
        /// Indicates whether a log on sequence is successfully processed or not.
        /// </summary>
        [XmlIgnore]
        public bool IsLoggingOn
        {
            get { return this.m_isLoggingOn; }
            private set { this.m_isLoggingOn = value; }
        }
        
        /// <summary>
        /// This property is obsolete. Use the "UserAuthenticationState" property instead.
        /// </summary>
        public virtual bool IsUserAuthenticated
        {
            // Derived from UserAuthenticationState. Assignments are ignored.
            get { return UserAuthenticationState == AuthenticationState.Authenticated; }
            set {}
        }
        
        /// <summary>
        /// Indicates whether the user authentication feature is enabled or not.
        /// A NULL value means it has not been read successfully at least once.
        /// </summary>
        public bool? IsUserAuthenticationFeatureEnabled
        {
            get
            {
                var enabledState = this.UserAuthenticationFeatureEnabled;
                // Null here means the enabled state has not been read successfully yet, which is
                // different from disabled.
                if (!enabledState.IsInitialized ())
                    return null;

                return enabledState.IsEnabled ();
            }
        }
        
        /// <summary>
        /// Indicates whether the user authentication feature is implemented or not by the connected device firmware.
        /// A NULL value means it has not been read successfully at least once.
        /// </summary>
        public bool? IsUserAuthenticationFeatureImplemented
        {
            get
            {
                var version = this.UserAuthenticationFeatureVersion;
                // Null means the version is still uninitialized, which is different from "not
                // implemented".
                if (!version.IsInitialized)
                    return null;

                return version.IsImplemented;
            }
        }
        
        /// <summary>
        /// Indicates whether the user authentication feature is supported or not.
        /// A device firmware has user authentication support if and only if it implements a valid feature version.
        /// </summary>
        public virtual bool IsUserAuthenticationSupported => true;

        /// <summary>
        /// Server object used to communicate with the drive.
        /// </summary>
        public abstract IRadiusAuthenticatedServer Server { get; }
        
        /// <summary>
        /// The access level of the user currently logged in.
        /// </summary>
        public AuthenticationUserAccessLevel UserAuthenticationAccessLevel
        {
            get
            {
                // The value is read from the device lazily, only while connected. When
                // disconnected, the cached value or the enum default is returned without any
                // device access.
                if ((!this.m_cachedUserAuthenticationUserAccessLevel.HasValue || !this.m_cachedUserAuthenticationUserAccessLevel.Value.IsInitialized ()) && this.IsConnected)
                    RefreshUserAuthenticationAccessLevel ();

                return this.m_cachedUserAuthenticationUserAccessLevel.GetValueOrDefault ();
            }
        }
        
        /// <summary>
        /// Indicates whether the feature is enabled or not.
        /// This indication is an internal value composed by a few things:
        /// 1. If the device sends the confirmation that the radius authentication feature has been
        ///    enabled - or disabled - through the Winsta administration.
        /// 2. If the stored security data is valid - or not.
        /// 3. If the user is currently logged in - or not.
        /// </summary>
        public AuthenticationFeatureEnabledState UserAuthenticationFeatureEnabled
        {
            get
            {
                // An uninitialized cached value is re-read on every access while connected, so a
                // failed read is retried at the next access.
                if ((!this.m_cachedUserAuthenticationFeatureEnabled.HasValue || !this.m_cachedUserAuthenticationFeatureEnabled.Value.IsInitialized ()) && this.IsConnected)
                    RefreshUserAuthenticationFeatureEnabled ();

                var enabledState = this.m_cachedUserAuthenticationFeatureEnabled;
                if (!enabledState.HasValue)
                    return AuthenticationFeatureEnabledState.Unknown;

                return enabledState.GetValueOrDefault ();
            }
        }
        
        /// <summary>
        /// Gets the authentication feature version implemented.
        /// </summary>
        public AuthenticationFeatureVersion UserAuthenticationFeatureVersion
        {
            get
            {
                // Unlike the other cached values, this refresh is attempted even when
                // disconnected. In that case it caches the unknown version.
                if (this.m_cachedUserAuthenticationFeatureVersion == null || !this.m_cachedUserAuthenticationFeatureVersion.IsInitialized)
                    RefreshUserAuthenticationFeatureVersion ();

                if (this.m_cachedUserAuthenticationFeatureVersion == null)
                    return (AuthenticationFeatureVersion) AuthenticationFeatureVersion.CreateUnknown ();

                // A clone is returned so that callers cannot change the cached version object.
                return (AuthenticationFeatureVersion) this.m_cachedUserAuthenticationFeatureVersion.Clone ();
            }
        }
        
        /// <summary>
        /// The authentication encryption method used to crypt the log on data.
        /// </summary>
        public AuthenticationEncryptionMethod UserAuthenticationLogOnDataEncryptionMethod
        {
            get
            {
                if ((!this.m_cachedUserAuthenticationLogOnDataEncryptionMethod.HasValue || !this.m_cachedUserAuthenticationLogOnDataEncryptionMethod.Value.IsInitialized ()) && this.IsConnected)
                    RefreshUserAuthenticationLogOnDataEncryptionMethod ();

                return this.m_cachedUserAuthenticationLogOnDataEncryptionMethod.GetValueOrDefault ();
            }
        }
        
        /// <summary>
        /// The configuration corresponding to the authentication feature active.
        /// </summary>
        public IUserAuthenticationServerConfiguration UserAuthenticationServerConfiguration
        {
            get
            {
                // Null is returned both when disconnected and when the feature is unsupported.
                // Callers must handle null.
                if (!this.IsConnected)
                {
                    Logger.Warn ("DriveBase.UserAuthenticationServerConfiguration: Drive not connected yet.");
                    return null;
                }
                if (!this.IsUserAuthenticationSupported)
                {
                    Logger.Warn ("DriveBase.UserAuthenticationServerConfiguration: Authentication feature not supported by the device firmware.");
                    return null;
                }

                // The configuration depends on the feature version, so reading this may trigger a
                // version refresh.
                return UnityContainer.Resolve<IUserAuthenticationServerConfigurationReader> ().GetUserAuthenticationServerConfiguration (Channel, DriveNode, this.UserAuthenticationFeatureVersion);
            }
        }
        
        /// <summary>
        /// Authentication encryption method used to include the shared secret inside the authentication data object.
        /// </summary>
        public AuthenticationEncryptionMethod UserAuthenticationSharedSecretEncryptionMethod
        {
            get
            {
                if ((!this.m_cachedUserAuthenticationSharedSecretEncryptionMethod.HasValue || !this.m_cachedUserAuthenticationSharedSecretEncryptionMethod.Value.IsInitialized ()) && this.IsConnected)
                    RefreshUserAuthenticationSharedSecretEncryptionMethod ();

                return this.m_cachedUserAuthenticationSharedSecretEncryptionMethod.GetValueOrDefault ();
            }
        }
        
        /// <summary>
        /// Status of the user authentication - based to the log-on operation.
        /// </summary>
        public AuthenticationState UserAuthenticationState
        {
            get
            {
                if ((!this.m_cachedUserAuthenticationState.HasValue || !this.m_cachedUserAuthenticationState.Value.IsInitialized ()) && this.IsConnected)
                    RefreshUserAuthenticationState ();

                var authState = this.m_cachedUserAuthenticationState;
                if (!authState.HasValue)
                    return AuthenticationState.Uninitialized;

                return authState.GetValueOrDefault ();
            }
        }
        
        /// <summary>
        /// Logger object used to log control operations.
        /// </summary>
        protected ICustomLogger Logger
        {
            get { return this.m_logger; }
            private set { this.m_logger = value; }
        }

        /// <summary>
        /// LogOnOff privilege resolver object.
        /// </summary>
        protected ILogOnOffPrivilegeResolver LogOnOffPrivilegeResolver => this.m_logOnOffPrivilegeResolver;

        /// <summary>
        /// Unity object handling objects instantiation and resolution.
        /// </summary>
        protected IUnityContainer UnityContainer => this.m_unityContainer;
        #endregion  // Properties


        #region Methods (25)
        // Public Methods (12) 

        /// <summary>
        /// Adds a new OPC item name to the list of item names allowed to read even when a user is not logged in.
        /// </summary>
        /// <param name="opcItemName">Name of the OPC item to be added.</param>
        /// <returns>Flag indicating if the item has been successfully added.</returns>
        public bool AddAlwaysAllowedOpcItemToRead (string opcItemName)
        {
            // Null, empty and whitespace-only names are rejected.
            if (string.IsNullOrWhiteSpace (opcItemName))
                return false;

            // A duplicate is reported as success without being added twice.
            if (this.m_alwaysAllowedOpcItemNamesToRead.Contains (opcItemName))
                return true;  // Item to add already present in the collection. Nothing to do.

            Logger.Debug ($"DriveBase.AddAlwaysAllowedOpcItemToRead(): Adding the item '{opcItemName}'.");
            this.m_alwaysAllowedOpcItemNamesToRead.Add (opcItemName);
            return true;
        }

        /// <summary>
        /// Clears the user authentication data related objects.
        /// </summary>
        public void ClearUserAuthenticationData ()
        {
            // A notification is raised only if a state was cached before. Clearing an already
            // empty cache stays silent. The null state is reported as Unknown.
            if (this.m_cachedUserAuthenticationState.HasValue)
            {
                m_cachedUserAuthenticationState = null;
                this.NotifyUserAuthenticationStateChanged (this.m_cachedUserAuthenticationState);
            }

            // The feature version cache is left untouched here.
            m_cachedUserAuthenticationFeatureEnabled = null;
            m_cachedUserAuthenticationLogOnDataEncryptionMethod = null;
            m_cachedUserAuthenticationLogOnDataEncryptionSalt = null;
            m_cachedUserAuthenticationUserAccessLevel = null;
            m_cachedUserAuthenticationSharedSecretEncryptionMethod = null;
            m_cachedUserAuthenticationSharedSecretEncryptionSalt = null;
        }


        /// <summary>
        /// Gets the status of the Authentication feature for this drive.
        /// </summary>
        /// <returns>The authentication data process state, or null if not available at the moment.</returns>
        public AuthenticationDataProcessState GetAuthenticationDataProcessState ()
        {
            return this.Server.GetAuthenticationDataProcessState (Channel, DriveNode);
        }

        /// <summary>
        /// Gets the operation timeout associated to the execution of authentication request commands.
        /// </summary>
        /// <returns>The timeout value in milliseconds.</returns>
        public virtual int GetAuthenticationDataProcessTimeout ()
        {
            // This default is used if the server leaves the ref value untouched.
            int timeoutMs = 30000;
            Server.GetAuthenticationDataProcessTimeout (Channel, DriveNode, ref timeoutMs);

            // One second of margin is added on top of the device timeout. For example, 30000 ms
            // becomes 31000 ms, so the local wait outlasts the device-side processing.
            return (timeoutMs + (int) TimeSpan.FromSeconds (1).TotalMilliseconds);
        }

        /// <summary>
        /// Gets the drive instance represented by this object.
        /// </summary>
        /// <returns>The drive instance.</returns>
        public abstract IBaseDrive GetDriveInstance ();

        /// <summary>
        /// Gets the salt (random sequence) used by the encryption process of the authentication log on data.
        /// </summary>
        /// <returns>A salt (random array of bytes).</returns>
        public byte[] GetUserAuthenticationLogOnDataEncryptionSalt ()
        {
            // The salt is fetched only when the current log-on encryption method needs one.
            // Otherwise null is returned.
            if (this.m_cachedUserAuthenticationLogOnDataEncryptionSalt == null && this.IsConnected && this.UserAuthenticationLogOnDataEncryptionMethod.IsEncryptionSaltRequired ())
                RefreshUserAuthenticationLogOnDataEncryptionSalt ();

            return this.m_cachedUserAuthenticationLogOnDataEncryptionSalt;
        }

        /// <summary>
        /// Gets the salt (random sequence) used by the encryption process of the shared secret key within the authentication data.
        /// </summary>
        /// <returns>A salt (random array of bytes).</returns>
        public byte[] GetUserAuthenticationSharedSecretEncryptionSalt ()
        {
            // Null is returned while the shared secret encryption method has never been cached, or
            // when that method needs no salt.
            if (this.m_cachedUserAuthenticationSharedSecretEncryptionMethod.HasValue && this.m_cachedUserAuthenticationSharedSecretEncryptionSalt == null)
            {
                if (this.m_cachedUserAuthenticationSharedSecretEncryptionMethod.Value.IsEncryptionSaltRequired () && this.IsConnected)
                    RefreshUserAuthenticationSharedSecretEncryptionSalt ();
            }

            return this.m_cachedUserAuthenticationSharedSecretEncryptionSalt;
        }

        /// <summary>
        /// Indicates if this instance is the same origin drive of the provided parameter.
        /// </summary>
        /// <param name="drive">The drive instance to check.</param>
        /// <returns>A bool flag to indicate is both instances are the same drive.</returns>
        public bool IsSameDrive (IBaseDrive drive)
        {
            if (drive == null)
                return false;

            // Two objects count as the same drive when their underlying drive instances compare
            // equal.
            return (this.GetDriveInstance () == drive.GetDriveInstance ());
        }

        /// <summary>
        /// Disconnects the currently active user from this device, and notifies multiple drives about this operation.
        /// </summary>
        /// <param name="timeoutMs">Maximum time to wait for the log off operation to complete.</param>
        /// <param name="cancellationToken">Cancellation token to cancel the wait.</param>
        public void LogOff (int timeoutMs, CancellationToken? cancellationToken)
        {
            // It is important to cancel previously executed requests compromised with security.
            // Reason: Several modules can send commands to this drive, but not all are written in a secured way.
            //   So it is important to abort compromised requests from those modules before logging off from
            //   this drive.
            CancelRegisteredLongLastingOperations (timeoutMs, args =>
            {
                byte[] packet;
                AuthenticationDataResponse response;

                this.IsLoggingOff = true;

                packet = AuthenticationDataFactory.CreateLogOff (this.UserAuthenticationLogOnDataEncryptionMethod);
                response = ((IAuthenticatedServer) this.Server).LogOff (this.Channel, this.DriveNode, packet, timeoutMs, cancellationToken);

                // Success also requires the device to report a state. A response without a state
                // is treated as a failure.
                if (response != null && response.IsOperationSuccessful && response.UserAuthenticationState.HasValue)
                {
                    // A full refresh replaces the cache with device values, including a new log-on
                    // salt if one is required, ready for the next log-on.
                    this.RefreshUserAuthenticationData ();
                }
                else
                {
                    this.Logger.Warn ($"DriveBase.LogOff(): The log off procedure was unsuccessful on the drive channel {this.Channel}:{this.DriveNode}.");
                    // On failure the state becomes Unknown instead of keeping the previous one,
                    // because the session outcome is uncertain.
                    this.UpdateCachedUserAuthenticationState (AuthenticationState.Uninitialized);
                }

                this.IsLoggingOff = false;
            });
        }

        /// <summary>
        /// Connects a certain user to this device, and notifies multiple drives about this operation.
        /// </summary>
        /// <param name="userName">T he user name.</param>
        /// <param name="password">The password (string representation) of the user.</param>
        /// <param name="timeoutMs">Maximum time to wait for the log on operation to complete.</param>
        /// <param name="cancellationToken">Cancellation token to cancel the wait.</param>
        /// <returns>The authentication data response.</returns>
        public AuthenticationDataResponse LogOn (string userName, string password, int? timeoutMs, CancellationToken? cancellationToken)
        {
            var packet = AuthenticationDataFactory.CreateLogOn (this.UserAuthenticationLogOnDataEncryptionMethod, userName, password);
            AuthenticationDataResponse response;

            // Set before the request so that any state refresh triggered while waiting does not
            // take the transitional Authenticated state for an inconsistency and log off.
            this.IsLoggingOn = true;

            // When no timeout is given, the device timeout plus the one-second margin is used.
            response = ((IAuthenticatedServer) this.Server).LogOn (Channel, DriveNode, packet, timeoutMs ?? this.GetAuthenticationDataProcessTimeout (), cancellationToken);

            if (response == null || !response.IsOperationSuccessful || !response.UserAuthenticationState.HasValue)
            {
                this.Logger?.Warn ($"DriveBase.LogOff(): The log on procedure was unsuccessful on the drive channel {this.Channel}:{this.DriveNode}.");
                this.UpdateCachedUserAuthenticationState (AuthenticationState.Uninitialized);
                // The access level is dropped so the next read queries the device again.
                this.m_cachedUserAuthenticationUserAccessLevel = null;
            }
            else
            {
                this.UpdateCachedUserAuthenticationState (response.UserAuthenticationState.Value);
                // The access level comes from the response, with no extra device read.
                this.m_cachedUserAuthenticationUserAccessLevel = response.UserAccessLevel;
            }

            this.IsLoggingOn = false;

            return response;
        }


        /// <summary>
        /// Refreshes all the items of the user authentication.
        /// </summary>
        /// <returns>Flag indicating if the user authentication data could be refreshed or not.</returns>
        public bool RefreshUserAuthenticationData ()
        {
            if (!this.IsConnected)
                return false;

            var version = this.RefreshUserAuthenticationFeatureVersion ();
            var enabledState = this.RefreshUserAuthenticationFeatureEnabled ();
            // The version and the enabled state are both needed to interpret everything else. If
            // either is unknown, the whole cache is cleared and false is returned.
            if (!version.IsInitialized || !enabledState.IsInitialized ())
            {
                ClearUserAuthenticationData ();
                return false;
            }

            var authState = RefreshUserAuthenticationState ();
            // The log-on encryption method and salt are refreshed only while a log-on is still
            // possible, that is, the feature is implemented and no user is authenticated.
            if (version.IsImplemented && !authState.IsAuthenticated ())
            {
                if (this.RefreshUserAuthenticationLogOnDataEncryptionMethod ().IsEncryptionSaltRequired ())
                    RefreshUserAuthenticationLogOnDataEncryptionSalt ();
                else
                    this.m_cachedUserAuthenticationLogOnDataEncryptionSalt = null;
            }

            // The access level is refreshed last, because it depends on the enabled state read
            // above.
            RefreshUserAuthenticationAccessLevel ();
            return true;
        }

        /// <summary>
        /// Sends the shared secret data to the device.
        /// </summary>
        /// <param name="sharedSecret">Shared secret key to be included in the authentication data packet.</param>
        /// <returns>Operation result.</returns>
        public AuthenticationOperationErrorCode? SetSharedSecret (byte[] sharedSecret)
        {
            var packet = SharedSecretDataFactory.Create (this.UserAuthenticationSharedSecretEncryptionMethod, sharedSecret);
            var result = Server.SendAuthenticationSharedSecretData (Channel, DriveNode, packet);
            // A null result is logged the same way as an error code, and it is returned unchanged
            // to the caller.
            if (result == null || !result.Value.IsSuccess ())
            {
                Logger?.Warn ($"DriveBase.SetSharedSecret(): The shared secret data sending was unsuccessful on the device channel {Channel}:{DriveNode}; Error code = {result}");
            }
            return result;
        }

        // Protected Methods (13) 

        /// <summary>
        /// Resolves the authentication state of a viable <see cref="AuthenticationState"/> value.
        /// In case this value has no value, an <see cref="AuthenticationState.Uninitialized"/> value is returned.
        /// </summary>
        /// <param name="state">State of the authentication whose value needs to be resolved.</param>
        /// <returns>The value considering the default value for no-value status.</returns>
        protected static AuthenticationState ResolveAuthenticationState (AuthenticationState? state)
        {
            if (state.HasValue)
            {
                return state.Value;
            }

            return AuthenticationState.Uninitialized;
        }

        /// <summary>
        /// Cancels all the long lasting operations registered by the different modules with opened connection to this drive.
        /// Method guarantees all important callback invocations, so it can be used for log off related tasks.
        /// </summary>
        /// <param name="timeoutMs">Timeout applied to all the cancel operations.</param>
        /// <param name="callbackWhenFinished">Callback to be invoked when all the cancellations have been completed.
        /// If all the operations are successfully finished, the event argument "AllRequestsFinishedSuccessfully" will
        /// be true, being executed "ExecutedRequests" items the cancelled requests.</param>
        protected void CancelRegisteredLongLastingOperations (int timeoutMs, Action<EventedRequestsFinishedEventArgs> callbackWhenFinished)
        {
            // Without a resolver there is nothing to cancel. The callback still runs at once, with
            // a failure flag and an empty list, so log-off and notifications still happen.
            if (this.LogOnOffPrivilegeResolver == null)
            {
                callbackWhenFinished (new EventedRequestsFinishedEventArgs (false, new List<IEventedRequest> ()));
                return;
            }

            this.LogOnOffPrivilegeResolver.ExecuteCancelOperationsForDrive (this.Channel, this.DriveNode, args =>
            {
                this.Logger?.Debug ($"DriveBase.CancelRegisteredLongLastingOperations(): Cancel operations for the drive {this.Channel}:{this.DriveNode} finished. Requests defined as successful = {args.ExecutedRequests.Count}");

                if (!args.IsSuccess)
                {
                    this.Logger?.Warn ($"DriveBase.CancelRegisteredLongLastingOperations(): Cancel operations for the drive {this.Channel}:{this.DriveNode} failed.");
                }

                // The callback is invoked whether or not the cancellation succeeded. A failure is
                // only logged.
                callbackWhenFinished?.Invoke (args);
            }, timeoutMs);
        }

        /// <summary>
        /// Handles a notification which informs about a change in the internal status of the radius authentication feature.
        /// </summary>
        protected void HandleRadiusFeatureActiveStateChangeNotification ()
        {
            // Refresh first so that the notification carries the state just read from the device.
            this.RefreshUserAuthenticationData ();

            this.NotifyUserAuthenticationStateChanged (this.UserAuthenticationState);
        }

        /// <summary>
        /// Handles the authentication behavior when the device connection changes its state.
        /// </summary>
        /// <param name="isConnected">Flag to indicate is the connection is up or not.</param>
        protected void HandleUserAuthenticationStateOnConnectionStateChange (bool isConnected)
        {
            if (isConnected)
            {
                this.RefreshUserAuthenticationData ();
                Logger.Debug ($"DriveBase.HandleUserAuthenticationStateOnConnectionStateChange(): Authentication data refreshed for the device on channel {Channel}, node {DriveNode}.");
                return;
            }

            // Reading these while disconnected triggers no device access, so the decision uses the
            // values cached before the connection was lost. An unknown value counts as false.
            if (this.IsUserAuthenticationFeatureImplemented == true && this.IsUserAuthenticationFeatureEnabled == true)
            {
                ClearUserAuthenticationData ();
                Logger.Debug ($"DriveBase.HandleUserAuthenticationStateOnConnectionStateChange(): Connection lost to the device on channel {Channel}, node {DriveNode}. Authentication cache cleared.");
            }
            else
            {
                Logger.Debug ($"DriveBase.HandleUserAuthenticationStateOnConnectionStateChange(): The authentication feature is not implemented or not enabled on the device on channel {Channel}, node {DriveNode}.");
            }
        }

        /// <summary>
        /// Notifies that the state of the user authentication has been changed.
        /// </summary>
        /// <param name="newState">New state of the user authentication.</param>
        protected virtual void NotifyUserAuthenticationStateChanged (AuthenticationState? newState)
        {
            Action<EventedRequestsFinishedEventArgs> notificationTask = args =>
            {
                // Subscribers are checked when the callback runs, which may be after the
                // cancellation has finished, not when the notification was requested.
                if (this.m_userAuthenticationStateChanged == null)
                    return;

                // A null state is reported to subscribers as Unknown.
                var eventArgs = new UserAuthenticationStateChangedEventArgs (GetDriveInstance (), ResolveAuthenticationState (newState));
                this.m_userAuthenticationStateChanged (this, eventArgs);
            };

            // Only an authenticated state is announced at once. Any other state, including null
            // from a cleared cache, first cancels the registered long-lasting operations with a
            // 30000 ms timeout. Subscribers therefore never act on a lost session while old
            // requests are still running.
            if (newState.HasValue && newState.Value.IsAuthenticated ())
            {
                // Nothing special to do. Just finish the task.
                notificationTask (new EventedRequestsFinishedEventArgs (true, new List<IEventedRequest> ()));
            }
            else
            {
                // Before informing about any newly available data, ensure all the active threads are cancelled.
                CancelRegisteredLongLastingOperations (30000, notificationTask);
            }
        }

        /// <summary>
        /// Refreshes the radius based user access level allowed to the drive.
        /// </summary>
        /// <returns>The authentication user access level.</returns>
        protected AuthenticationUserAccessLevel RefreshUserAuthenticationAccessLevel ()
        {
            // The default is None: if the enabled state is still unknown, no access is granted.
            AuthenticationUserAccessLevel? accessLevel = AuthenticationUserAccessLevel.None;

            if (this.UserAuthenticationFeatureEnabled.IsInitialized ())
            {
                if (this.UserAuthenticationFeatureEnabled.IsEnabled ())
                {
                    accessLevel = this.Server.ReadUserAuthenticationUserAccessLevel (this.Channel, this.DriveNode);
                    if (accessLevel.HasValue == false)
                    {
                        this.Logger?.Warn ($"DriveBase.RefreshUserAuthenticationUserAccessLevel(): Operation failed on drive channel {this.Channel}:{this.DriveNode}. User access level defaulting to 'no read nor write access'.");
                        accessLevel = AuthenticationUserAccessLevel.None;
                    }
                }
                else
                {
                    // A disabled feature means no restriction, so full access is granted without
                    // reading from the device.
                    accessLevel = AuthenticationUserAccessLevel.Service;
                }
            }

            // accessLevel always holds a value at this point.
            this.m_cachedUserAuthenticationUserAccessLevel = accessLevel.Value;
            return this.m_cachedUserAuthenticationUserAccessLevel.Value;
        }

        /// <summary>
        /// Refreshes the radius feature active state from the device.
        /// </summary>
        /// <returns>Flag indicating the active state of the feature.</returns>
        protected AuthenticationFeatureEnabledState RefreshUserAuthenticationFeatureEnabled ()
        {
            AuthenticationFeatureEnabledState? feature = null;
            if (IsConnected)
            {
                // A firmware without support reports Disabled without a device read.
                if (this.IsUserAuthenticationSupported)
                    feature = this.Server.ReadUserAuthenticationFeatureEnabled (this.Channel, this.DriveNode);
                else
                    feature = new AuthenticationFeatureEnabledState?(AuthenticationFeatureEnabledState.Disabled);
            }

            if (!feature.HasValue)
            {
                this.Logger?.Warn ($"DriveBase.RefreshUserAuthenticationFeatureEnabled(): Operation failed on drive channel {this.Channel}:{this.DriveNode}. Active state defaulting to unknown.");
                // A failed read is cached as Unknown, which stays uninitialized. The next property
                // access while connected therefore retries the read.
                feature = AuthenticationFeatureEnabledState.Unknown;
            }

            m_cachedUserAuthenticationFeatureEnabled = new AuthenticationFeatureEnabledState?(feature.Value);
            return m_cachedUserAuthenticationFeatureEnabled.Value;
        }

        /// <summary>
        /// Refreshes the authentication feature version number.
        /// </summary>
        /// <returns>Value corresponding to the radius authentication feature version number.</returns>
        protected AuthenticationFeatureVersion RefreshUserAuthenticationFeatureVersion ()
        {
            AuthenticationFeatureVersion featureVersion = null;
            if (this.IsConnected)
            {
                if (this.IsUserAuthenticationSupported)
                    featureVersion = this.Server.ReadUserAuthenticationFeatureVersion (this.Channel, this.DriveNode);
                else
                    featureVersion = new AuthenticationFeatureVersion (0u);
            }

            if (featureVersion == null)
            {
                this.Logger?.Warn ($"DriveBase.RefreshUserAuthenticationFeatureVersion(): Operation failed on drive channel {this.Channel}:{this.DriveNode}. Feature version defaulting to 'unknown'.");
                // A failed read caches the unknown version, so the property getter retries the
                // read at its next access.
                featureVersion = (AuthenticationFeatureVersion) AuthenticationFeatureVersion.CreateUnknown ();
            }

            this.m_cachedUserAuthenticationFeatureVersion = featureVersion;
            return this.m_cachedUserAuthenticationFeatureVersion;
        }

        /// <summary>
        /// Refreshes the authentication log on data encryption method.
        /// </summary>
        /// <returns>Encryption method used to protect the data packed into authentication request buffers.</returns>
        protected AuthenticationEncryptionMethod RefreshUserAuthenticationLogOnDataEncryptionMethod ()
        {
            AuthenticationEncryptionMethod? encryptionMethod = null;
            if (this.IsConnected)
            {
                if (this.IsUserAuthenticationSupported)
                    encryptionMethod = this.Server.ReadUserAuthenticationLogOnDataEncryptionMethod (this.Channel, this.DriveNode);
                else
                    encryptionMethod = new AuthenticationEncryptionMethod?(AuthenticationEncryptionMethod.Uninitialized);
            }

            if (!encryptionMethod.HasValue)
            {
                this.Logger?.Warn ($"DriveBase.RefreshUserAuthenticationLogOnDataEncryptionMethod(): Operation failed on drive channel {this.Channel}:{this.DriveNode}. Encryption method defaulting to 'none'.");
                // A failed read falls back to Uninitialized, and that fallback is cached like a real value.
                encryptionMethod = new AuthenticationEncryptionMethod?(AuthenticationEncryptionMethod.Uninitialized);
            }

            this.m_cachedUserAuthenticationLogOnDataEncryptionMethod = new AuthenticationEncryptionMethod?(encryptionMethod.Value);
            return this.m_cachedUserAuthenticationLogOnDataEncryptionMethod.Value;
        }

        /// <summary>
        /// Refreshes the authentication log on data encryption salt mechanism.
        /// </summary>
        /// <returns>Salt bytes sequence used together with the configured encryption method.</returns>
        protected byte[] RefreshUserAuthenticationLogOnDataEncryptionSalt ()
        {
            // No connection check is made here. The server result is cached as it is, and a null
            // result leaves the getter free to try again.
            byte[] salt = this.Server.ReadUserAuthenticationLogOnDataEncryptionSalt (this.Channel, this.DriveNode);
            this.m_cachedUserAuthenticationLogOnDataEncryptionSalt = salt;
            return m_cachedUserAuthenticationLogOnDataEncryptionSalt;
        }

        /// <summary>
        /// Refreshes the authentication shared secret encryption method.
        /// </summary>
        /// <returns>Encryption method used to protect the shared secret packed into authentication request buffers.</returns>
        protected AuthenticationEncryptionMethod RefreshUserAuthenticationSharedSecretEncryptionMethod ()
        {
            AuthenticationEncryptionMethod? encryptionMethod = null;
            if (this.IsConnected)
            {
                if (this.IsUserAuthenticationSupported)
                    encryptionMethod = this.Server.ReadUserAuthenticationSharedSecretEncryptionMethod (this.Channel, this.DriveNode);
                else
                    encryptionMethod = new AuthenticationEncryptionMethod?(AuthenticationEncryptionMethod.Uninitialized);
            }

            if (!encryptionMethod.HasValue)
            {
                this.Logger?.Warn ($"DriveBase.RefreshUserAuthenticationSharedSecretEncryptionMethod(): Operation failed on drive channel {this.Channel}:{this.DriveNode}. Encryption method defaulting to 'none'.");
                encryptionMethod = new AuthenticationEncryptionMethod?(AuthenticationEncryptionMethod.Uninitialized);
            }

            this.m_cachedUserAuthenticationSharedSecretEncryptionMethod = new AuthenticationEncryptionMethod?(encryptionMethod.Value);
            return this.m_cachedUserAuthenticationSharedSecretEncryptionMethod.Value;
        }

        /// <summary>
        /// Refreshes the authentication shared secret encryption salt mechanism.
        /// </summary>
        /// <returns>Salt bytes sequence used together with the configured encryption method.</returns>
        protected byte[] RefreshUserAuthenticationSharedSecretEncryptionSalt ()
        {
            byte[] salt = this.Server.ReadUserAuthenticationSharedSecretEncryptionSalt (this.Channel, this.DriveNode);
            this.m_cachedUserAuthenticationSharedSecretEncryptionSalt = salt;
            return this.m_cachedUserAuthenticationSharedSecretEncryptionSalt;
        }

        /// <summary>
        /// Refreshes the authentication state.
        /// </summary>
        /// <returns>Authentication state.</returns>
        protected AuthenticationState RefreshUserAuthenticationState ()
        {
            AuthenticationState? authenticationState = null;
            // Reading the version property may itself trigger a version refresh.
            var featureVersion = this.UserAuthenticationFeatureVersion;

            if (this.IsConnected && featureVersion.IsInitialized)
            {
                // When the device does not implement the feature, there is nothing to log on to,
                // so the user is treated as authenticated.
                if (featureVersion.IsImplemented && this.IsUserAuthenticationSupported)
                    authenticationState = this.Server.ReadUserAuthenticationState (this.Channel, this.DriveNode);
                else
                    authenticationState = AuthenticationState.Authenticated;
            }

            // The device reports an authenticated user, but the local credential store may have no
            // credentials. In that case the device session is ended rather than kept.
            if (this.UserAuthenticationFeatureEnabled.IsEnabled () && authenticationState == AuthenticationState.Authenticated)
            {
                var storedTokensObject = UnityContainer.Resolve<IAuthenticationCredentialStore> ();
                // The IsLoggingOn and IsLoggingOff guards keep this check quiet during the log-on
                // and log-off sequences. Without them, the refresh that LogOff runs would get back
                // here and start another log-off.
                if (!this.IsLoggingOn && !storedTokensObject.IsAuthenticated && !this.IsLoggingOff)
                {
                    // Just sending a log off command after detecting inconsistency between the connected user and the saved credentials.
                    // This is the safest mechanism in order to avoid privilege escalation on monitoring actions (because knowing
                    //   the credentials is one requirement for using remote control communication).
                    this.Logger.Info ("DriveBase.RefreshUserAuthenticationState(): Inconsistency detected between the device authentication state and the stored credentials. Logging off.");
                    LogOff (30000, null);
                    // This returns whatever UserAuthenticationState yields after the log-off, not
                    // the Authenticated value read above. That value is never cached here.
                    return this.UserAuthenticationState;
                }
            }

            AuthenticationState result = AuthenticationState.Uninitialized;
            // A failed read leaves the cached state as it was and returns Unknown.
            if (authenticationState.HasValue)
            {
                result = authenticationState.Value;
                this.UpdateCachedUserAuthenticationState (result);
            }
            else
            {
                this.Logger?.Warn ($"DriveBase.RefreshUserAuthenticationState(): Operation failed on drive channel {this.Channel}:{this.DriveNode}. Authentication state defaulting to 'unknown'.");
            }

            return result;
        }
        #endregion  // Methods 

        /// <summary>
        /// Stores the state and notifies only when it differs from the cached one. Repeating the
        /// same state, such as Unknown after two failed log-ons in a row, raises no event.
        /// </summary>
        private void UpdateCachedUserAuthenticationState (AuthenticationState newState)
        {
            // Comparing a nullable with a value is false while nothing is cached, so the first
            // state ever stored always counts as a change and raises a notification.
            bool isUnchanged = this.m_cachedUserAuthenticationState == newState;
            this.m_cachedUserAuthenticationState = new AuthenticationState?(newState);
            if (isUnchanged)
                return;
            this.NotifyUserAuthenticationStateChanged(this.m_cachedUserAuthenticationState);
        }
    }
}
