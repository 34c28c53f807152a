/*
 * Mirrors one user set of a drive onto a virtual drive that the virtual user sets manager
 * supplies, looked up by the master source's identifier and this object's user set index.
 * Initialize must succeed first: it fetches the virtual parameter source and sets IsInitialized,
 * which LoadParameters(int), ClearParameters and LoadUserSets(int) check before doing anything.
 * Parameter view models are cached per group in a shared list, and the whole list is cleared
 * whenever the virtual source raises ParametersChanged. LoadUserSets and LoadUserSetsFromVirtual
 * copy user set files onto the virtual drive and finish with Init, which selects the user set and
 * waits for the reload event. SaveUserSets goes the other way: it has the virtual drive save the
 * set, then writes both user set files to the master.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Events;
using System.Threading;
using Core.Interfaces;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Derived classes supply the parameterless LoadParameters and
    /// TransferFilesFromMasterToVirtual. Everything else, including the order of the copy and save
    /// steps, is shared here.
    /// </summary>
    internal abstract class BaseUserSetParametersSource : IUserSetParametersSource, IDisposable
    {
        /// <summary>
        /// Number of write attempts per file that WriteUserset(IDeviceDrive) passes to
        /// WriteFileToVirtualDrive.
        /// </summary>
        protected const UInt32 userSetCopyTrials = 3;
        private bool disposed = false;
        /// <summary>
        /// Filled by GetUnsupportedGroups on its first call and never refreshed for the rest of
        /// this object's life.
        /// </summary>
        private List<int> unsupportedGroups;
        /// <summary>
        /// Maps a group index to the parameter indices excluded in that group. IsSupportedParameter
        /// builds it once, on its first call.
        /// </summary>
        private Dictionary<int, HashSet<int>> notSupportedParameters;
        private IDriveParameterSource virtualDriveParameterSource;
        /// <summary>
        /// Backing delegate for ConnectionChanged. OnDriveParameterSource_ConnectionChanged raises
        /// it, and Dispose sets it to null.
        /// </summary>
        private EventHandler<ConnectionChangedEventArgs> connectionChanged;
        private bool isInitialized;
        private readonly int userSetIndex;
        private readonly IUserSetsConfigurationReader configurationReader;
        private readonly ICustomLogger logger;
        private IMasterParametersSource masterParametersSource;
        /// <summary>
        /// Cache of validated view models for every group loaded so far. GetParameters filters it
        /// by group, and a ParametersChanged event empties it.
        /// </summary>
        private readonly List<ParameterViewModel> parameters;
        private readonly IDriveFileSystem virtualDriveFileSystem;
        private readonly IVirtualUserSetsManager virtualUserSetsManager;

        public event EventHandler<ConnectionChangedEventArgs> ConnectionChanged
        { add { connectionChanged += value; } remove { connectionChanged -= value; } }
        public bool IsInitialized { get { return isInitialized; } protected set { isInitialized = value; } }
        public int UserSetIndex => userSetIndex;
        protected IUserSetsConfigurationReader ConfigurationReader => configurationReader;
        /// <summary>
        /// Recomputed from the configuration on every access, so it always follows the current
        /// UserSetIndex mapping.
        /// </summary>
        protected string ExternalUserSetFileName => ConfigurationReader.GetExternalUserSetFileName(UserSetIndex);
        protected ICustomLogger Logger => logger;
        protected IMasterParametersSource MasterParametersSource { get => masterParametersSource; private set => masterParametersSource = value; }
        protected List<ParameterViewModel> Parameters => parameters;
        protected string UserSetFileName => ConfigurationReader.GetUserSetFileName(UserSetIndex);
        protected IDriveFileSystem VirtualDriveFileSystem => virtualDriveFileSystem;

        /// <summary>
        /// The getter fetches the source from the manager whenever the field is null, so after a
        /// shutdown or Dispose the next read fetches it again. The setter moves the
        /// ConnectionChanged subscription to the new value.
        /// </summary>
        protected IDriveParameterSource VirtualDriveParameterSource
        {
            get
            {
                // Assigns through the setter rather than the field so that the newly fetched
                // source gets the event subscription.
                if (virtualDriveParameterSource is null)
                    VirtualDriveParameterSource = (IDriveParameterSource)VirtualUserSetsManager.GetParameterSource(MasterParametersSource.Identifier, UserSetIndex);

                return virtualDriveParameterSource;
            }
            set
            {
                // Unsubscribing first means only the current source can clear the cache or forward
                // events. Reassigning the same instance also leaves exactly one subscription.
                if (virtualDriveParameterSource != null)
                    virtualDriveParameterSource.ConnectionChanged -= OnDriveParameterSource_ConnectionChanged;

                virtualDriveParameterSource = value;

                if (virtualDriveParameterSource != null)
                    virtualDriveParameterSource.ConnectionChanged += OnDriveParameterSource_ConnectionChanged;
            }
        }

        protected IVirtualUserSetsManager VirtualUserSetsManager => virtualUserSetsManager;

        protected BaseUserSetParametersSource(IMasterParametersSource masterParametersSource,
            IDriveFileSystem virtualDriveFileSystem,
            IVirtualUserSetsManager virtualUserSetsManager,
            IUserSetsConfigurationReader configurationReader,
            ICustomLogger logger,
            int userSetIndex)
        {
            this.MasterParametersSource = masterParametersSource;
            this.virtualDriveFileSystem = virtualDriveFileSystem;
            this.virtualUserSetsManager = virtualUserSetsManager;
            this.userSetIndex = userSetIndex;

            this.configurationReader = configurationReader;
            this.logger = logger;

            this.parameters = new List<ParameterViewModel>();

            // Points the virtual file system at the manager's user set server. When either
            // argument is null, no server is set here.
            if (virtualDriveFileSystem != null && virtualUserSetsManager != null)
                this.virtualDriveFileSystem.SetServer(virtualUserSetsManager.UserSetServer);
        }

        /// <summary>
        /// Implemented by derived classes. Nothing in this class calls it.
        /// </summary>
        public abstract bool LoadParameters();

        /// <summary>
        /// Passes null drive properties to the configuration reader when there is no master source.
        /// The first result is kept for all later calls.
        /// </summary>
        private List<int> GetUnsupportedGroups()
        {
            if (unsupportedGroups is null)
                unsupportedGroups = ConfigurationReader.GetUnsupportedGroups(MasterParametersSource?.DriveProperties);

            return unsupportedGroups;
        }

        /// <summary>
        /// Clears the group on the virtual source. The local cache is emptied only if the group
        /// then reports zero parameters.
        /// </summary>
        public void ClearParameters(int groupIndex)
        {
            Logger.Info($"{nameof(groupIndex)}: {groupIndex}");

            if (!IsInitialized)
            {
                Logger.Info($"{Constants.MsgAccessInInvalidStateOf} UserSet index: {UserSetIndex}");
                return;
            }

            // This is also true when no virtual source can be obtained, because the
            // null-conditional yields null.
            if (VirtualDriveParameterSource?.GroupList is null)
            {
                Logger.Info($"{Constants.MsgEvenIfInvalidStateInitialize} {VirtualDriveParameterSource}");
                return;
            }

            var group = VirtualDriveParameterSource?.GroupList?.FirstOrDefault(x => x.Index == groupIndex);
            if (group is null)
            {
                // Only for the log message: uses the drive address, or the original file name when
                // the address is empty.
                string revisionName = string.IsNullOrEmpty(VirtualDriveParameterSource.DriveProperties.Address) ?
                    VirtualDriveParameterSource.DriveProperties.OrginalFileName :
                    VirtualDriveParameterSource.DriveProperties.Address;

                Logger.Info($"SetToDefault: {Constants.MsgGroupIsNotSupportedByDriveIndex} {groupIndex}, revisionName: {revisionName}");
                return;
            }

            group.ClearParameters();

            if (group.ParameterList.Count != 0)
            {
                Logger.Info($"Parameters in group index {groupIndex} were not cleared");
                return;
            }

            // Empties the whole cache, not just this group's entries, so other groups must be
            // loaded again.
            Parameters?.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching the cache. It is empty if
        /// the group has not been loaded yet, and this call does not load it.
        /// </summary>
        public List<ParameterViewModel> GetParameters(int groupIndex)
        {
            return Parameters.Where(x => x.Group == groupIndex).ToList();
        }

        /// <summary>
        /// IsInitialized is reset to false before anything else, so a failed re-initialization
        /// leaves the object unusable until a later call succeeds. Any exception is logged and
        /// swallowed.
        /// </summary>
        public void Initialize(bool onlySaved)
        {
            try
            {
                Logger.Info($"{nameof(onlySaved)}: {onlySaved}");

                IsInitialized = false;

                Logger.Info($"{Constants.MsgInitializingFor} UserSetIndex: {UserSetIndex}, driveProperties: {MasterParametersSource}");

                // With onlySaved set, an empty external user set on the master stops
                // initialization and leaves IsInitialized false.
                if (onlySaved && MasterParametersSource.IsUserSetEmpty(ExternalUserSetFileName))
                {
                    Logger.Info(Constants.MsgCannotInitalizeUserSetsApp);
                    return;
                }

                // Fetching explicitly, rather than relying on the lazy getter, replaces any source
                // kept from an earlier initialization.
                VirtualDriveParameterSource = (IDriveParameterSource)VirtualUserSetsManager.GetParameterSource(
                    MasterParametersSource.Identifier, UserSetIndex);

                // Reading the property here runs the getter, which asks the manager once more
                // before initialization is given up.
                if (VirtualDriveParameterSource is null)
                {
                    Logger.Info($"{Constants.MsgVirtualDriveParameterSourceNotCreatedOrAvailable} ID: {MasterParametersSource.Identifier}, user set index: {UserSetIndex}");
                    return;
                }

                IsInitialized = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                IsInitialized = false;
            }
        }

        /// <summary>
        /// Checks run in this order: initialized, source available, group not configured as
        /// unsupported, group present on the drive, group loadable. Only then are the group's
        /// parameters added to the cache.
        /// </summary>
        public void LoadParameters(int groupIndex)
        {
            Logger.Info($"{nameof(groupIndex)}: {groupIndex}");

            if (!IsInitialized)
            {
                Logger.Info($"{Constants.MsgAccessInInvalidStateOf} UserSet index: {UserSetIndex}");
                return;
            }

            if (VirtualDriveParameterSource?.GroupList is null)
            {
                Logger.Info($"{Constants.MsgEvenIfInvalidStateInitialize} {VirtualDriveParameterSource}");
                return;
            }

            if (GetUnsupportedGroups().Contains(groupIndex))
            {
                Logger.Info($"Unsupported group index {groupIndex}");
                return;
            }

            var group = VirtualDriveParameterSource?.GroupList?.FirstOrDefault(x => x.Index == groupIndex);
            if (group is null)
            {
                string revisionName = string.IsNullOrEmpty(VirtualDriveParameterSource.DriveProperties.Address) ?
                    VirtualDriveParameterSource.DriveProperties.OrginalFileName :
                    VirtualDriveParameterSource.DriveProperties.Address;

                Logger.Info($"LoadParameters: {Constants.MsgGroupIsNotSupportedByDriveIndex} {groupIndex}, revisionName: {revisionName}");
                return;
            }

            // A failed load is tolerated as long as the group still has parameters, for example
            // from an earlier load.
            bool loaded = group.LoadParameters(false);
            if (!loaded && group.ParameterList.Count == 0)
            {
                Logger.Info($"{Constants.MsgUnableToLoadParameterGroupFromDrive} {groupIndex}");
                return;
            }

            // If any entry for this group is already cached, building is skipped so the same view
            // models are not added twice. After a ParametersChanged event the cache is empty, and
            // the group is rebuilt.
            if (Parameters.Count(x => x.Group == groupIndex) > 0)
            {
                Logger.Info($"Loaded parameters group {groupIndex} from cache");
                return;
            }

            BuildParameters(group);
        }

        /// <summary>
        /// Reloads this object's own user set.
        /// </summary>
        public bool LoadUserSets()
        {
            return LoadUserSets(UserSetIndex);
        }

        /// <summary>
        /// Transfers files from the master through the derived class, then activates the user set
        /// with Init. Exceptions are not caught here, but the finally block still turns reload
        /// messages back on.
        /// </summary>
        public bool LoadUserSets(int sourceUserSetIndex)
        {
            Logger.Info($"{Constants.MsgCopyingUserSetParameters}, " +
                $"SourceIndex: {sourceUserSetIndex}");

            if (!IsInitialized)
            {
                Logger.Info(Constants.MsgInvalidStateCannotCopyUserSet);
                return false;
            }

            try
            {
                // Called inside the try so the matching call in finally always runs, even when the
                // transfer fails or throws.
                SupressReloadMessage(true);

                if (!TransferFilesFromMasterToVirtual(sourceUserSetIndex))
                {
                    Logger.Info(Constants.MsgCopyingUserSetParametersFailed);
                    return false;
                }

                Logger.Info("User set files transferred to the virtual drive");

                return Init();
            }
            finally
            {
                SupressReloadMessage(false);
            }
        }

        /// <summary>
        /// Copies from another user set index without checking IsInitialized. First the drive that
        /// serves the source index saves its parameters as this user set. Then that drive's two
        /// user set files are written to this virtual drive, and finally Init activates the set.
        /// Any exception gives false.
        /// </summary>
        public bool LoadUserSetsFromVirtual(int sourceUserSetIndex)
        {
            Logger.Info($"{Constants.MsgCopyingUserSetParameters}, " +
                $"SourceIndex: {sourceUserSetIndex}");

            try
            {
                SupressReloadMessage(true);

                var realDrive = (IDeviceDrive)VirtualUserSetsManager.GetDrive(
                    MasterParametersSource.Identifier, sourceUserSetIndex);

                if (realDrive is null)
                {
                    Logger.Info($"{Constants.MsgRealDriveNotFound}. " +
                        $"Cannot get drive {MasterParametersSource.Identifier}, user set index {sourceUserSetIndex}");
                    return false;
                }

                // Runs the save on the source drive's parameter source, using this object's
                // UserSetIndex for the save value. This is what creates the files that
                // WriteUserset reads next.
                if (!SaveParametersToUserSet((IDriveParameterSource)realDrive.GetParameterSource()))
                {
                    Logger.Info($"{Constants.MsgCopyingUserSetParametersFailed}, " +
                        $"{Constants.MsgCannotSaveParameters}, " +
                        $"SourceIndex: {sourceUserSetIndex}");
                    return false;
                }

                if (!WriteUserset(realDrive))
                {
                    Logger.Info($"{Constants.MsgCopyingUserSetParametersFailed}, " +
                        $"{Constants.MsgCannotWriteUserSetFileToDrive}, " +
                        $"user set {sourceUserSetIndex} => {UserSetIndex}");
                    return false;
                }

                return Init();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                return false;
            }
            finally
            {
                SupressReloadMessage(false);
            }
        }

        /// <summary>
        /// Changed parameters are split into two kinds. Non-source ones are reset one by one
        /// through SetToDefault; source ones are reset on the server by OPC address, inside a wait
        /// for the reload event. The method returns true whether or not that event arrives in time.
        /// </summary>
        public bool ResetDefaultState()
        {
            Logger.Info(Constants.MsgUserSetPermanentWrite);
            var virtualDrive = GetVirtualDrive();

            if (virtualDrive is null)
            {
                Logger.Info($"{Constants.MsgRealDriveNotFound}. " +
                    $"Cannot get drive {MasterParametersSource.Identifier}, user set index {UserSetIndex}");
                return false;
            }

            // This fails only when the group list is null or empty, which includes the case where
            // no virtual source exists.
            if (!SelectNotDefaultParameters(VirtualDriveParameterSource?.GroupList?.
                ToList(), out List<string> sourceParameterAddresses, out List<IDriveParameter> notSourceParameters))
            {
                Logger.Info($"{Constants.MsgCannotResetToDefaults}, ID: {MasterParametersSource.Identifier}, user set index: {UserSetIndex}");

                return false;
            }

            foreach (IDriveParameter parameter in notSourceParameters)
            {
                if (parameter is null)
                    continue;

                parameter.SetToDefault();
            }

            // The server, the polling pause and the reload wait are used only when at least one
            // source parameter differs from its default.
            if (sourceParameterAddresses.Count > 0)
            {
                try
                {
                    SupressReloadMessage(true);
                    // Polling is stopped while defaults are written and resumed afterwards, and
                    // the call waits for the drive's Reloaded event. Polling is resumed even if
                    // a write throws.
                    InvokeActionCausingParameterChanged(() =>
                        {
                            VirtualUserSetsManager.UserSetServer.StopPollingItems(virtualDrive.Channel,
                                virtualDrive.DriveNode);
                            Logger.Debug($"Polling stopped for {virtualDrive.Name}");
                            // Adds a fixed one-second delay between stopping polling and writing
                            // the defaults.
                            Thread.Sleep(1000);

                            try
                            {
                                foreach (string parameterAddress in sourceParameterAddresses)
                                    VirtualUserSetsManager.UserSetServer.SetParameterToDefault(parameterAddress);
                            }
                            finally
                            {
                                VirtualUserSetsManager.UserSetServer.ResumePollingItems(virtualDrive.Channel,
                                    virtualDrive.DriveNode);
                                Logger.Debug($"Polling resumed for {virtualDrive.Name}");
                            }
                        }
                    );
                }
                finally
                {
                    SupressReloadMessage(false);
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Has the virtual drive save into its user set slot, then copies both files from the
        /// virtual drive to the master. There is no IsInitialized check; the property getter
        /// fetches a source if none is set. Exceptions are logged and give false.
        /// </summary>
        public bool SaveUserSets()
        {
            Logger.Info(Constants.MsgUserSetPermanentWrite);

            try
            {
                if (!SaveParametersToUserSet(VirtualDriveParameterSource))
                {
                    Logger.Info(Constants.MsgCannotSaveChanges);
                    return false;
                }

                return WriteUserset();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fetches the virtual drive again on every call. If the drive is missing or does not
        /// implement ISuppressibleDrive, the flag is not set and only a log line is written.
        /// </summary>
        public void SupressReloadMessage(bool suspend)
        {
            Logger.Info($"{Constants.MemberSupressReload}: {suspend}");

            var result = GetVirtualDrive() as ISuppressibleDrive;
            if (result is null)
            {
                Logger.Info("Virtual drive does not support suppressing reload messages");
                return;
            }

            result.SupressReloadMessage = suspend;
        }

        /// <summary>
        /// Static and independent of instance state. Each non-null group is loaded, then parameters
        /// that are null, signals, at default, locked or continuously changing are skipped. The
        /// rest are split into source addresses and non-source objects. Both out lists are always
        /// non-null, and the result is false only for a null or empty group list. Example: a group
        /// holding A (at default), B (source, changed) and C (changed, not source) yields addresses
        /// [B.OpcAddress] and non-source [C].
        /// </summary>
        protected internal static bool SelectNotDefaultParameters(List<IDriveParameterGroup> groups,
            out List<string> sourceParameterAddresses, out List<IDriveParameter> nonSourceParameters)
        {
            sourceParameterAddresses = new List<string>();
            nonSourceParameters = new List<IDriveParameter>();

            if (groups is null || groups.Count == 0)
                return false;

            foreach (IDriveParameterGroup group in groups)
            {
                if (group is null)
                    continue;

                group.LoadParameters(false);

                foreach (var parameterViewModel in group.ParameterList)
                {
                    var parameter = parameterViewModel?.Parameter;
                    if (parameter is null || parameter.IsSignal || parameter.IsAtDefault ||
                        parameter.IsLocked || parameter.ContChanging || parameter.IsSignal)
                        continue;

                    if (parameter.IsSource)
                    {
                        sourceParameterAddresses.Add(parameter.OpcAddress);
                    }
                    else
                    {
                        nonSourceParameters.Add(parameter);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Rejects null, locked and signal models, and any (group, index) pair that the
        /// configuration lists as unsupported.
        /// </summary>
        protected internal bool ValidateParameter(ParameterViewModel model)
        {
            if (model is null)
                return false;

            if (model.IsLocked)
                return false;

            if (model.IsSignal)
                return false;

            if (!IsSupportedParameter(model.Group, model.Index))
                return false;

            return true;
        }

        /// <summary>
        /// Only managed state is released. Setting the source to null also unsubscribes the event
        /// handler. Later calls do nothing because of the disposed flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Parameters.Clear();
                    IsInitialized = false;
                    connectionChanged = null;
                    VirtualDriveParameterSource = null;
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Not cached: every call logs and asks the manager again, and the result may be null.
        /// </summary>
        protected Core.Lib.Interface.IDeviceDrive GetVirtualDrive()
        {
            Logger.Info($"Virtual drive for {Constants.MsgMasterParameterSource}: {MasterParametersSource.Identifier}" +
                $" userSetIndex: {UserSetIndex}");
            return (IDeviceDrive)VirtualUserSetsManager.GetDrive(MasterParametersSource.Identifier, UserSetIndex);
        }

        /// <summary>
        /// Runs an action that should make the virtual source reload, then blocks until a
        /// ParametersChanged event arrives or 50 seconds pass. It returns false for a null action,
        /// no source, a timeout or an exception.
        /// </summary>
        protected bool InvokeActionCausingParameterChanged(Action action)
        {
            Logger.Info(Constants.MsgUserSetPermanentWrite);

            if (action is null)
            {
                Logger.Info("Action to invoke is not set");
                return false;
            }

            if (VirtualDriveParameterSource is null)
            {
                Logger.Info($"{Constants.MsgInvokeActionFail} {Constants.MsgVirtualDriveParameterSourceNotCreatedOrAvailable}");
                return false;
            }

            EventHandler<ConnectionChangedEventArgs> eventHandler = null;

            try
            {
                var parametersReloaded = new ManualResetEventSlim(false);
                eventHandler = new EventHandler<ConnectionChangedEventArgs>((sender, e) =>
                {
                    Logger.Info($"Event invoker received event (event of type {e.ToString()} fired)");
                    if (e.EventType == ConnectionEventType.ParametersChanged)
                        parametersReloaded.Set();
                });
                // Subscribed before the action runs, so an event raised during the action itself
                // is still caught.
                VirtualDriveParameterSource.ConnectionChanged += eventHandler;

                action();

                // 50000 ms is 50 seconds. Events of any other type are logged but do not release
                // the wait.
                if (!parametersReloaded.Wait(50000))
                {
                    Logger.Info("Event invoker timeout exceeded");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(string.Concat(Constants.MsgErr3800, ex.ToString(), "}"));
                return false;
            }
            finally
            {
                if (VirtualDriveParameterSource != null)
                    VirtualDriveParameterSource.ConnectionChanged -= eventHandler;
            }
        }

        /// <summary>
        /// Ignored until initialization succeeds. On ParametersChanged the cache is cleared before
        /// subscribers are notified, so anything they read afterwards is rebuilt from the drive. On
        /// ConnectionShutdown the source is dropped after forwarding, which unsubscribes this
        /// handler; the next property read fetches a new source.
        /// </summary>
        protected void OnDriveParameterSource_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            if (!IsInitialized)
            {
                Logger.Info(Constants.MsgInvalidStateCannotCopyUserSet);
                return;
            }

            Logger.Info(e.ToString());

            if (e.EventType == ConnectionEventType.ParametersChanged)
                Parameters.Clear();

            if (connectionChanged != null)
            {
                Logger.Debug("Notifying subscribers about the connection change");
                connectionChanged.Invoke(this, e);
            }

            if (e.EventType == ConnectionEventType.ConnectionShutdown)
                VirtualDriveParameterSource = null;
        }

        /// <summary>
        /// Uses two configured (group, index) parameters. The load/save parameter receives this
        /// user set's save value, then SetValue polls the status parameter until it equals the
        /// configured active value. A configured value of 0 counts as missing.
        /// </summary>
        protected bool SaveParametersToUserSet(Lib.Interface.IDriveParameterSource driveParameterSource)
        {
            Logger.Info(Constants.MsgUserSetPermanentWrite);

            if (driveParameterSource is null)
            {
                Logger.Info($"{Constants.MsgCannotGetParametersFromDrive}");
                return false;
            }

            DriveProperties driveProperties = (DriveProperties)MasterParametersSource.DriveProperties;
            if (driveProperties is null)
            {
                Logger.Info($"{Constants.MsgCannotSaveActiveUserSet}");
                return false;
            }

            var valueTuple = ConfigurationReader.GetUserSetLoadSaveParameter(driveProperties);
            if (valueTuple is null)
            {
                Logger.Info(Constants.MsgCannotLoadUserSetParameter);
                return false;
            }

            var model = (ParameterViewModel)driveParameterSource.
                GetParameterViewModel(valueTuple.Value.Item1, valueTuple.Value.Item2);
            if (model is null)
            {
                Logger.Info($"{Constants.MsgActiveUserSetNotLoaded} group: {valueTuple.Value.Item1}, index: {valueTuple.Value.Item2}");
                return false;
            }

            // 0 means no save value is configured for this index, so the method fails before
            // anything is written.
            int value = ConfigurationReader.GetSaveUserSetValue(driveProperties, UserSetIndex);
            if (value == 0)
            {
                Logger.Info($"No user set value configured for user set index {UserSetIndex}");
                return false;
            }

            var valueTupleStatusParameter = ConfigurationReader.GetUserSetStatusParameter(driveProperties);
            if (valueTupleStatusParameter is null)
            {
                Logger.Info($"{Constants.MsgCannotGetStatusParam}");
                return false;
            }

            var activeParameter = (ParameterViewModel)driveParameterSource.GetParameterViewModel(
                    valueTupleStatusParameter.Value.Item1, valueTupleStatusParameter.Value.Item2);
            if (activeParameter is null)
            {
                Logger.Info($"{Constants.MsgCannotCheckSaveUserSet} activeParameter: {valueTupleStatusParameter.Value.Item1}," +
                    $" {valueTupleStatusParameter.Value.Item2}");
                return false;
            }

            int activeUserSet = ConfigurationReader.GetActiveUserSetValue(driveProperties, UserSetIndex);
            if (activeUserSet == 0)
            {
                Logger.Info("No active user set value configured");
                return false;
            }

            // Written only after every lookup has succeeded, so a configuration gap never leaves a
            // half-started save on the drive.
            model.ValueAsObject = value;

            return SetValue(activeParameter, activeUserSet);
        }

        /// <summary>
        /// Writes the file at most trials times and stops at the first success. Example: with 3
        /// trials, if the first two writes fail and the third succeeds, the result is true; if all
        /// three fail, it is false. Zero trials, a blank name or a null drive return false without
        /// any write.
        /// </summary>
        protected bool WriteFileToVirtualDrive(byte[] content, string targetFileName,
            Core.Lib.Interface.IDeviceDrive virtualDrive, UInt32 trials)
        {
            if (trials == 0)
                return false;

            if (string.IsNullOrWhiteSpace(targetFileName))
                return false;

            if (virtualDrive is null)
                return false;

            long i = 0;
            while (i < trials)
            {
                if (VirtualDriveFileSystem.WriteFile(content, targetFileName, virtualDrive.Channel, virtualDrive.DriveNode, string.Empty))
                    return true;

                i++;
            }

            return false;
        }

        /// <summary>
        /// Adds only the view models that pass ValidateParameter, in the group's order.
        /// </summary>
        private void BuildParameters(IDriveParameterGroup group)
        {
            if (group is null)
            {
                Logger.Debug("Parameter group is not available");
                return;
            }

            foreach (var parameterViewModel in group.ParameterList)
            {
                if (!ValidateParameter(parameterViewModel))
                    continue;

                Parameters.Add(parameterViewModel);
            }
        }

        /// <summary>
        /// The configuration's (group, index) pairs are gathered once into sets, so duplicate pairs
        /// collapse. Example: pairs (2,5), (2,7), (3,1) give {2:{5,7}, 3:{1}}. Then (2,5) is
        /// unsupported, while (2,6) and (4,5) are supported because they are not listed.
        /// </summary>
        private bool IsSupportedParameter(int groupIndex, int index)
        {
            if (notSupportedParameters is null)
            {
                notSupportedParameters = new Dictionary<int, HashSet<int>>();
                DriveProperties driveProperties = (DriveProperties)MasterParametersSource.DriveProperties;

                foreach (var parameter in ConfigurationReader.GetUnsupportedParameters(driveProperties))
                {
                    if (!notSupportedParameters.ContainsKey(parameter.Item1))
                        notSupportedParameters[parameter.Item1] = new HashSet<int>();

                    notSupportedParameters[parameter.Item1].Add(parameter.Item2);
                }
            }

            if (!notSupportedParameters.ContainsKey(groupIndex))
                return true;

            var notSupported = notSupportedParameters[groupIndex]?.Contains(index) ?? false;
            return !notSupported;
        }

        /// <summary>
        /// Writes nothing; it only polls. It sleeps 500 ms before each of 25 reads, so it gives up
        /// after about 12.5 seconds, and the first comparison happens after half a second. A value
        /// that cannot be converted to an integer ends the wait at once with false.
        /// </summary>
        private bool SetValue(ParameterViewModel model, int value)
        {
            Logger.Info($"Waiting until {model?.ToString()} has the value {value}");

            for (int i = 0; i < 25; i++)
            {
                Thread.Sleep(500);

                // Refreshes the parameter so that ValueAsObject reflects the drive rather than a
                // cached value.
                model.Parameter.Refresh();

                int currentValue;
                try
                {
                    currentValue = Convert.ToInt32(model.ValueAsObject);
                }
                catch
                {
                    Logger.Info($"Cannot convert value {model?.ValueAsObject} to a number");
                    return false;
                }

                Logger.Info($"Parameter {model.Name}: current value {currentValue}, expected value {value}");

                if (currentValue == value)
                    return true;
            }

            Logger.Info("The value hasn't been set in time");
            return false;
        }

        /// <summary>
        /// Writes this user set's load value into the load/save parameter of the virtual source. It
        /// then waits, through InvokeActionCausingParameterChanged, for the resulting
        /// ParametersChanged event, so the cache has been cleared by the time it returns true.
        /// </summary>
        private bool Init()
        {
            Logger.Info(Constants.MsgUserSetPermanentWrite);

            DriveProperties driveProperties = (DriveProperties)MasterParametersSource.DriveProperties;
            if (driveProperties is null)
            {
                Logger.Info($"{Constants.MsgCannotSaveActiveUserSet}");
                return false;
            }

            //Making sure that given UserSet is active
            var valueTupleLoadAndSaveParameter = ConfigurationReader.GetUserSetLoadSaveParameter(driveProperties);
            if (valueTupleLoadAndSaveParameter is null)
            {
                Logger.Info(Constants.MsgCannotLoadUserSetParameter);
                return false;
            }

            int loadUserSet = ConfigurationReader.GetLoadUserSetValue(driveProperties, UserSetIndex);
            if (loadUserSet == 0)
            {
                Logger.Info($"No user set value configured for user set index {UserSetIndex}");
                return false;
            }

            var model = (ParameterViewModel)VirtualDriveParameterSource.GetParameterViewModel(
                        valueTupleLoadAndSaveParameter.Value.Item1, valueTupleLoadAndSaveParameter.Value.Item2);

            if (model is null)
            {
                Logger.Info($"{Constants.MsgActiveUserSetNotLoaded} group: {valueTupleLoadAndSaveParameter.Value.Item1}, index: {valueTupleLoadAndSaveParameter.Value.Item2}");
                return false;
            }

            return InvokeActionCausingParameterChanged(() =>
            {
                model.ValueAsObject = loadUserSet;
            });
        }

        /// <summary>
        /// Both files are read from the source drive before anything is written. The external file
        /// is written first, then the main file, each with userSetCopyTrials attempts. If the
        /// second write fails, the first file stays written.
        /// </summary>
        private bool WriteUserset(IDeviceDrive sourceDrive)
        {
            Logger.Info(Constants.MsgUserSetPermanentWrite);

            if (sourceDrive is null)
            {
                Logger.Info("Source drive is not available");
                return false;
            }

            byte[] externalContent = VirtualDriveFileSystem.ReadFileContent(sourceDrive.Channel, sourceDrive.DriveNode, ExternalUserSetFileName);
            if (externalContent is null)
            {
                Logger.Info($"Cannot read file: {ExternalUserSetFileName} from {sourceDrive.Name}");
                return false;
            }

            byte[] content = VirtualDriveFileSystem.ReadFileContent(sourceDrive.Channel, sourceDrive.DriveNode, UserSetFileName);
            if (content is null)
            {
                Logger.Info($"Cannot read file: {UserSetFileName} from {sourceDrive.Name}");
                return false;
            }

            var virtualDrive = GetVirtualDrive();
            if (virtualDrive is null)
            {
                Logger.Info($"{Constants.MsgRealDriveNotFound}. " +
                    $"Cannot get drive {MasterParametersSource.Identifier}, user set index {UserSetIndex}");
                return false;
            }

            if (!WriteFileToVirtualDrive(externalContent, ExternalUserSetFileName, virtualDrive, userSetCopyTrials))
                return false;

            return WriteFileToVirtualDrive(content, UserSetFileName, virtualDrive, userSetCopyTrials);
        }

        /// <summary>
        /// Reverse direction: both files are read from the virtual drive and written to the master,
        /// external file first, with no retries.
        /// </summary>
        private bool WriteUserset()
        {
            Logger.Info(Constants.MsgUserSetPermanentWrite);

            var virtualDrive = GetVirtualDrive();
            if (virtualDrive is null)
            {
                Logger.Info($"{Constants.MsgVirtualDriveParameterSourceNotCreatedOrAvailable} ID: {MasterParametersSource.Identifier}, user set index: {UserSetIndex}");
                return false;
            }

            byte[] externalContent = VirtualDriveFileSystem.ReadFileContent(virtualDrive.Channel, virtualDrive.DriveNode, ExternalUserSetFileName);
            if (externalContent is null)
            {
                Logger.Info($"Cannot read file: {ExternalUserSetFileName} from the virtual drive");
                return false;
            }

            byte[] content = VirtualDriveFileSystem.ReadFileContent(virtualDrive.Channel, virtualDrive.DriveNode, UserSetFileName);
            if (content is null)
            {
                Logger.Info($"Cannot read file: {UserSetFileName} from the virtual drive");
                return false;
            }

            if (!MasterParametersSource.WriteUserSet(ExternalUserSetFileName, externalContent))
                return false;

            return MasterParametersSource.WriteUserSet(UserSetFileName, content);
        }

        /// <summary>
        /// Implemented by derived classes to put the given source index's files on the virtual
        /// drive. A false result stops LoadUserSets before Init.
        /// </summary>
        protected abstract bool TransferFilesFromMasterToVirtual(int sourceUserSetIndex);
    }
}
