/*
 * Holds the logic shared by the OPC server wrappers: drive lookup, read and write access checks,
 * authentication reads, and the entry points for log-on and log-off. Every single-value read goes
 * through ReadValue, which checks read privilege with the resolver and then calls the derived
 * ReadValues. Each authentication reader turns the returned boxed ushort into an enum or returns
 * null. Writes go through WriteValue, which checks write privilege before calling WriteValues.
 * Every drive lookup scans the list from GetDrives and takes the first match. Dispose releases the
 * event that LogOnLogOff waits on, so no log-on or log-off may run after it.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Utils;
using Unity;
using System;
using System.Linq;
using System.Threading;

namespace Core.Modules.OpcServer.Wrapper
{
    public abstract partial class ServerBase : IRadiusAuthenticatedServer, IAuthenticatedServer, IDisposable
    {
        #region Methods

        /// <summary>
        /// Creates the privilege resolver with GetDrive as its drive lookup. It also creates the
        /// wait event unsignaled, so LogOnLogOff starts from a known state.
        /// </summary>
        protected ServerBase(IUnityContainer unityContainer, ICustomLogger logger)
        {
            this.itemReadWritePrivilegeResolver = new OpcItemReadWritePrivilegeResolver(this.GetDrive);
            this.logger = logger;
            this.authenticationDataProcessSync = new ManualResetEventSlim(false);
            this.unityContainer = unityContainer;
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Runtime type name of the derived server, used to tag log messages.
        /// </summary>
        public string ServerType { get { return this.GetType().Name; } }

        protected ICustomLogger Logger
        {
            get { return this.logger; }
        }

        protected IUnityContainer UnityContainer
        {
            get { return this.unityContainer; }
        }

        #endregion Properties

        #region IServer Members

        #region Public Methods

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Returns Unknown when the read is denied, when it yields null or a value that is not a
        /// boxed ushort, or when it throws; the exception is logged, not rethrown. LogOnLogOff's
        /// poll loop only stops early on NotProcessing, so Unknown keeps it polling until the
        /// deadline.
        /// </summary>
        public virtual AuthenticationDataProcessState GetAuthenticationDataProcessState(int channel, int driveNode)
        {
            string authenticationProcessStateOpcAddress = OpcAddresses.OpcAddress.CreateString(channel, driveNode, OpcAddresses.OpcAddress.UserAuthenticationProcessState);
            AuthenticationDataProcessState processState = AuthenticationDataProcessState.Unknown;

            try
            {
                var val = this.ReadValue(authenticationProcessStateOpcAddress);
                Logger.Debug(nameof(GetAuthenticationDataProcessState) + "[" + this.ServerType + "] [" + authenticationProcessStateOpcAddress + "]: " + (val == null ? "null" : val.ToString() + " (" + val.GetType()?.ToString() + ")"));
                // The as ushort? test fails for any other boxed numeric type, such as int, so
                // those values also leave the result at Unknown.
                ushort? uVal = val as ushort?;
                if (uVal != null)
                    processState = (AuthenticationDataProcessState)uVal;
            }
            catch (Exception e)
            {
                Logger.Warn(nameof(GetAuthenticationDataProcessState) + "[" + authenticationProcessStateOpcAddress + "] for " + this.ServerType + ": " + e.Message);
            }
            return processState;
        }

        /// <summary>
        /// On false, timeoutMs keeps the value the caller passed in; on true it holds the drive's
        /// value. The read must come back as a boxed uint, so a ushort or an int fails the test and
        /// the method reports false.
        /// </summary>
        public virtual bool GetAuthenticationDataProcessTimeout(int channel, int driveNode, ref int timeoutMs)
        {
            uint? timeout = this.ReadValue(OpcAddresses.OpcAddress.CreateString(channel, driveNode, OpcAddresses.OpcAddress.UserAuthenticationProcessTimeout)) as uint?;

            if (timeout == null)
            {
                this.Logger.Debug(nameof(GetAuthenticationDataProcessTimeout) + ": Request timed out");
                return false;
            }

            timeoutMs = (int)timeout.Value;
            return true;
        }

        /// <summary>
        /// Null entries in the list are skipped, and if two drives share a channel and node, the
        /// first in list order wins. A null list gives null.
        /// </summary>
        public IDeviceDrive GetDrive(int channel, int driveNode)
        {
            var drives = this.GetDrives();
            if (drives == null)
                return null;

            return drives.FirstOrDefault(d => d != null && d.Channel == channel && d.DriveNode == driveNode);
        }

        /// <summary>
        /// The name match is ordinal, so it compares character for character and is case-sensitive.
        /// An unknown name is logged at Info and gives null.
        /// </summary>
        public virtual IDriveParameterSource GetParameterSource(string driveName)
        {
            IDeviceDrive drive = this.GetDriveByName(driveName);
            if (drive != null)
                return drive.GetParameterSource();

            this.Logger.Info($"GetParameterSource for driveName '{driveName}' not found.");
            return null;
        }

        /// <summary>
        /// Any exception from the lookup or from the drive's GetParameterSource is caught and
        /// turned into null. The log entry names the channel and node but not the exception.
        /// </summary>
        public virtual IDriveParameterSource GetParameterSource(int channel, int driveNode)
        {
            IDriveParameterSource drive;
            try
            {
                var driveOp = this.GetDrive(channel, driveNode);

                if (driveOp == null)
                {
                    this.Logger.Info($"GetParameterSource({channel}, { driveNode}) not found");
                    drive = null;
                }
                else
                {
                    drive = driveOp.GetParameterSource();
                }
            }
            catch
            {
                this.Logger.Error($"{nameof(GetParameterSource)}({channel}, {driveNode})");

                drive = null;
            }

            return drive;
        }

        /// <summary>
        /// Returns null, with a warning, both when no drive has the address and when the drive has
        /// no parameter source.
        /// </summary>
        public virtual ParameterViewModel GetParameterViewModel(string driveAddress, int group, int index)
        {
            IDeviceDrive drive = this.GetDriveByAddress(driveAddress);
            if (drive != null)
            {
                IDriveParameterSource driveParameterSource = drive.GetParameterSource();
                if (driveParameterSource != null)
                    return driveParameterSource.GetParameterViewModel(group, index);
            }

            this.logger.Warn($"{nameof(GetParameterViewModel)}: Drive for address {driveAddress}, group {group} and index {index} not found");
            return null;
        }

        /// <summary>
        /// Uses the same lookup as GetParameterViewModel, but passes the drive address on to the
        /// parameter source's single-parameter call.
        /// </summary>
        public virtual ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index)
        {
            IDeviceDrive drive = this.GetDriveByAddress(driveAddress);
            if (drive != null)
            {
                IDriveParameterSource driveParameterSource = drive.GetParameterSource();
                if (driveParameterSource != null)
                    return driveParameterSource.GetParameterViewModelSingle(driveAddress, group, index);
            }

            this.logger.Warn($"{nameof(GetParameterViewModelSingle)}: Drive for address {driveAddress}, group {group} and index {index} not found");
            return null;
        }

        /// <summary>
        /// All four privilege checks delegate to the resolver created in the constructor.
        /// </summary>
        public bool IsAllowedToRead(string opcAddress)
        {
            return this.itemReadWritePrivilegeResolver.IsAllowedToRead(opcAddress);
        }

        public bool IsAllowedToRead(int driveChannel, int driveNode, string opcItemName)
        {
            return this.itemReadWritePrivilegeResolver.IsAllowedToRead(driveChannel, driveNode, opcItemName);
        }

        public bool IsAllowedToWrite(string opcAddress)
        {
            return this.itemReadWritePrivilegeResolver.IsAllowedToWrite(opcAddress);
        }

        public bool IsAllowedToWrite(int driveChannel, int driveNode, string opcItemName)
        {
            return this.itemReadWritePrivilegeResolver.IsAllowedToWrite(driveChannel, driveNode, opcItemName);
        }

        /// <summary>
        /// An unknown channel and node count as not authenticated.
        /// </summary>
        public virtual bool IsUserAuthenticated(int channel, int driveNode)
        {
            var drive = this.GetDrive(channel, driveNode);
            if (drive == null)
                return false;

            return drive.IsUserAuthenticated;
        }

        /// <summary>
        /// LogOff and LogOn share LogOnLogOff; only the payload differs, and the drive decides what
        /// it means.
        /// </summary>
        public virtual AuthenticationDataResponse LogOff(int channel, int driveNode, byte[] logOffData, int timeoutMs, CancellationToken? cancellationToken)
        {
            return this.LogOnLogOff(channel, driveNode, logOffData, timeoutMs, cancellationToken);
        }

        public virtual AuthenticationDataResponse LogOn(int channel, int driveNode, byte[] logOnData, int timeoutMs, CancellationToken? cancellationToken)
        {
            return this.LogOnLogOff(channel, driveNode, logOnData, timeoutMs, cancellationToken);
        }
        /// <summary>
        /// Follows the same pattern as the other readers: it returns null when the read is denied,
        /// is empty, is not a boxed ushort, or throws. Unlike most of them it uses Logger?., so a
        /// null logger is skipped here instead of throwing.
        /// </summary>
        public AuthenticationFeatureEnabledState? ReadUserAuthenticationFeatureEnabled(int channel, int driveNode)
        {
            string opcAddress = Wrapper.OpcAddresses.OpcAddress.CreateString(channel, driveNode, Wrapper.OpcAddresses.OpcAddress.UserAuthenticationFeatureEnabled);
            AuthenticationFeatureEnabledState? result = default;
            try
            {
                var val = this.ReadValue(opcAddress);
                this.Logger?.Debug(nameof(ReadUserAuthenticationFeatureEnabled) + "[" + this.ServerType + "] [" + opcAddress + "]: " + (val == null ? "null" : val.ToString() + " (" + val.GetType()?.ToString() + ")"));
                ushort? uVal = val as ushort?;
                if (uVal != null)
                    result = (AuthenticationFeatureEnabledState)uVal;
            }
            catch (Exception e)
            {
                this.Logger?.Warn(nameof(ReadUserAuthenticationFeatureEnabled) + "[" + opcAddress + "] for " + this.ServerType + ": " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// The drive's 16-bit value is widened to uint before the version is constructed. A missing
        /// or non-ushort value returns a null reference, not an empty version.
        /// </summary>
        public AuthenticationFeatureVersion ReadUserAuthenticationFeatureVersion(int channel, int driveNode)
        {
            string featureVersionOpcAddress = OpcAddresses.OpcAddress.CreateString(channel, driveNode, OpcAddresses.OpcAddress.UserAuthenticationFeatureVersion);
            AuthenticationFeatureVersion result = null;

            try
            {
                var val = this.ReadValue(featureVersionOpcAddress);
                this.Logger?.Debug(nameof(ReadUserAuthenticationFeatureVersion) + "[" + this.ServerType + "] [" + featureVersionOpcAddress + "]: " + (val == null ? "null" : val.ToString() + " (" + val.GetType()?.ToString() + ")"));
                ushort? uVal16 = val as ushort?;
                uint? uVal = uVal16 != null ? (uint?)uVal16.Value : null;
                if (uVal != null)
                    result = new AuthenticationFeatureVersion(uVal.Value);
            }
            catch (Exception e)
            {
                this.Logger?.Warn(nameof(ReadUserAuthenticationFeatureVersion) + "[" + featureVersionOpcAddress + "] for " + this.ServerType + ": " + e.Message);
            }
            return result;
        }
        public AuthenticationEncryptionMethod? ReadUserAuthenticationLogOnDataEncryptionMethod(int channel, int driveNode)
        {
            string opcAddress = Wrapper.OpcAddresses.OpcAddress.CreateString(channel, driveNode, Wrapper.OpcAddresses.OpcAddress.UserAuthenticationLogOnDataEncryptionMethod);
            AuthenticationEncryptionMethod? result = default;
            try
            {
                var val = this.ReadValue(opcAddress);
                this.Logger.Debug(nameof(ReadUserAuthenticationLogOnDataEncryptionMethod) + "[" + this.ServerType + "] [" + opcAddress + "]: " + (val == null ? "null" : val.ToString() + " (" + val.GetType()?.ToString() + ")"));
                ushort? uVal = val as ushort?;
                if (uVal != null)
                    result = (AuthenticationEncryptionMethod)uVal;
            }
            catch (Exception e)
            {
                this.Logger.Warn(nameof(ReadUserAuthenticationLogOnDataEncryptionMethod) + "[" + opcAddress + "] for " + this.ServerType + ": " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// LogOnLogOff falls back to DriveCommunicationError when this returns null.
        /// </summary>
        public AuthenticationOperationErrorCode? ReadUserAuthenticationOperationErrorCode(int channel, int driveNode)
        {
            string opcAddress = Wrapper.OpcAddresses.OpcAddress.CreateString(channel, driveNode, Wrapper.OpcAddresses.OpcAddress.UserAuthenticationOperationErrorCode);
            AuthenticationOperationErrorCode? result = default;
            try
            {
                var val = this.ReadValue(opcAddress);
                this.Logger.Debug(nameof(ReadUserAuthenticationOperationErrorCode) + "[" + this.ServerType + "] [" + opcAddress + "]: " + (val == null ? "null" : val.ToString() + " (" + val.GetType()?.ToString() + ")"));
                ushort? uVal = val as ushort?;
                if (uVal != null)
                    result = (AuthenticationOperationErrorCode)uVal;
            }
            catch (Exception e)
            {
                this.Logger.Warn(nameof(ReadUserAuthenticationOperationErrorCode) + "[" + opcAddress + "] for " + this.ServerType + ": " + e.Message);
            }
            return result;
        }

        public AuthenticationEncryptionMethod? ReadUserAuthenticationSharedSecretEncryptionMethod(int channel, int driveNode)
        {
            string opcAddress = Wrapper.OpcAddresses.OpcAddress.CreateString(channel, driveNode, Wrapper.OpcAddresses.OpcAddress.UserAuthenticationSharedSecretEncryptionMethod);
            AuthenticationEncryptionMethod? result = default;
            try
            {
                var val = this.ReadValue(opcAddress);
                this.Logger.Debug(nameof(ReadUserAuthenticationSharedSecretEncryptionMethod) + "[" + this.ServerType + "] [" + opcAddress + "]: " + (val == null ? "null" : val.ToString() + " (" + val.GetType()?.ToString() + ")"));
                ushort? uVal = val as ushort?;
                if (uVal != null)
                    result = (AuthenticationEncryptionMethod)uVal;
            }
            catch (Exception e)
            {
                this.Logger.Warn(nameof(ReadUserAuthenticationSharedSecretEncryptionMethod) + "[" + opcAddress + "] for " + this.ServerType + ": " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// LogOnLogOff reads this after the process ends and falls back to Uninitialized on null.
        /// </summary>
        public AuthenticationState? ReadUserAuthenticationState(int channel, int driveNode)
        {
            string opcAddress = Wrapper.OpcAddresses.OpcAddress.CreateString(channel, driveNode, Wrapper.OpcAddresses.OpcAddress.UserAuthenticationState);
            AuthenticationState? result = default;
            try
            {
                var val = this.ReadValue(opcAddress);
                this.Logger.Debug(nameof(ReadUserAuthenticationState) + "[" + this.ServerType + "] [" + opcAddress + "]: " + (val == null ? "null" : val.ToString() + " (" + val.GetType()?.ToString() + ")"));
                ushort? uVal = val as ushort?;
                if (uVal != null)
                    result = (AuthenticationState)uVal;
            }
            catch (Exception e)
            {
                this.Logger.Warn(nameof(ReadUserAuthenticationState) + "[" + opcAddress + "] for " + this.ServerType + ": " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// LogOnLogOff maps null to the enum's default value through GetValueOrDefault.
        /// </summary>
        public AuthenticationUserAccessLevel? ReadUserAuthenticationUserAccessLevel(int channel, int driveNode)
        {
            string opcAddress = Wrapper.OpcAddresses.OpcAddress.CreateString(channel, driveNode, Wrapper.OpcAddresses.OpcAddress.UserAuthenticationUserAccessLevel);
            AuthenticationUserAccessLevel? result = default;
            try
            {
                var val = this.ReadValue(opcAddress);
                this.Logger.Debug(nameof(ReadUserAuthenticationUserAccessLevel) + "[" + this.ServerType + "] [" + opcAddress + "]: " + (val == null ? "null" : val.ToString() + " (" + val.GetType()?.ToString() + ")"));
                ushort? uVal = val as ushort?;
                if (uVal != null)
                    result = (AuthenticationUserAccessLevel)uVal;
            }
            catch (Exception e)
            {
                this.Logger.Warn(nameof(ReadUserAuthenticationUserAccessLevel) + "[" + opcAddress + "] for " + this.ServerType + ": " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// A denied read returns null, just like a missing value, so callers cannot tell the two
        /// apart; only the log shows a warning for the denial. Reads go through ReadValues with
        /// cache set to false.
        /// </summary>
        public object ReadValue(string opcAddress)
        {
            if (!this.IsAllowedToRead(opcAddress))
            {
                this.logger.Warn($"{nameof(ReadValue)}: Unable to read \"{opcAddress}\": access denied");
                return null;
            }

            object[] results = this.ReadValues(new string[] { opcAddress }, false);
            if (results == null)
                return null;

            return results[0];
        }

        /// <summary>
        /// Both polling calls pass straight to ItemValueUpdater, which must have been assigned
        /// first.
        /// </summary>
        public void ResumePollingItems(int channel, int driveNode)
        {
            this.ItemValueUpdater.ResumePollingItems(channel, driveNode);
        }

        public void StopPollingItems(int channel, int driveNode)
        {
            this.ItemValueUpdater.StopPollingItems(channel, driveNode);
        }

        /// <summary>
        /// A denied write returns Failed with actualValue null and never reaches WriteValues.
        /// Otherwise a WriteValues result of 0 means Success, and any other result, for example 1,
        /// gives Failed. actualValue is null when the returned array is empty.
        /// </summary>
        public virtual ParameterWriteResult WriteValue(IDataItem item, object value, out object actualValue)
        {
            string opcAddress = item.OpcAddress;

            if (!this.IsAllowedToWrite(opcAddress))
            {
                this.logger.Warn(nameof(WriteValue) + ": Unable to write item: access denied");
                actualValue = null;
                return ParameterWriteResult.Failed;
            }

            var result = this.WriteValues(new string[] { opcAddress }, new object[] { value }, out object[] actualValues);

            actualValue = actualValues.Length > 0 ? actualValues[0] : null;

            if (result == 0)
                return ParameterWriteResult.Success;

            return ParameterWriteResult.Failed;
        }
        #endregion Public Methods

        /// <summary>
        /// The disposed flag makes repeat calls do nothing. The wait event is disposed and cleared
        /// only when the call comes from Dispose(), so LogOn and LogOff must not run afterward.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
                return;

            if (disposing)
            {
                this.authenticationDataProcessSync.Dispose();
                this.authenticationDataProcessSync = null;
            }

            this.disposed = true;
        }

        /// <summary>
        /// Ignores null args and events without a drive. When the user is no longer authenticated
        /// and the monitor from InstanceContainer is running, the monitor is stopped before
        /// subscribers are notified. The event is raised in every other case as well.
        /// </summary>
        protected virtual void DriveUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs args)
        {
            if (args == null || !args.IsDriveDefined)
                return;

            IBaseDrive drive = args.Drive;
            // An empty item name gives an address string that identifies just the drive, used only
            // for logging.
            string driveIdentification = OpcAddresses.OpcAddress.CreateString(drive.Channel, drive.DriveNode, string.Empty);

            this.Logger.Debug($"{this.ServerType}: '{driveIdentification}' UserAuthenticationState: {args.UserAuthenticationState.ToString()}");

            if (!args.IsUserAuthenticated)
            {
                IMonitorModuleInstance monitor = InstanceContainer.MonitorModuleInstance;
                if (monitor != null && monitor.IsMonitorRunning)
                {
                    this.Logger.Debug(this.ServerType + ": args not defined");
                    monitor.StopMonitor();
                }
            }

            UserAuthenticationStateChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Matches the address with ordinal string equality and returns the first non-null drive
        /// that matches.
        /// </summary>
        protected IDeviceDrive GetDriveByAddress(string driveAddress)
        {
            var drives = this.GetDrives();
            if (drives == null)
                return null;

            return drives.FirstOrDefault(d => d != null && d.GetDriveAddress() == driveAddress);
        }

        protected IDeviceDrive GetDriveByName(string driveName)
        {
            var drives = this.GetDrives();
            if (drives == null)
                return null;

            return drives.FirstOrDefault(d => d != null && string.Equals(d.Name, driveName, StringComparison.Ordinal));
        }

        #endregion IServer Members

        #region Fields

        /// <summary>
        /// Built once in the constructor and used by all four IsAllowed checks, and so by every
        /// ReadValue and WriteValue.
        /// </summary>
        private readonly OpcItemReadWritePrivilegeResolver itemReadWritePrivilegeResolver;
        private bool disposed;
        /// <summary>
        /// Shared by all LogOnLogOff calls; it is not readonly because Dispose sets it to null.
        /// </summary>
        private ManualResetEventSlim authenticationDataProcessSync;

        #endregion Fields
    }
}
