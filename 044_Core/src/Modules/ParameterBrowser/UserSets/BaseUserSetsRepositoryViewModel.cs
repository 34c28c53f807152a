/*
 * Keeps a list of parameter sources, one per loaded User Set slot, and serves them to the
 * parameter grid as columns, per-parameter view models and save/load operations. Derived classes
 * only supply CreateSource; the rest of the lifecycle lives here. Initialize must run first: it
 * clears IsEnabled, checks the app version and master source, then creates and initializes a
 * source for each slot below MaxUserSetsCount. AddUserSet and RemoveUserSet keep the list, the
 * ConnectionChanged subscriptions and the modified-state tracker in step, and SaveUserSets writes
 * only the slots the tracker flags. While IsEnabled is false, most public members return false, an
 * empty result or an invalid view model.
 */
using Core.Lib.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.App;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.Grid;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.ParameterBrowser.Views;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Slot numbers (UserSetIndex) and positions in the created list are two separate numberings;
    /// members that take a list position say so, and the rest look sources up by slot.
    /// </summary>
    abstract class BaseUserSetsRepositoryViewModel : IUserSetRepositoryViewModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Passed unchanged to CreateUserSetValueColumn for every User Set column that
        /// GetUserSetColumns builds.
        /// </summary>
        protected internal const string columnNameTranslation = "Core/Modules/ParameterBrowser/UserSets/UserSetTitle";

        /// <summary>
        /// Live sources in display order. Initialize and AddUserSet fill it, RemoveUserSetSource
        /// removes single entries and Dispose empties it. A source's position here need not equal
        /// its UserSetIndex, which is why column bindings use positions while lookups compare
        /// UserSetIndex.
        /// </summary>
        private readonly List<IUserSetParametersSource> createdUserSets;

        /// <summary>
        /// Lets Dispose(bool) run its cleanup once; later calls do nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Backing delegate for SourceConnectionChanged; OnConnectionChanged, subscribed to every
        /// registered source, re-raises through it.
        /// </summary>
        private EventHandler<ConnectionChangedEventArgs> sourceConnectionChanged;

        /// <summary>
        /// Cleared at the start of Initialize and by Dispose, and set true only by Initialize's
        /// finally block when success holds.
        /// </summary>
        private bool isEnabled;

        private readonly IUserSetModifiedStateTracker modifiedStateTracker;

        private readonly IAppSettingsProvider appSettingsProvider;

        private ICustomLogger logger;

        private IMasterParametersSource masterParametersSource;

        private readonly IParameterColumnCreator parameterColumnCreator;

        private readonly IUserSetsParametersSourceFactory userSetParametersSourceFactory;

        #endregion

        #region Constructors

        protected BaseUserSetsRepositoryViewModel(
            ICustomLogger logger,
            IAppSettingsProvider appSettingsProvider,
            IParameterColumnCreator parameterColumnCreator,
            IUserSetsParametersSourceFactory userSetParametersSourceFactory,
            IUserSetModifiedStateTracker modifiedStateTracker,
            IMasterParametersSource masterParametersSource)
        {
            this.appSettingsProvider = appSettingsProvider;
            this.parameterColumnCreator = parameterColumnCreator;
            this.userSetParametersSourceFactory = userSetParametersSourceFactory;

            this.createdUserSets = new List<IUserSetParametersSource>();
            this.Logger = logger;
            this.MasterParametersSource = masterParametersSource;
            this.modifiedStateTracker = modifiedStateTracker;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Subscribers attach once here instead of to each source, so sources can be added and
        /// removed without rewiring them.
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> SourceConnectionChanged
        {
            add { sourceConnectionChanged += value; }
            remove { sourceConnectionChanged -= value; }
        }

        /// <summary>
        /// Counts created sources, not slots; compare MaxUserSetsCount for the slot limit.
        /// </summary>
        public int CreatedUserSetsCount => (createdUserSets != null) ? createdUserSets.Count() : 0;

        public bool IsAnyUserSetNotSaved => (ModifiedStateTracker).IsAnyUserSetModified;

        public bool IsEnabled { get => isEnabled; protected set => isEnabled = value; }

        /// <summary>
        /// Falls back to 0 without a master source, which makes every index check in
        /// ValidateUserSetIndex fail and gives Initialize's loop no iterations.
        /// </summary>
        public int MaxUserSetsCount => MasterParametersSource?.MaxUserSetsCount ?? 0;

        public IUserSetModifiedStateTracker ModifiedStateTracker => modifiedStateTracker;

        protected IAppSettingsProvider AppSettingsProvider => appSettingsProvider;

        protected ICustomLogger Logger { get => logger; private set => logger = value; }

        protected IMasterParametersSource MasterParametersSource { get => masterParametersSource; private set => masterParametersSource = value; }

        protected IParameterColumnCreator ParameterColumnCreator => parameterColumnCreator;

        protected IUserSetsParametersSourceFactory UserSetParametersSourceFactory => userSetParametersSourceFactory;

        #endregion

        #region Methods

        /// <summary> Adds a new User Set on the specified index. </summary>
        /// <param name="index">Index on which the new User Set will be added.</param>
        /// <param name="mode">Behavior that the new User Set should have when initializing it.</param>
        /// <param name="sourceIndex">If mode is UserSet, this indicates the index of the User Set from which the new one is loaded. Otherwise 
        /// this argument is ignored.</param>
        ///  <returns>True if new User Set is added correctly.</returns>
        public bool AddUserSet(int index, AddNewUserSetMode mode, int sourceIndex)
        {
            IUserSetParametersSource userSetSource = null;

            Logger.Info($"AddUserSet index: {index}, mode: {mode}, sourceIndex: {sourceIndex}");

            // ValidateUserSetIndex requires IsEnabled, 0 <= index < MaxUserSetsCount and index <=
            // current count, so the Insert below always gets a valid position; with two sources,
            // index 2 appends and index 3 is rejected.
            if (ValidateUserSetIndex(index) == false)
                return false;

            // Here index serves both as the slot passed to CreateSource and, further down, as the
            // list position and the tracker key.
            userSetSource = CreateSource(index);

            if (userSetSource == null)
            {
                Logger.Info("UserSet source was not able to be created.");
                return false;
            }

            // Passes false for onlySaved, while Initialize passes true for slots the tracker does
            // not list as modified.
            userSetSource.Initialize(false);

            if (userSetSource.IsInitialized == false)
            {
                Logger.Info("UserSet was not able to be initialized.");
                return false;
            }

            // Each failing branch returns before registration, so a failed add changes neither the
            // list, the event wiring nor the tracker. A mode value outside these three cases skips
            // loading and goes straight to registration.
            switch (mode)
            {
                case AddNewUserSetMode.Default:
                    if (userSetSource.ResetDefaultState() == false)
                    {
                        Logger.Info("Unable to reset the new User Set to its default state.");
                        return false;
                    }
                    break;

                case AddNewUserSetMode.Parameter:
                    if (userSetSource.LoadParameters() == false)
                    {
                        Logger.Info("Unable to load parameters into the new User Set.");
                        return false;
                    }
                    break;

                case AddNewUserSetMode.UserSet:
                    // The copy source is checked against the slot limit only, not against the
                    // slots that currently have a created source.
                    if (sourceIndex < 0 || sourceIndex >= MaxUserSetsCount)
                    {
                        Logger.Info("Source index of User Set to initialize was smaller than 0 or larger than maximum User Sets count.");
                        return false;
                    }

                    // A slot the tracker flags as modified has edits not yet saved, so its data is
                    // read with LoadUserSetsFromVirtual; an unflagged slot is read with
                    // LoadUserSets, which the logs describe as the device.
                    if (ModifiedStateTracker[sourceIndex])
                    {
                        Logger.Info("Loading User Set from virtual file.");
                        if (userSetSource.LoadUserSetsFromVirtual(sourceIndex) == false)
                        {
                            Logger.Info("Unable to Load User Set from virtual file.");
                            return false;
                        }
                    }
                    else
                    {
                        Logger.Info("Loading User Set from device.");
                        if (userSetSource.LoadUserSets(sourceIndex) == false)
                        {
                            Logger.Info($"Unable to Load User Set from device.");
                            return false;
                        }
                    }
                    break;
            }

            userSetSource.ConnectionChanged += OnConnectionChanged;
            createdUserSets.Insert(index, userSetSource);
            // The new set starts flagged, so SaveUserSets will write it and GetUserSetColumns
            // passes false as the column's last argument for it.
            ModifiedStateTracker[index] = true;
            return true;
        }

        /// <summary>
        /// Deletes all cached User Sets parameters configuration.
        /// </summary>
        /// <param name="groupIndex">Reference index of the parameter's group</param>
        public void ClearParameters(int groupIndex)
        {
            // Unlike the two-argument overload, this one does not check IsEnabled; sources are
            // cleared concurrently and the call returns after all of them finish.
            if (groupIndex < 0) return;
            Parallel.ForEach(createdUserSets, x => x.ClearParameters(groupIndex));
        }

        /// <summary>
        /// Deletes the parameter cached configuration inside a specific User Set.
        /// </summary>
        /// <param name="groupIndex">Reference index of the parameter's group</param>
        /// <param name="userSetIndex">Index of the User Set to delete his cached parameter</param>
        public void ClearParameters(int groupIndex, int userSetIndex)
        {
            if (!IsEnabled) return;
            if (groupIndex < 0) return;
            if (userSetIndex < 0) return;

            // The loop does not stop at the first match, so every source carrying this slot number
            // is cleared.
            foreach (var userSetSource in createdUserSets)
            {
                if (userSetSource.UserSetIndex != userSetIndex)
                    continue;

                userSetSource.ClearParameters(groupIndex);
            }
        }

        /// <summary>
        /// Clears all internal parameters from all User Sets accessible.
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup in Dispose(bool); the class declares no finalizer, so that
            // is the only path in.
            this.Dispose(true);
        }

        /// <summary>
        /// Yields one visible column detail per created source in list order, named from its slot,
        /// for example slot 0 gives "InternalUserSet1"; a negative width is clamped to 0.
        /// </summary>
        public IEnumerable<GridColumnDetails> GetUserSetColumnDetails(double userSetColumnWidth)
        {
            if (IsEnabled == false)
                return Enumerable.Empty<GridColumnDetails>();

            if (userSetColumnWidth < 0)
                userSetColumnWidth = 0;

            List<GridColumnDetails> userSetsColumns = new List<GridColumnDetails>();

            foreach (var source in createdUserSets)
            {
                GridColumnDetails gcd = new GridColumnDetails
                {
                    ColumnName = GetColumName(source.UserSetIndex),
                    Width = userSetColumnWidth,
                    Visibility = Visibility.Visible,
                };
                userSetsColumns.Add(gcd);
            }

            return userSetsColumns;
        }


        public IEnumerable<ValueColumn> GetUserSetColumns(double userSetColumnWidth, Style columnStyle)
        {
            if (IsEnabled == false)
                return Enumerable.Empty<ValueColumn>();

            if (userSetColumnWidth < 0)
                userSetColumnWidth = 0;

            List<ValueColumn> userSetsColumns = new List<ValueColumn>();

            // An indexed loop because two numberings are needed: the list position i feeds the
            // value binding and the column creator, while UserSetIndex gives the name and the
            // one-based number. With sources for slots 2 and 5, the second column binds
            // GetItemValue(1, …), is named InternalUserSet6 and numbered 6. The last argument is
            // true when the slot is not flagged as modified.
            for (int i = 0; i < createdUserSets.Count; i++)
            {
                IUserSetParametersSource userSetParameterSource = createdUserSets[i];
                userSetsColumns.Add(
                    (ValueColumn)parameterColumnCreator
                    .CreateUserSetValueColumn(
                        GetValueBinding(i),
                        GetColumName(userSetParameterSource.UserSetIndex), 
                        userSetColumnWidth, 
                        userSetColumnWidth,
                        Visibility.Visible,
                        columnStyle,
                        columnNameTranslation,
                        userSetParameterSource.UserSetIndex + 1,
                        i,
                        !ModifiedStateTracker[userSetParameterSource.UserSetIndex]
                        )
                    );
            }

            return userSetsColumns;
        }

        /// <summary>
        /// Gets the stored value of a parameter inside a specific User Set.
        /// </summary>
        /// <param name="groupIndex">Reference index of the parameter's group</param>
        /// <param name="parameterIndex">Index of the parameter to get from memory.</param>
        /// <param name="userSetIndex">Index of the User Set to retrieve the parameter from</param>
        /// <returns>Returns a ParamViewModel object that correspond to specific parameter in specific User Set index.</returns>
        public ParameterViewModel GetUserSetParameterViewModel(int groupIndex, int parameterIndex, int userSetIndex)
        {
            // Every rejected case yields an InvalidParameterViewModel rather than null, so callers
            // always get an object back.
            if (groupIndex < 0) return new InvalidParameterViewModel(groupIndex, parameterIndex);
            if (parameterIndex < 0) return new InvalidParameterViewModel(groupIndex, parameterIndex);

            if (!IsEnabled) return new InvalidParameterViewModel(groupIndex, parameterIndex);
            if (userSetIndex < 0) return new InvalidParameterViewModel(groupIndex, parameterIndex);

            // Looked up by slot number; if several sources share a slot, the first in list order
            // wins.
            var userSetSource = createdUserSets.FirstOrDefault(x => x.UserSetIndex == userSetIndex);

            if (userSetSource is null)
                return new InvalidParameterViewModel(groupIndex, parameterIndex);


            // Matches on the parameter's Index property, not on its position in the group list.
            ParameterViewModel param = userSetSource.GetParameters(groupIndex).FirstOrDefault(x => x.Index == parameterIndex);
            if (param is null)
                return new InvalidParameterViewModel(groupIndex, parameterIndex);

            return param;
        }
        /// <summary>
        /// Get the identifiers of current loaded User Sets.
        /// </summary>
        /// <returns>Current User Sets stored.</returns>
        public List<int> GetUserSetsIdentifiers()
        {
            // Slot numbers come back in list order, so result position k belongs to the k-th grid
            // column.
            if(createdUserSets == null || createdUserSets.Count == 0)
                return new List<int>();

            List<int> userSetsIndex = new List<int>();
            foreach (var userSetSource in createdUserSets)
            {
                userSetsIndex.Add(userSetSource.UserSetIndex);
            }

            return userSetsIndex;
        }

        /// <summary>
        /// Gets all user sets values given
        /// </summary>
        /// <param name="groupIndex">Reference index of the parameter's group</param>
        public List<List<ParameterViewModel>> GetUserSetsParameters(int groupIndex, int expectedParametersCount)
        {
            // One inner list per source in list order, matching the column positions; groupIndex
            // is not range-checked here and goes straight to each source.
            if (IsEnabled == false) return new List<List<ParameterViewModel>>();

            List<List<ParameterViewModel>> allUserSetsParameters = new List<List<ParameterViewModel>>();

            foreach (var userSetSource in createdUserSets)
            {
                List<ParameterViewModel> parameters = userSetSource.GetParameters(groupIndex);
                allUserSetsParameters.Add(parameters);
            }

            return allUserSetsParameters;
        }

        /// <summary>
        /// Returns one entry per created source, in list order, for a single parameter of the
        /// group.
        /// </summary>
        public List<ParameterViewModel> GetUserSetsParameterViewModels(int groupIndex, int parameterIndex)
        {
            Logger.Info($@"GetUserSetsParameterViewModels Group: {groupIndex}, Alias Parameter: {parameterIndex}");
            if (IsEnabled == false)
            {
                Logger.Info("IsEnabled equals False.");
                return new List<ParameterViewModel>();
            }
            var paramsCollection = new List<ParameterViewModel>();

            foreach (var userSetSource in createdUserSets)
            {
                // A missing parameter gets an InvalidParameterViewModel so each result position
                // still lines up with its column.
                ParameterViewModel parameterVM =
               userSetSource.GetParameters(groupIndex).FirstOrDefault(x => x.Index == parameterIndex)
               ?? new InvalidParameterViewModel(groupIndex, parameterIndex);

                paramsCollection.Add(parameterVM);
            }

            return paramsCollection;
        }

        /// <summary>
        /// Initializes different User Sets from the source set for the alias parameter.
        /// </summary>
        public void Initialize()
        {
            // IsEnabled stays false for the whole run and the finally block assigns it from
            // success. success comes only from the version check or is set false by an exception;
            // a slot whose source cannot be created or initialized is skipped with continue and
            // does not change it.
            this.Logger.Info("Initialize method called.");
            this.IsEnabled = false;
            bool success = false;
            try
            {
                success = this.GetPreInitializeSourceFiles();
                if (success == false)
                {
                    this.Logger.Info("Could not find virtual folder with config files. Memory pre-initialization failed.");
                    return;
                }

                if (this.MasterParametersSource == null)
                {
                    this.Logger.Info("Master parameters source not found. Check that servervirtual.cfg file is correct.");
                    return;
                }

                for (int i = 0; i < this.MaxUserSetsCount; i++)
                {
                    this.Logger.Info($"Start initialization of sourceIndex: {i}");

                    IUserSetParametersSource source = this.CreateSource(i);
                    if (source == null)
                    {
                        Logger.Info("UserSet source was not able to be created.");
                        continue;
                    }

                    // The null-conditional chain gives true when the tracker or its ModifiedSets
                    // is null, and otherwise true only for slots not in the set; with ModifiedSets
                    // {1}, slot 0 is initialized with onlySaved true and slot 1 with false.
                    bool isSaved = !this.ModifiedStateTracker?.ModifiedSets?.Contains(i) ?? true;
                    source.Initialize(onlySaved: isSaved);

                    if (source.IsInitialized == false)
                    {
                        Logger.Info("UserSet was not able to be initialized.");
                        continue;
                    }
                    // Only sources that initialized are subscribed and kept, so the list can have
                    // fewer entries than MaxUserSetsCount, and slot numbers can then differ from
                    // positions.
                    source.ConnectionChanged += OnConnectionChanged;
                    this.createdUserSets.Add(source);
                }
                return;
            }
            catch (Exception e)
            {
                this.Logger.Error(e.ToString());
                success = false;
                return;
            }
            finally
            {
                this.IsEnabled = success;
                this.Logger.Info($"Initialize method finished. {nameof(IsEnabled)} = {IsEnabled}");
            }
        }

        /// <summary>
        /// Loads the parameters of the given group in all User Sets.
        /// </summary>
        /// <param name="groupIndex">Reference index of the parameter's group</param>
        public void LoadParameters(int groupIndex)
        {
            // Like the one-argument ClearParameters, this does not check IsEnabled; sources load
            // concurrently and the call returns when all of them are done.
            if (groupIndex < 0) return;

            Parallel.ForEach(createdUserSets, x => x.LoadParameters(groupIndex));
        }

        /// <summary>
        /// Loads User Set from a specific User Set.
        /// </summary>
        /// <param name="groupIndex">Reference index of the parameter's group</param>
        /// <param name="userSetIndex">Index of the User Set to load from device.</param>
        public void LoadParameters(int groupIndex, int userSetIndex)
        {
            Logger.Info($"LoadParameters group: {groupIndex}, UserSet index: {userSetIndex}");
            if (groupIndex < 0)
            {
                Logger.Info("Group index is lower than 0. Invalid.");
                return;
            }
            if (userSetIndex < 0)
            {
                Logger.Info("User Set index is lower than 0. Invalid.");
                return;
            }

            // userSetIndex is a slot number; a slot without a created source is logged and
            // ignored.
            IUserSetParametersSource userSetSource = FindUserSetSource(userSetIndex);
            if (userSetSource is null)
            {
                Logger.Info($"LoadUserSets index: {userSetIndex}");
                return;
            }

            userSetSource.LoadParameters(groupIndex);
        }

        /// <summary>
        /// Loads all User Sets values, iterating to all User Sets.
        /// First parameter read should read al available User Sets in device.
        /// </summary>
        /// <returns>True if all User Sets loaded correctly.</returns>
        public bool LoadUserSets()
        {
            // Loads every source through PLINQ and returns true when no source reported false,
            // which includes an empty list.
            return !createdUserSets
                .AsParallel()
                .Select(x => x.LoadUserSets())
                .Where(result => !result)
                .Any();
        }

        /// <summary>
        /// Removes User Set form a given index.
        /// This object should no longer be accessible.
        /// </summary>
        /// <param name="index">Index to remove the UserSet.</param>
        /// <returns>True if User Set was removed.</returns>
        public virtual bool RemoveUserSet(int index)
        {
            // index here is a slot number, used both for the master source reset and for the
            // source lookup.
            Logger.Info($"RemoveUserSet method called for index: {index}");

            if (!IsEnabled)
            {
                return false;
            }

            // The stored configuration is reset first; if that fails the source stays in the list
            // and the tracker is left unchanged.
            if (!ResetUserSetFile(index))
            {
                Logger.Info("Error deleting virtual User Set configuration. Operation cancelled.");
                return false;
            }

            return RemoveUserSetSource(index);
        }

        /// <summary>
        /// Removes a set of User Sets from an array.
        /// </summary>
        /// <param name="userSetsIdentifiers">Identifiers of the User Sets to remove.</param>
        /// <returns>True if all operations succeeded.</returns>
        public virtual bool RemoveUserSets(List<int> userSetsIdentifiers)
        {
            Logger.Info($"RemoveUserSets method called.");
            // A null or empty identifier list counts as failure and returns false.
            if (IsEnabled == false || userSetsIdentifiers == null || userSetsIdentifiers.Count <= 0)
            {
                Logger.Info("RemoveUserSets IsEnabled equals false.");
                return false;
            }

            bool result = true;

            foreach (var userSetIdentifier in userSetsIdentifiers)
            {
                // The non-short-circuit & keeps attempting every identifier after a failure;
                // result ends false if any single removal failed.
                result = result & RemoveUserSet(userSetIdentifier);
            }

            return result;
        }

        /// <summary>
        /// Removes a User Set file from virtual folder (Unassigned slot)
        /// </summary>
        /// <param name="index">User Set index to remove</param>
        /// <returns>True if file was successfully removed</returns>
        public bool ResetUserSetFile(int index)
        {
            // Delegates to the master source with the slot number and leaves the created list and
            // tracker untouched.
            return this.MasterParametersSource.ResetUserSet(index);
        }

        /// <summary>
        /// Saves all parameters of all User Sets in the file.
        /// </summary>
        /// <returns>Return true if saving is done correctly.</returns>
        public bool SaveUserSets()
        {
            // Walks the tracker's flagged slots. The first failing save returns false and leaves
            // that slot and any later ones flagged; a flagged slot with no created source is
            // cleared without saving anything.
            foreach (int modifiedSet in ModifiedStateTracker.ModifiedSets)
            {
                IUserSetParametersSource userSetSource = null;

                userSetSource = FindUserSetSource(modifiedSet);

                if (userSetSource != null)
                {
                    if (userSetSource.SaveUserSets() == false) return false;
                }

                ModifiedStateTracker[modifiedSet] = false;
            }

            return true;
        }

        /// <summary>
        /// Sets current position as edited.
        /// </summary>
        /// <param name="position">Position to set as edited.</param>
        public void SetModified(int position)
        {
            // position is a list position, mapped below to the slot that the tracker is keyed by;
            // with sources for slots 2 and 5, SetModified(1) flags slot 5, and a position at or
            // past the count is ignored.
            if (CreatedUserSetsCount <= position)
            {
                return;
            }

            if (createdUserSets[position] is null)
            {
                return;
            }

            int? userSetIndex = createdUserSets[position]?.UserSetIndex;
            if (userSetIndex == null)
                return;

            ModifiedStateTracker[userSetIndex.Value] = true;
        }

        /// <summary>
        /// Sets the value of a parameter inside a specific User Set.
        /// </summary>
        public bool SetUserSetParameterViewModel(int groupIndex, int parameterIndex, int userSetIndex, ParameterViewModel value)
        {
            if (groupIndex < 0) return false;
            if (parameterIndex < 0) return false;

            if (!IsEnabled) return false;
            if (userSetIndex < 0) return false;
            if (value == null) return false;

            // Only ValueAsObject is copied into the stored view model, so the repository keeps its
            // own instance and never stores the one passed in.
            bool found = false;
            ParameterViewModel contextVm = null;

            foreach (var userSetSource in createdUserSets)
            {
                if (userSetSource.UserSetIndex != userSetIndex) continue;

                contextVm = userSetSource.GetParameters(groupIndex).FirstOrDefault(x => x.Index == parameterIndex);
                // A source with the right slot but without this parameter is passed over, and the
                // search moves on to the next source.
                if (contextVm == null) continue;

                contextVm.ValueAsObject = value.ValueAsObject;
                found = true;
                break;
            }
            
            return found;
        }

        /// <summary>
        /// Forwards the suspend flag to the source for slot sourceIndex; a slot without a created
        /// source is only logged.
        /// </summary>
        public void SupressReloadMessage(bool suspend, int sourceIndex)
        {
            Logger.Info($"SupressReloadMessage suspend: {suspend} sourceindex: {sourceIndex}");
            IUserSetParametersSource userSetSource = FindUserSetSource(sourceIndex);
           
            if (userSetSource != null)
            {
                userSetSource.SupressReloadMessage(suspend);
                return;
            }

            Logger.Info($"UserSetSource index {sourceIndex} not found.");
            return;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Slots are numbered from zero but names from one: slot 0 becomes "InternalUserSet1". Both
        /// column builders use this, so detail and value columns get matching names.
        /// </summary>
        protected internal static string GetColumName(int userSetIndex)
        {
            return $"InternalUserSet{userSetIndex + 1}";
        }

        /// <summary>
        /// Builds the binding text from a list position, not a slot number, so it must be rebuilt
        /// whenever the list order changes.
        /// </summary>
        protected internal static string GetValueBinding(int userSetsIndex)
        {
            return $"GetItemValue({userSetsIndex}, \"{Translation.EmptyString}\")";
        }

        /// <summary>
        /// Derived classes create the source for a slot. Returning null counts as failure:
        /// AddUserSet returns false and Initialize skips the slot.
        /// </summary>
        protected abstract IUserSetParametersSource CreateSource(int index);

        /// <summary>
        /// Each source is unsubscribed before it is disposed, so nothing is forwarded through
        /// SourceConnectionChanged during teardown. With disposing false, only the disposed flag is
        /// set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && createdUserSets != null)
                {
                    IsEnabled = false;

                    foreach (var userSetSource in createdUserSets)
                    {
                        if (userSetSource == null) continue;
                        userSetSource.ConnectionChanged -= OnConnectionChanged;
                        userSetSource.Dispose();
                    }

                    this.createdUserSets.Clear();
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Checks whether the current user version allows working with User Sets.
        /// </summary>
        /// <returns>True if the current user version allows working with User Sets.</returns>
        private bool GetPreInitializeSourceFiles()
        {
            // Only the Pro version passes; any other value makes Initialize stop before creating
            // sources.
            DriveUserVersion currentLanguageVersion = this.AppSettingsProvider.Version;

            if (currentLanguageVersion != DriveUserVersion.Pro) return false;

            return true;
        }

        /// <summary>
        /// Finds the source of a specific User Set.
        /// </summary>
        /// <param name="index">User Set index.</param>
        /// <returns>The User Set source, or null if it is not available.</returns>
        private IUserSetParametersSource FindUserSetSource(int index)
        {
            // Returns the first source whose slot matches, or null when the list is null, empty or
            // has no such slot.
            IUserSetParametersSource userSetSource = null;

            if (createdUserSets == null)
            {
                return null;
            }

            if (createdUserSets.Count == 0)
            {
                return null;
            }

            userSetSource = createdUserSets.FirstOrDefault(x => x.UserSetIndex == index);

            return userSetSource;
        }

        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // The original sender, the source itself, is kept, so subscribers can tell which User
            // Set's connection changed.
            this.sourceConnectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Removes by slot number, then unsubscribes, disposes and clears the slot's tracker flag
        /// so SaveUserSets no longer visits it. An exception is logged and turned into false; by
        /// then the source may already be out of the list.
        /// </summary>
        private bool RemoveUserSetSource(int index)
        {
            try
            {
                IUserSetParametersSource userSetSource = FindUserSetSource(index);
                if (userSetSource == null) return false;

                createdUserSets.Remove(userSetSource);
                userSetSource.ConnectionChanged -= OnConnectionChanged;
                userSetSource.Dispose();
                ModifiedStateTracker[index] = false;
                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Checks run in order: enabled, then 0 &lt;= index &lt; MaxUserSetsCount, then index &lt;=
        /// current count, so a valid index is always a legal Insert position; with MaxUserSetsCount
        /// 4 and one source, index 1 passes and index 2 fails.
        /// </summary>
        private bool ValidateUserSetIndex(int index)
        {
            Logger.Info($"ResetUserSet method called for index: {index}");

            if (IsEnabled == false)
            {
                Logger.Info("ResetUserSet IsEnabled equals false.");
                return false;
            }

            if (index < 0 || index >= MaxUserSetsCount)
            {
                Logger.Info($"Index received is lower thank 0 when trying to Reset User Set.");
                return false;
            }

            if (index > createdUserSets.Count())
            {
                Logger.Info($"Index Received is larger than UserSets count: {createdUserSets.Count()}.");
                return false;
            }

            return true;
        }

        #endregion
    }
}
