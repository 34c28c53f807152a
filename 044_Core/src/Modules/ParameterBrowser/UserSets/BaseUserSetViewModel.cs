/*
 * Presents a drive's user sets in a menu and runs the add, remove, save, enable/disable and
 * parameter-copy flows against the current repository view model. A derived class supplies the
 * master parameter source through CreateMasterSource. The repository model is built from that
 * source, or the shared empty model is used when the drive is disconnected or user sets are
 * disabled. All flows share one isOperationActive flag: each sets it, refreshes the command states
 * on the UI thread, runs its dialogs and work, then clears it in a finally block. Multi-step
 * dialogs go to the flow interactor, and progress windows run the add and remove work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Lib.VirtualDrive;
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.ParameterBrowser.UserSets.Providers;
using Core.Properties;
using Core.Utils;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.Commands;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary> Base for user set view model. </summary>
    public abstract class BaseUserSetViewModel : BaseViewModel, IBaseUserSetViewModel, IRepositoryProvider
    {
        #region Fields

        /// <summary>
        /// Dialog provider whose selected identifier, mode and source identifier are read by
        /// AddUserSetWithProgress after its dialog closes.
        /// </summary>
        private readonly IAddNewUserSetWindowProvider addNewUserSetWindowProvider;
        /// <summary>
        /// Dialog provider whose copy modes and user set identifiers are read by
        /// CopyParametersToUserSets after its dialog returns true.
        /// </summary>
        private readonly ICopyParametersWindowProvider copyParametersWindowProvider;
        /// <summary>
        /// Used by RefreshMenuItemsOnUI to run command refreshes on the UI thread, including when
        /// called from the pool thread of a parameter copy.
        /// </summary>
        private readonly IDispatcherProxy dispatcherProxy;
        /// <summary>
        /// Optional; may be null, in which case the constructor skips its Initialize call.
        /// </summary>
        private readonly IUserSetFlowInteractor flowInteractor;
        private readonly IParametersCopier parametersCopier;
        /// <summary>
        /// Dialog provider whose UserSetsToBeRemoved list is read by RemoveUserSetsWithProgress
        /// after its dialog returns true.
        /// </summary>
        private readonly IRemoveUserSetsProvider removeUserSetsProvider;
        private readonly IUserSetLimiter userSetLimiter;
        private string activeUserSetName;
        /// <summary>
        /// Single busy flag shared by every flow. It blocks reentry and, through
        /// CanExecuteOperation, disables all five commands while set.
        /// </summary>
        private bool isOperationActive;
        private bool isDisposed;
        /// <summary>
        /// Created lazily by EmptyViewModel and shared for the object's lifetime. The
        /// UserSetViewModel setter never disposes it; only Dispose does.
        /// </summary>
        private IUserSetRepositoryViewModel emptyViewModel;
        private bool isMenuExpanded;
        private bool isMenuVisible;
        /// <summary>
        /// The status parameter whose PropertyChanged is subscribed by ReadActiveUserSetName, kept
        /// so the handler can be detached on the next read or on Dispose.
        /// </summary>
        private ParameterViewModel activeUserSetParameter;
        /// <summary>
        /// Set from outside through SetCopyContext; null or empty disables the copy command and
        /// makes CopyParameters return early.
        /// </summary>
        private IParameterCopyContext copyContext;
        /// <summary>
        /// Backing field for UserSetViewModel; assign it only through the property so event
        /// subscription and disposal stay paired.
        /// </summary>
        private IUserSetRepositoryViewModel userSetViewModel;
        private readonly DelegateCommand<object> copyParametersCommand;
        private readonly DelegateCommand<object> enableUserSetCommand;
        private readonly DelegateCommand<object> saveUserSetCommand;
        private readonly IActionWithProgressProvider actionWithProgressProvider;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        private IMasterParametersSource masterParametersSource;
        private readonly IMasterParametersSourceFactory masterParametersSourceFactory;
        private readonly IUserSetModifiedStateTracker modifiedStateTracker;
        private IUserSetsConfigurationReader userSetsSettings;
        private IUserSetsRepositoryFactory userSetViewModelFactory;
        private readonly IVirtualDriveFirmwareCompatibilityChecker virtualDriveFirmwareCompatibilityChecker;
        private readonly IVirtualUserSetsManager virtualUserSetsManager;

        #endregion

        #region Constructors & Destructor

        /// <summary> Constructor. </summary>
        /// <param name="logger"> The logger. </param>
        /// <param name="dispatcherProxy"> The dispatcher object provider. </param>
        /// <param name="messageWindowService"> The message window service. </param>
        /// <param name="actionWithProgressProvider"> The progress bar window provider. </param>
        /// <param name="virtualUserSetsManager"> The virtual user set manager. </param>
        /// <param name="localizationProvider"> Service that provides localizations. </param>
        /// <param name="virtualDriveAccessibilityChecker"> Checks if the virtual drive is accessible. </param>
        /// <param name="virtualDriveFirmwareCompatibilityChecker"> Checker for the virtual drive firmware compatibility. </param>
        /// <param name="userSetViewModelFactory"> The user set view model factory. </param>
        /// <param name="addNewUserSetWindowProvider"> The add new user set window provider. </param>
        /// <param name="copyParametersWindowProvider"> The copy parameters window provider. </param>
        /// <param name="removeUserSetsProvider"> The remove user sets window provider. </param>
        /// <param name="userSetsSettings"> The settings. </param>
        /// <param name="parametersCopier"> The parameters copier (copy to all, copy from single). </param>
        /// <param name="modifiedStateTracker"> The user set modified state tracker. </param>
        /// <param name="masterParametersSourceFactory"> Factory for creating a new master parameter source. </param>
        /// <param name="flowInteractor"> Nullable UserSetFlowInteractor. </param>
        /// <param name="userSetLimiter"> Checks if adding user sets limit is reached. </param>

        #region ReSharper Disable once TooManyDependencies

        protected BaseUserSetViewModel(ICustomLogger logger,
            IDispatcherProxy dispatcherProxy,
            IMessageWindowService messageWindowService,
            IActionWithProgressProvider actionWithProgressProvider,
            IVirtualUserSetsManager virtualUserSetsManager,
            ILocalizationProvider localizationProvider,
            IVirtualDriveAccessibilityChecker virtualDriveAccessibilityChecker,
            IVirtualDriveFirmwareCompatibilityChecker
                virtualDriveFirmwareCompatibilityChecker,
            IUserSetsRepositoryFactory userSetViewModelFactory,
            IAddNewUserSetWindowProvider addNewUserSetWindowProvider,
            ICopyParametersWindowProvider copyParametersWindowProvider,
            IRemoveUserSetsProvider removeUserSetsProvider,
            IUserSetsConfigurationReader userSetsSettings,
            IParametersCopier parametersCopier,
            IUserSetModifiedStateTracker modifiedStateTracker,
            IMasterParametersSourceFactory masterParametersSourceFactory,
            IUserSetFlowInteractor flowInteractor,
            IUserSetLimiter userSetLimiter)
        {
            // Dependencies are stored before anything below runs because CreateMasterSource,
            // CreateUserSetViewModel and the UserSetViewModel setter read them.
            this.masterParametersSourceFactory = masterParametersSourceFactory;
            this.UserSetsSettings = userSetsSettings;
            this.dispatcherProxy = dispatcherProxy;
            this.addNewUserSetWindowProvider = addNewUserSetWindowProvider;
            this.copyParametersWindowProvider = copyParametersWindowProvider;
            this.removeUserSetsProvider = removeUserSetsProvider;
            this.parametersCopier = parametersCopier;
            this.flowInteractor = flowInteractor;
            this.userSetLimiter = userSetLimiter;
            this.modifiedStateTracker = modifiedStateTracker;
            this.logger = logger;
            this.virtualDriveFirmwareCompatibilityChecker = virtualDriveFirmwareCompatibilityChecker;
            this.MessageWindowService = messageWindowService;
            this.localizationProvider = localizationProvider;
            this.actionWithProgressProvider = actionWithProgressProvider;
            this.virtualUserSetsManager = virtualUserSetsManager;
            this.VirtualDriveAccessibilityChecker = virtualDriveAccessibilityChecker;
            this.UserSetViewModelFactory = userSetViewModelFactory;

            // The enable command checks only CanExecuteOperation, not IsUserSetEnabled, because
            // EnableUserSet works as a toggle: it disables user sets when they are enabled and
            // enables them otherwise.
            this.enableUserSetCommand = new DelegateCommand<object>(this.EnableUserSet, this.CanExecuteOperation);
            // Each remaining command adds its own condition to CanExecuteOperation; see the Can*
            // methods below.
            this.AddUserSetCommand = new DelegateCommand<object>(this.AddUserSet, this.CanAddUserSet);
            this.RemoveUserSetCommand = new DelegateCommand<object>(this.RemoveUserSet, this.CanRemoveUserSet);
            this.copyParametersCommand = new DelegateCommand<object>(this.CopyParameters, this.CanCopyParameters);
            this.saveUserSetCommand = new DelegateCommand<object>(this.SaveUserSet, this.CanSaveUserSet);

            //
            // must be called in this way because the inheritors of the ViewModel override the CreateMasterSource() method
            // and the override method is called before the constructor is invoked.
            //
            this.MasterParametersSource = this.CreateMasterSource();

            // The setter reads EmptyViewModel, which lazily calls UserSetViewModelFactory, so the
            // factory must already be assigned at this point.
            this.UserSetViewModel = this.CreateUserSetViewModel();

            // The flow interactor is optional. Without it construction ends here, and the flows
            // that call it (AskAndSaveAsync, SaveAndDisableAsync, SaveUserSetAsync, EnableUserSet)
            // then throw. Each of these flows catches the exception and reports it.
            if (flowInteractor == null)
            {
                return;
            }

            //
            // This initialization should be placed at the end of the constructor.
            //
            flowInteractor.Initialize(this);
        }


        #endregion

        #endregion

        #region Properties Impl - Public

        /// <summary>
        /// Event that informs the user set menu whether the drive is connected or disconnected
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> SourceConnectionChanged;

        /// <summary> Gets or sets the name of the active user set. </summary>


        public string ActiveUserSetName
        {
            // Setter skips the notification when the name is unchanged; RefreshMenuItemsOnUI
            // raises it unconditionally instead.
            get => this.activeUserSetName;
            set
            {
                if (value == this.activeUserSetName)
                {
                    return;
                }

                this.activeUserSetName = value;
                this.NotifyPropertyChanged(nameof(this.ActiveUserSetName));
            }
        }

        /// <summary> Gets the add user set command. </summary>
        /// <seealso cref="DelegateCommand{T}"/>
        public DelegateCommand<object> AddUserSetCommand { get; }

        /// <summary>
        /// False when no settings reader is present. Otherwise the reader decides from the drive
        /// properties, which are passed as null when there is no master source.
        /// </summary>
        public bool AreUserSetsSupported
        {
            get
            {
                var factory = this.UserSetsSettings;
                return factory != null && factory.AreUserSetsSupported(this.MasterParametersSource?.DriveProperties);
            }
        }

        /// <summary> Gets the copy parameters command. </summary>
        /// <seealso cref="DelegateCommand{T}"/>
        public DelegateCommand<object> CopyParametersCommand => this.copyParametersCommand;

        /// <summary> Gets the empty view model. </summary>


        public IUserSetRepositoryViewModel EmptyViewModel
        {
            // Created once on first access and reused, so reference comparisons against
            // EmptyViewModel across this class stay valid.
            get
            {
                if (this.emptyViewModel == null)
                {
                    this.emptyViewModel = this.UserSetViewModelFactory.CreateEmpty();
                }

                return this.emptyViewModel;
            }
        }

        /// <summary>
        /// Gets the enable user set command.
        /// </summary>
        /// <seealso cref="DelegateCommand{T}"/>
        public DelegateCommand<object> EnableUserSetCommand => this.enableUserSetCommand;

        /// <summary> Gets or sets a value indicating whether the menu is expanded. </summary>


        public bool IsMenuExpanded
        {
            get => this.isMenuExpanded;
            set
            {
                if (this.isMenuExpanded == value)
                {
                    return;
                }

                this.isMenuExpanded = value;
                this.NotifyPropertyChanged(nameof(this.IsMenuExpanded));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is menu visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is menu visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsMenuVisible
        {
            get => this.isMenuVisible;
            set
            {
                if (this.isMenuVisible == value)
                {
                    return;
                }

                this.isMenuVisible = value;
                this.NotifyPropertyChanged(nameof(this.IsMenuVisible));
            }
        }

        /// <summary> Gets a value indicating whether the user set is enabled. </summary>


        public bool IsUserSetEnabled
        {
            get
            {
                // An empty or null identifier means the drive cannot be looked up, so user sets
                // count as disabled. This reads MasterParametersSource without a null check, so
                // callers must ensure a source exists.
                if (string.IsNullOrEmpty(this.MasterParametersSource.Identifier))
                {
                    return false;
                }

                // A missing virtual user sets manager also yields false.
                var virtualUserSets = this.VirtualUserSetsManager;
                return virtualUserSets != null &&
                       virtualUserSets.IsVirtualUserSetsEnabled(this.MasterParametersSource.Identifier);
            }
        }

        /// <summary> Gets or sets the remove user set command. </summary>
        /// <value> The remove user set command. </value>
        /// <seealso cref="DelegateCommand{T}"/>
        public DelegateCommand<object> RemoveUserSetCommand { get; set; }

        /// <summary> Gets the save user set command. </summary>
        /// <seealso cref="DelegateCommand{T}"/>
        public DelegateCommand<object> SaveUserSetCommand => this.saveUserSetCommand;

        /// <summary> Gets the user set view model. </summary>


        public IUserSetRepositoryViewModel UserSetViewModel
        {
            get => this.userSetViewModel;
            protected set
            {
                // The outgoing model is unsubscribed and disposed unless it is null or the shared
                // empty model. This makes the setter the owner of every real repository model.
                if (this.userSetViewModel != null && this.userSetViewModel != this.EmptyViewModel)
                {
                    this.userSetViewModel.SourceConnectionChanged -=
                        this.OnUserSetViewModel_SourceConnectionChanged;
                    this.userSetViewModel.Dispose();
                }

                // Only real models are subscribed, so SourceConnectionChanged is forwarded from at
                // most one non-empty model at a time.
                this.userSetViewModel = value;

                if (this.userSetViewModel != null && this.userSetViewModel != this.EmptyViewModel)
                {
                    this.userSetViewModel.SourceConnectionChanged += this.OnUserSetViewModel_SourceConnectionChanged;
                }

                // Notifies even when the same value is assigned; flows also raise this name
                // directly after they finish to rebind the view.
                this.NotifyPropertyChanged(nameof(this.UserSetViewModel));
            }
        }

        /// <summary>
        /// Gets the action with progress provider.
        /// </summary>
        /// <value>
        /// The action with progress provider.
        /// </value>
        protected IActionWithProgressProvider ActionWithProgressProvider => this.actionWithProgressProvider;

        /// <summary>
        /// Gets a value indicating whether this instance is drive connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is drive connected; otherwise, <c>false</c>.
        /// </value>
        protected bool IsDriveConnected =>
            this.MasterParametersSource?.IsConnected == true;

        /// <summary>
        /// The localization provider.
        /// </summary>
        protected ILocalizationProvider LocalizationProvider => this.localizationProvider;

        /// <summary>
        /// The logger.
        /// </summary>
        protected ICustomLogger Logger => this.logger;

        /// <summary> Gets or sets the master parameters source. </summary>


        protected IMasterParametersSource MasterParametersSource
        {
            get => this.masterParametersSource;
            set => this.masterParametersSource = value;
        }

        /// <summary>
        /// Exposed so derived classes can build their master source inside CreateMasterSource.
        /// </summary>
        protected IMasterParametersSourceFactory MasterParametersSourceFactory => this.masterParametersSourceFactory;

        /// <summary> Gets the message window service. </summary>

        protected IMessageWindowService MessageWindowService { get; }

        /// <summary>
        /// Gets the modified state tracker.
        /// </summary>
        /// <value>
        /// The modified state tracker.
        /// </value>
        protected IUserSetModifiedStateTracker ModifiedStateTracker => this.modifiedStateTracker;

        /// <summary> Gets or sets the user sets client. </summary>


        protected IUserSetsConfigurationReader UserSetsSettings
        {
            get => this.userSetsSettings;
            set => this.userSetsSettings = value;
        }

        protected IUserSetsRepositoryFactory UserSetViewModelFactory
        {
            get => this.userSetViewModelFactory;
            set => this.userSetViewModelFactory = value;
        }

        /// <summary> Gets a value indicating whether the drive is accessible. </summary>


        protected IVirtualDriveAccessibilityChecker VirtualDriveAccessibilityChecker { get; private set; }

        protected IVirtualDriveFirmwareCompatibilityChecker VirtualDriveFirmwareCompatibilityChecker =>
            this.virtualDriveFirmwareCompatibilityChecker;

        /// <summary> Gets or sets the virtual user set manager. </summary>
        protected IVirtualUserSetsManager VirtualUserSetsManager => this.virtualUserSetsManager;

        #endregion

        #region Methods Impl - Public

        /// <summary>
        /// Asks about and save the user sets asynchronous.
        /// </summary>
        /// <param name="parent"> The parent window. </param>
        /// <returns> <c>True</c> if asking about save of a user set was successful, otherwise <c>False</c>. </returns>
        public async Task<bool> AskAndSaveAsync(Window parent)
        {
            // Reentry guard: while another flow is active this returns true without asking or
            // saving.
            if (this.isOperationActive)
            {
                this.Logger.Info(Resources.RP_UserSets_An_operation_is_active_already);
                return true;
            }

            try
            {
                // Set before refreshing so all command CanExecute checks return false for the
                // duration of the dialog.
                this.isOperationActive = true;
                this.RefreshMenuItemsOnUI();

                // A null flowInteractor throws here and is handled by the catch below.
                return await this.flowInteractor.AskAndSaveUserSetsAsync(parent,
                    this.UserSetViewModel, this.MasterParametersSource, false);
            }
            catch (Exception ex)
            {
                // Any failure is logged, shown as an internal-error dialog over the parent window,
                // and reported as false.
                this.Logger.Error(ex.ToString());

                this.MessageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(this.LocalizationProvider.GetTranslation(nameof(Resources.Translation_Error)),
                        this.LocalizationProvider.GetTranslation(nameof(Resources.CP_ApplicationWindow_InternalError)),
                        new Guid(IdGuids.CopyFailedMessageBox)), (System.Collections.Generic.IList<TaskResult>)null, parent);
                return false;
            }
            finally
            {
                // Runs on success, failure and cancellation alike, so the busy flag cannot stay
                // set after this method exits.
                this.isOperationActive = false;
                this.NotifyPropertyChanged(nameof(this.UserSetViewModel));
                this.RefreshMenuItemsOnUI();
            }
        }

        /// <summary> Creates user set view model. </summary>


        public IUserSetRepositoryViewModel CreateUserSetViewModel()
        {
            // The null check must come first because IsUserSetEnabled dereferences
            // MasterParametersSource without a guard.
            if (this.MasterParametersSource == null || !this.IsDriveConnected)
            {
                return this.EmptyViewModel;
            }

            // Only a connected drive with user sets enabled gets a real model from the factory;
            // every other case returns the shared empty model.
            return !this.IsUserSetEnabled
                ? this.EmptyViewModel
                : this.UserSetViewModelFactory.Create(this.MasterParametersSource, this.ModifiedStateTracker);
        }

        /// <summary> Reads the name of the active user set. </summary>


        public void ReadActiveUserSetName()
        {
            // Without a parameter source there is nothing to read, and the current name and
            // subscription are left as they are.
            if (this.MasterParametersSource.ParameterSource == null)
            {
                return;
            }

            // The settings reader returns a nullable pair that identifies the status parameter for
            // this drive; no value means this drive has none, so the method returns.
            var statusParameter = this.UserSetsSettings.GetUserSetStatusParameter(this.MasterParametersSource.DriveProperties);
            if (!statusParameter.HasValue)
            {
                return;
            }

            // The lookup result is cast to ParameterViewModel so its Value and PropertyChanged can
            // be used below.
            var parameterViewModel = (ParameterViewModel)this.MasterParametersSource.ParameterSource
                .GetParameterViewModel(statusParameter.Value.Item1, statusParameter.Value.Item2);
            if (parameterViewModel == null)
            {
                return;
            }

            // Copies the parameter's current value before subscribing, so the name is right even
            // if the value never changes later.
            this.ActiveUserSetName = parameterViewModel.Value;

            // The old subscription is detached first. If the same parameter comes back, this
            // detach-then-attach keeps exactly one handler on it.
            if (this.activeUserSetParameter != null)
            {
                this.activeUserSetParameter.PropertyChanged -= this.OnActiveUserSetParameterPropertyChanged;
            }

            // Later changes to the parameter's Value call this method again through
            // OnActiveUserSetParameterPropertyChanged.
            parameterViewModel.PropertyChanged += this.OnActiveUserSetParameterPropertyChanged;
            this.activeUserSetParameter = parameterViewModel;
        }

        /// <summary> Refreshes the state of the menu items on the UI thread. </summary>
        public void RefreshMenuItemsOnUI() => this.dispatcherProxy.Invoke(() =>
                        {
                            this.NotifyPropertyChanged(nameof(this.ActiveUserSetName)); //MUST BE CALLED HERE IN ORDER TO BE REFRESHED IN ALL CASES
                            // The Can* predicates read state that the commands cannot observe,
                            // such as isOperationActive, so each command is told to query it
                            // again.
                            this.EnableUserSetCommand?.RaiseCanExecuteChanged();
                            this.AddUserSetCommand?.RaiseCanExecuteChanged();
                            this.RemoveUserSetCommand?.RaiseCanExecuteChanged();
                            this.CopyParametersCommand?.RaiseCanExecuteChanged();
                            this.SaveUserSetCommand?.RaiseCanExecuteChanged();
                        });

        /// <summary> Saves the and disable asynchronous. </summary>
        /// <param name="parent"> The parent window. </param>
        /// <returns> A Task&lt;bool&gt; </returns>
        public async Task<bool> SaveAndDisableAsync(Window parent = null)
        {
            // Disabled user sets mean there is nothing to save, so this returns true before
            // checking the busy flag.
            if (this.IsUserSetEnabled == false)
            {
                this.Logger.Info(Resources.RP_UserSets_User_Set_Is_Not_Altered_Already);
                return true;
            }

            // Same reentry guard as AskAndSaveAsync: returns true without doing anything while
            // another flow runs.
            if (this.isOperationActive)
            {
                this.Logger.Info(Resources.RP_UserSets_An_operation_is_active_already);
                return true;
            }

            try
            {
                this.isOperationActive = true;
                this.RefreshMenuItemsOnUI();

                // When the interactor reports success, the current model is replaced by the empty
                // one; the setter disposes it.
                if (await this.flowInteractor.SaveAndDisableAsync(parent,
                    this.UserSetViewModel, this.MasterParametersSource))
                {
                    this.UserSetViewModel = this.EmptyViewModel;
                    return true;
                }

                // A false result from the interactor keeps the current model and is passed to the
                // caller.
                return false;
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex.ToString());

                this.MessageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(this.LocalizationProvider.GetTranslation(nameof(Resources.Translation_Error)),
                        this.LocalizationProvider.GetTranslation(nameof(Resources.CP_ApplicationWindow_InternalError)),
                        new Guid(IdGuids.CopyFailedMessageBox)), (System.Collections.Generic.IList<TaskResult>)null, parent);
                return false;
            }
            finally
            {
                this.isOperationActive = false;
                // The model is dropped back to empty only when the flow succeeds. The real
                // model is disposed by the UserSetViewModel setter.
                this.RefreshMenuItemsOnUI();
            }
        }

        /// <summary> Sets copy context. </summary>
        /// <param name="copyContext"> Context for the copy. </param>
        public void SetCopyContext(IParameterCopyContext copyContext) => this.copyContext = copyContext;

        #endregion

        #region Methods Impl - Protected

        /// <summary> Create master parameters source. </summary>

        protected abstract IMasterParametersSource CreateMasterSource();

        /// <summary> Dispose the object. </summary>
        /// <param name="disposing"> If true first time. </param>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return early, so the child models and the master source are disposed
            // at most once.
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Assigning null through the property unsubscribes and disposes the current real
                // model; the empty model is skipped there and is disposed next.
                this.UserSetViewModel = null;

                if (this.emptyViewModel != null)
                {
                    this.emptyViewModel.Dispose();
                    this.emptyViewModel = null;
                }

                // Detaches this object from the last status parameter so the parameter no longer
                // holds a handler on a disposed view model.
                if (this.activeUserSetParameter != null)
                {
                    this.activeUserSetParameter.PropertyChanged -= this.OnActiveUserSetParameterPropertyChanged;
                }

                // The master source is owned here: it is disposed and cleared so later property
                // reads see null.
                if (this.MasterParametersSource != null)
                {
                    this.MasterParametersSource.Dispose();
                    this.MasterParametersSource = null;
                }
            }

            // Set on both branches, so a finalizer-style call also marks the object disposed.
            this.isDisposed = true;
        }

        /// <summary> Initializes this object. </summary>
        protected void Initialize()
        {
            // Recreates the master source before the checks below, which all read it.
            this.MasterParametersSource = this.CreateMasterSource();

            // When user sets are supported, a new model is built and the menu is shown only if the
            // virtual drive is accessible.
            if (this.AreUserSetsSupported)
            {
                this.UserSetViewModel = this.CreateUserSetViewModel();
                this.IsMenuVisible = this.VirtualDriveAccessibilityChecker.IsAccessible();
            }
            else
            {
                // Unsupported drives hide the menu and fall back to the empty model; the
                // comparison skips a needless setter call and notification.
                this.IsMenuVisible = false;

                if (this.UserSetViewModel != this.EmptyViewModel)
                {
                    this.UserSetViewModel = this.EmptyViewModel;
                }
            }

            // Visibility and the model both feed the command predicates, so the commands are
            // refreshed last.
            this.RefreshMenuItemsOnUI();
        }

        /// <summary> Called when [user set view model source connection changed]. </summary>
        /// <param name="sender"> Source for the event. </param>
        /// <param name="e">      Connection changed event information. </param>
        protected void OnUserSetViewModel_SourceConnectionChanged(object sender, ConnectionChangedEventArgs e) => this.SourceConnectionChanged?.Invoke(this, e);

        #endregion

        #region Methods Impl - Private

        /// <summary>
        /// Add is allowed only below the model's maximum: created 3 and maximum 4 gives true, 4 and
        /// 4 gives false. A null model makes the lifted comparison false.
        /// </summary>
        private bool CanAddUserSet(object parameter) =>
            this.CanExecuteOperation(parameter) && this.IsUserSetEnabled &&
            this.UserSetViewModel?.CreatedUserSetsCount < this.UserSetViewModel?.MaxUserSetsCount;

        /// <summary>
        /// Copy needs at least one existing user set and at least one item in the copy context; a
        /// null context makes the comparison false.
        /// </summary>
        private bool CanCopyParameters(object parameter) =>
            this.CanExecuteOperation(parameter) && this.IsUserSetEnabled &&
            this.UserSetViewModel?.CreatedUserSetsCount > 0 && this.copyContext?.Count() > 0;

        /// <summary>
        /// Base condition for every command: no flow running, menu visible and drive connected. A
        /// null master source counts as disconnected.
        /// </summary>
        private bool CanExecuteOperation(object parameter) => !this.isOperationActive && this.IsMenuVisible && this.IsDriveConnected;

        /// <summary>
        /// Remove needs at least one created user set; a null model makes the comparison false.
        /// </summary>
        private bool CanRemoveUserSet(object parameter) => this.CanExecuteOperation(parameter) && this.IsUserSetEnabled && this.UserSetViewModel?.CreatedUserSetsCount > 0;

        /// <summary>
        /// Save is allowed only when the model reports unsaved changes; a null model gives false.
        /// </summary>
        private bool CanSaveUserSet(object parameter) => this.CanExecuteOperation(parameter) && this.IsUserSetEnabled && this.UserSetViewModel?.IsAnyUserSetNotSaved == true;

        private void OnActiveUserSetParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes matter. A null event args object yields a null property name,
            // which does not match, so nothing is re-read.
            if (string.Equals(e?.PropertyName, nameof(ParameterViewModel.Value)))
            {
                this.ReadActiveUserSetName();
            }
        }

        /// <summary>
        /// Command handler, so it is async void: every exception must be caught here or it would
        /// escape to the dispatcher.
        /// </summary>
        private async void AddUserSet(object parameter)
        {
            // This guard is separate from the command's CanExecute, so it also covers calls made
            // while the command state is not yet refreshed.
            if (this.isOperationActive)
            {
                this.Logger.Info(Resources.RP_UserSets_An_operation_is_active_already);
                return;
            }

            try
            {
                this.isOperationActive = true;
                this.RefreshMenuItemsOnUI();

                // The existing identifiers are passed to the dialog together with the maximum
                // count.
                List<int> userSetsIdentifiers = this.UserSetViewModel.GetUserSetsIdentifiers();
                // Any result other than true, including null from a dialog closed without a
                // choice, is treated as cancel.
                if (this.addNewUserSetWindowProvider.ShowDialog(userSetsIdentifiers,
                        this.UserSetViewModel.MaxUserSetsCount, null) != true)
                {
                    this.Logger.Info(Resources.Translation_Copy_Operation_Cancelled_Already);
                    return;
                }

                // The progress provider runs AddUserSetWithProgress, which reads the choices the
                // dialog just stored; a false result shows the add-failure dialog.
                if (await this.ActionWithProgressProvider.ShowProgress(this.AddUserSetWithProgress,
                        this.LocalizationProvider.GetTranslation(nameof(Resources.Translation_User_Set_Adding)),
                        this.LocalizationProvider.GetTranslation(nameof(Resources.Translation_User_Set_AddingProgress)),
                        false, false, false, true) == false)
                {
                    this.MessageWindowService.ShowDialog(DialogType.Failed,
                        new DialogConfiguration(this.LocalizationProvider.GetTranslation(nameof(Resources.RP_UserSets_AddingNewUserSet_title)),
                            this.LocalizationProvider.GetTranslation(nameof(Resources.CP_ApplicationWindow_InternalError)),
                            new Guid(nameof(Resources.RP_UserSets_AddUserSet_Error))), (System.Collections.Generic.IList<TaskResult>)null, parameter as Window);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog, the progress run or the model are logged and shown
                // with the add-failure title over the window passed as the command parameter, if
                // any.
                this.Logger.Error(ex.ToString());

                this.MessageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(this.LocalizationProvider.GetTranslation(nameof(Resources.RP_UserSets_AddingNewUserSet_title)),
                        this.LocalizationProvider.GetTranslation(nameof(Resources.CP_ApplicationWindow_InternalError)),
                        new Guid(nameof(Resources.RP_UserSets_AddUserSet_Error))), (System.Collections.Generic.IList<TaskResult>)null, parameter as Window);
            }
            finally
            {
                // Clears the busy flag and rebinds the model so the view shows the added set.
                this.isOperationActive = false;
                this.NotifyPropertyChanged(nameof(this.UserSetViewModel));
                this.RefreshMenuItemsOnUI();
            }
        }

        private async void EnableUserSet(object parameter)
        {
            // The menu is collapsed first, so it closes even when the operation is refused.
            this.IsMenuExpanded = false;
            // This is the only busy check in this flow, because CanExecuteOperation already
            // includes isOperationActive.
            if (this.CanExecuteOperation(parameter) == false)
            {
                this.Logger.Info(Resources.RP_UserSets_NotPossibleToCheckoutUserSet);
                this.MessageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(this.LocalizationProvider.GetTranslation(nameof(Resources.RP_UserSets_AddingNewUserSet_title)),
                        this.LocalizationProvider.GetTranslation(nameof(Resources.CP_ApplicationWindow_InternalError)),
                        new Guid(nameof(Resources.RP_UserSets_AddUserSet_Error))), (System.Collections.Generic.IList<TaskResult>)null, parameter as Window);
                return;
            }

            // An exception from the interactor is logged and reported, so it does not escape this
            // async void method.
            try
            {
                // Everything from here runs under the busy flag, which the finally block clears on
                // each early return.
                this.isOperationActive = true;
                this.RefreshMenuItemsOnUI();

                // Enabled user sets are saved and disabled; success drops to the empty model, and
                // the method returns either way without enabling again.
                if (this.IsUserSetEnabled)
                {
                    if (await this.flowInteractor.SaveAndDisableAsync(parameter as Window,
                            this.UserSetViewModel, this.MasterParametersSource))
                    {
                        this.UserSetViewModel = this.EmptyViewModel;
                    }

                    return;
                }

                // Clears previously tracked modifications before a fresh enable so stale state is
                // not carried into the new model.
                this.ModifiedStateTracker.Clear();

                // The limiter gets the parent window; when it reports the limit is reached,
                // enabling stops here.
                if (this.userSetLimiter.IsLimitReached(parameter as Window))
                {
                    return;
                }

                // An empty or null firmware name from the interactor ends the flow without
                // enabling.
                string firmwareName = await this.flowInteractor.GetCompatibleFirmwareNameAsync(parameter as Window,
                    this.MasterParametersSource);
                if (string.IsNullOrEmpty(firmwareName))
                {
                    return;
                }

                // The interactor returns the new model; the shared empty model means enabling did
                // not produce one, and the current model is kept.
                var userSetViewModel = await this.flowInteractor.EnableUserSetsAsync(parameter as Window,
                    this.MasterParametersSource, firmwareName);
                if (userSetViewModel != this.EmptyViewModel)
                {
                    this.UserSetViewModel = userSetViewModel;
                }
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex.ToString());

                this.MessageWindowService.ShowDialog(DialogType.Error,
                    new DialogConfiguration(this.LocalizationProvider.GetTranslation(nameof(Resources.Translation_Error)),
                        this.LocalizationProvider.GetTranslation(nameof(Resources.CP_ApplicationWindow_InternalError)),
                        new Guid(IdGuids.CopyFailedMessageBox)), (System.Collections.Generic.IList<TaskResult>)null, parameter as Window);
            }
            finally
            {
                this.isOperationActive = false;
                this.RefreshMenuItemsOnUI();
            }
        }

        /// <summary>
        /// Command handler with the same busy-flag and error-reporting pattern as AddUserSet, using
        /// the remove dialog and remove-failure texts.
        /// </summary>
        private async void RemoveUserSet(object parameter)
        {
            if (this.isOperationActive)
            {
                this.Logger.Info(Resources.RP_UserSets_An_operation_is_active_already);
                return;
            }

            try
            {
                this.isOperationActive = true;
                this.RefreshMenuItemsOnUI();

                // The dialog lists the current identifiers and stores the user's selection in
                // UserSetsToBeRemoved.
                List<int> userSetsIdentifiers = this.UserSetViewModel.GetUserSetsIdentifiers();
                if (this.removeUserSetsProvider.ShowDialog(userSetsIdentifiers) != true)
                {
                    this.Logger.Info(Resources.Translation_Copy_Operation_Cancelled_Already);
                    return;
                }

                // RemoveUserSetsWithProgress runs inside the progress window; a false result shows
                // the remove-failure dialog.
                if (await this.ActionWithProgressProvider.ShowProgress(this.RemoveUserSetsWithProgress,
                        this.LocalizationProvider.GetTranslation(
                            nameof(Resources.Translation_User_Sets_Deleting)),
                        this.LocalizationProvider.GetTranslation(
                            nameof(Resources.Translation_User_Sets_Deletion_Progress)),
                        false, false, false, true)
                    == false)
                {
                    this.MessageWindowService.ShowDialog(DialogType.Failed,
                        new DialogConfiguration(this.LocalizationProvider.GetTranslation(nameof(Resources.RP_UserSets_RemovingOfUserSet_title)),
                            this.LocalizationProvider.GetTranslation(nameof(Resources.CP_ApplicationWindow_InternalError)),
                            new Guid(nameof(Resources.RP_UserSets_RemoveUserSet_Error))), (System.Collections.Generic.IList<TaskResult>)null, parameter as Window);
                }
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex.ToString());

                this.MessageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(this.LocalizationProvider.GetTranslation(nameof(Resources.RP_UserSets_RemovingOfUserSet_title)),
                        this.LocalizationProvider.GetTranslation(nameof(Resources.CP_ApplicationWindow_InternalError)),
                        new Guid(nameof(Resources.RP_UserSets_RemoveUserSet_Error))), (System.Collections.Generic.IList<TaskResult>)null, parameter as Window);
            }
            finally
            {
                // The model is renotified after removal so the view drops deleted sets.
                this.isOperationActive = false;
                this.NotifyPropertyChanged(nameof(this.UserSetViewModel));
                this.RefreshMenuItemsOnUI();
            }
        }

        /// <summary>
        /// Wrapper for the command, which needs a void method; the bool from SaveUserSetAsync is
        /// discarded here.
        /// </summary>
        private async void SaveUserSet(object parameter)
        {
            await this.SaveUserSetAsync(parameter);
        }

        /// <summary>
        /// Saves through the interactor under the busy flag; returns true without saving when
        /// another flow is active, and false after a reported failure.
        /// </summary>
        private async Task<bool> SaveUserSetAsync(object parameter)
        {
            if (this.isOperationActive)
            {
                this.Logger.Info(Resources.RP_UserSets_An_operation_is_active_already);
                return true;
            }

            try
            {
                this.isOperationActive = true;
                this.RefreshMenuItemsOnUI();

                // The command parameter is used as the parent window when it is one; otherwise
                // null is passed.
                return await this.flowInteractor.SaveUserSetAsync(parameter as Window, this.UserSetViewModel, false);
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex.ToString());

                this.MessageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(this.LocalizationProvider.GetTranslation(nameof(Resources.Translation_Error)),
                        this.LocalizationProvider.GetTranslation(nameof(Resources.CP_ApplicationWindow_InternalError)),
                        new Guid(IdGuids.CopyFailedMessageBox)), (System.Collections.Generic.IList<TaskResult>)null, parameter as Window);
                return false;
            }
            finally
            {
                this.isOperationActive = false;
                this.NotifyPropertyChanged(nameof(this.UserSetViewModel));
                this.RefreshMenuItemsOnUI();
            }
        }

        /// <summary>
        /// Validates the copy request on the calling thread, then starts the copy on a pool thread
        /// without awaiting it, so this handler returns at once.
        /// </summary>
        private void CopyParameters(object parameter)
        {
            if (this.isOperationActive)
            {
                this.logger.Info(Resources.RP_UserSets_An_operation_is_active_already);
                return;
            }
            // A missing context and an empty context are both logged and ignored.
            if (this.copyContext == null)
            {
                this.logger.Info(Resources.CopyParameters_NoParametersForCopy);
                return;
            }
            if (this.copyContext.Count() > 0)
            {
                // CopyParametersToUserSets sets the busy flag itself; errors inside it are only
                // logged, with no dialog.
                Task.Run(this.CopyParametersToUserSets);
            }
            else
            {
                this.logger.Info(Resources.CopyParameters_NoParametersForCopy);
            }
        }

        /// <summary>
        /// Reads the identifier, mode and source identifier that the add dialog stored, so it must
        /// run only after that dialog returned true. The token is not used.
        /// </summary>
        private bool AddUserSetWithProgress(CancellationToken cancellationToken) => this.UserSetViewModel.AddUserSet(this.addNewUserSetWindowProvider.AddedUserSetIdentifier,
                this.addNewUserSetWindowProvider.SelectedMode, this.addNewUserSetWindowProvider.SourceUserSetIdentifier);

        /// <summary>
        /// Runs on a pool thread; RefreshMenuItemsOnUI is used because it marshals to the UI thread
        /// through the dispatcher proxy.
        /// </summary>
        private void CopyParametersToUserSets()
        {
            try
            {
                // Without drive properties the copy cannot choose a dialog mode or target, so it
                // logs and returns. The finally block still runs and clears the busy flag.
                if (this.MasterParametersSource?.DriveProperties == null)
                {
                    this.logger.Info(string.Format(Resources.Copy_Parameters_Src_Drive_Not_Connected_Error,
                        this.MasterParametersSource));
                    return;
                }

                this.isOperationActive = true;
                this.RefreshMenuItemsOnUI();

                // The current identifiers populate the copy dialog; a result other than true
                // counts as cancel.
                var userSetsIdentifiers = this.UserSetViewModel.GetUserSetsIdentifiers();
                // The second argument is true only for GARROTRO and VIRTUAL sources. It is passed to
                // the dialog unchanged.
                if (this.copyParametersWindowProvider.ShowDialog(userSetsIdentifiers,
                        this.MasterParametersSource.DriveProperties.SourceType == DataSourceType.Bluetooth ||
                        this.MasterParametersSource.DriveProperties.SourceType == DataSourceType.VirtualDrive) != true)
                {
                    this.logger.Info(Resources.Translation_Copy_Operation_Cancelled_Already);
                    return;
                }

                // Copies only the parameters of the browser copy items, using the modes and
                // identifiers picked in the dialog, and passes this object as the repository
                // provider.
                this.parametersCopier.CopyParameters(this.copyContext.GetBrowserCopyItems().Select((q) => q.Parameter),
                    this.copyParametersWindowProvider.SourceCopyMode,
                    this.copyParametersWindowProvider.TargetCopyMode,
                    this.copyParametersWindowProvider.SourceUserSetIdentifier,
                    this.copyParametersWindowProvider.TargetUserSetIdentifier,
                    this.MasterParametersSource.ParameterSource,
                    this);
            }
            catch (Exception e)
            {
                // Failures are only logged, because this runs off the UI thread and shows no
                // dialog.
                this.logger.Error(e.ToString());
            }
            finally
            {
                // Cleared on every path, including the early returns above, and the model is
                // renotified so copied values appear.
                this.isOperationActive = false;
                this.NotifyPropertyChanged(nameof(this.UserSetViewModel));
                this.RefreshMenuItemsOnUI();
            }
        }

        /// <summary>
        /// Removes the identifiers chosen in the remove dialog, so it must run after that dialog
        /// returned true; the result comes from the model. The token is not used.
        /// </summary>
        private bool RemoveUserSetsWithProgress(CancellationToken cancellationToken) => this.UserSetViewModel.RemoveUserSets(this.removeUserSetsProvider.UserSetsToBeRemoved);

        #endregion
    }
}
