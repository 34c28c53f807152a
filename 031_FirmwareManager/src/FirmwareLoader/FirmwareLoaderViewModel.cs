/*
 * Drives the firmware-loading screen for one drive through three states: package selection,
 * backup/upload/restore, and summary. A Stateless state machine makes these moves, fired by
 * event-aggregator events. Only events whose Identifier matches the Guid handed to the child view
 * models in the constructor count. On entering the upload state the handlers for drive
 * authentication and connection changes are removed, and on leaving it they are added again.
 * AttachToDrive attaches the container and subscribes those handlers. Dispose undoes the
 * aggregator subscriptions and disposes the package selector and the drive container.
 */
using System;
using Core.UserControls;
using FirmwareManager.Common.Models;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Lib.ViewModel.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using Stateless;

namespace FirmwareManager.FirmwareLoader
{
    internal class FirmwareLoaderViewModel : BaseViewModel, IDriveViewModel
    {
        #region PRIVATE FIELDS

        private readonly IEventAggregator eventAggregator;
        private readonly ICustomLogger logger;
        /// <summary>
        /// Created once per instance and passed to both child view models; PermitStateTransition
        /// drops any event carrying a different identifier, so other screens publishing the same
        /// event types cannot move this state machine.
        /// </summary>
        private Guid sharedViewModelIdentifer;
        /// <summary>
        /// Backing field mirrored from the state machine through OnTransitioned, so bindings on
        /// State get change notifications.
        /// </summary>
        private FirmwareLoaderState state;
        private StateMachine<FirmwareLoaderState, FirmwareLoaderTrigger> stateMachine;
        private IUiDriveContainer uiDriveContainer;
        private IView viewField;

        #endregion

        #region PUBLIC FIELDS

        private IPackageSelectorViewModel packageSelectorViewModel;
        private readonly ISummaryViewModel summaryViewModel;
        private readonly IUploadingProcessViewModel uploadingProcessViewModel;

        #endregion

        #region C-TOR

        public FirmwareLoaderViewModel(ICustomLogger logger,
            IEventAggregator eventAggregator,
            IUiDriveContainer uiDriveContainer,
            IPackageSelectorViewModel packageSelectorViewModel,
            IUploadingProcessViewModel uploadingProcessViewModel,
            ISummaryViewModel summaryViewModel)
        {
            this.summaryViewModel = summaryViewModel;
            this.uiDriveContainer = uiDriveContainer;
            this.eventAggregator = eventAggregator;
            this.PackageSelectorViewModel = packageSelectorViewModel;
            this.uploadingProcessViewModel = uploadingProcessViewModel;
            this.logger = logger;

            //create shared identifier
            sharedViewModelIdentifer = Guid.NewGuid();

            //initialize package selector ViewModel
            PackageSelectorViewModel.Initialize(sharedViewModelIdentifer, uiDriveContainer);
            // Both children receive the identifier before the state machine exists and before any
            // subscription, so the Guid is set before any of their events can be handled here.
            UploadingProcessViewModel.Initialize(sharedViewModelIdentifer);

            // Must run before the subscriptions below, because every handler calls
            // stateMachine.Fire.
            InitializeStateMachine();

            //subscribe events
            eventAggregator.GetEvent<LoadingPackageAcceptedEvent>()
                .Subscribe(LoadingPackageAccepted);

            eventAggregator.GetEvent<FirmwareUploadAbortedEvent>()
                .Subscribe(FirmwareUploadAborted);

            eventAggregator.GetEvent<FirmwareUploadFinishedEvent>()
                .Subscribe(FirmwareUploadFinished);
        }

        #endregion

        #region IDriveViewModel INTERFACE METHODS

        /// <inheritdoc />
        /// <summary>
        ///     Current application state.
        /// </summary>
        public string SerializedState => string.Empty;

        /// <inheritdoc />
        public bool CanClose => !UploadingProcessViewModel.IsProcessRunning;

        /// <summary>Set for a drive reached over Bluetooth; this screen has no Bluetooth path of its own.</summary>
        public bool IsBluetoothDrive { get; set; }

        /// <summary>
        /// Takes the same path as a direct attach.
        /// </summary>
        public void AttachToBluetoothDrive(int channel, int node) => AttachToDrive(channel, node);

        /// <inheritdoc />
        public void AttachToDrive(int channel, int node)
        {
            // The handlers are subscribed only after the container is attached; a repeated attach
            // does not double them because RegisterUserAuthenticationChanged unsubscribes first.
            uiDriveContainer.AttachToDrive(channel, node);
            //Register to events

            RegisterUserAuthenticationChanged();
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        ///     Dispose event aggregator subscribers.
        /// </summary>
        /// <param name="disposing">True - called by ViewModel, False - called by view</param>
        protected override void Dispose(bool disposing)
        {
            // Removes the three handlers subscribed in the constructor so the aggregator no longer
            // calls into this instance after disposal.
            eventAggregator.GetEvent<LoadingPackageAcceptedEvent>()
                .Unsubscribe(LoadingPackageAccepted);
            eventAggregator.GetEvent<FirmwareUploadAbortedEvent>()
                .Unsubscribe(FirmwareUploadAborted);
            eventAggregator.GetEvent<FirmwareUploadFinishedEvent>()
                .Unsubscribe(FirmwareUploadFinished);
            if (PackageSelectorViewModel != null)
            {
                PackageSelectorViewModel.Dispose();
                PackageSelectorViewModel = null;
            }

            // Nulling the container makes the later register/unregister helpers return early
            // instead of touching a disposed container.
            if (uiDriveContainer != null)
            {
                uiDriveContainer.Dispose();
                uiDriveContainer = null;
            }
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        ///     Handling user authentication state change.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event data</param>
        protected void DriveUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            // Only a loss of authentication asks for a close; null arguments and a user who is
            // still authenticated are ignored.
            if ((e == null) || e.IsUserAuthenticated)
                return;
            eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>()
                .Publish(new DriveViewModelCloseRequestedEventArgs(GetType(), e.Drive));
        }

        private void InitializeStateMachine()
        {
            stateMachine =
                new StateMachine<FirmwareLoaderState, FirmwareLoaderTrigger>(FirmwareLoaderState.PackageSelection);

            // Summary is never configured, so no trigger is permitted from it; once reached, the
            // machine stays there.
            stateMachine.Configure(FirmwareLoaderState.PackageSelection)
                .Permit(FirmwareLoaderTrigger.LoadingPackageAccepted, FirmwareLoaderState.BackupUploadAndRestore);
            // While uploading, an authentication loss publishes no close request and connection
            // changes do not toggle View.IsActive; an abort or a finish restores both handlers
            // through OnExit.
            stateMachine.Configure(FirmwareLoaderState.BackupUploadAndRestore)
                .OnEntry(RegisterDriveEvents)
                .Permit(FirmwareLoaderTrigger.FirmwareUploadAborted, FirmwareLoaderState.PackageSelection)
                .Permit(FirmwareLoaderTrigger.FirmwareUploadFinished, FirmwareLoaderState.Summary)
                .OnExit(RegisterUserAuthenticationChanged);

            // An empty handler makes unpermitted triggers no-ops instead of letting Stateless
            // throw; for example, LoadingPackageAccepted arriving during an upload is silently
            // dropped.
            stateMachine.OnUnhandledTrigger((state, trigger) => { });

            stateMachine.OnTransitioned(t => State = t.Destination);
            // Syncs the initial PackageSelection state, since OnTransitioned fires only on later
            // transitions.
            State = stateMachine.State;
        }

        private void PermitStateTransition(IdentifiableEventArgs e, FirmwareLoaderTrigger trigger)
        {
            // Null arguments or another instance's identifier leave the state unchanged.
            if (e == null)
                return;
            if (e.Identifier != sharedViewModelIdentifer)
                return;

            stateMachine.Fire(trigger);
        }

        private void FirmwareUploadAborted(IdentifiableEventArgs e)
        {
            PermitStateTransition(e, FirmwareLoaderTrigger.FirmwareUploadAborted);
        }

        private void FirmwareUploadFinished(IdentifiableEventArgs<UploadingProcessResultDTO> e)
        {
            // The state is captured before firing so a filtered or unpermitted event can be told
            // apart from a real transition.
            var previousState = stateMachine.State;
            PermitStateTransition(e, FirmwareLoaderTrigger.FirmwareUploadFinished);

            // The summary is configured only when this event moved the state machine on.
            if (stateMachine.State == previousState)
                return;
            // Runs only on the BackupUploadAndRestore to Summary move; a second finish event while
            // in Summary is ignored and does not reconfigure it.
            summaryViewModel.Configure(e.Payload);
        }

        private void LoadingPackageAccepted(IdentifiableEventArgs<FirmwareInfoAndPath> e)
        {
            var previousState = stateMachine.State;
            // If the trigger moved PackageSelection to BackupUploadAndRestore, OnEntry has already
            // removed the drive handlers before the process starts below.
            PermitStateTransition(e, FirmwareLoaderTrigger.LoadingPackageAccepted);
            if (stateMachine.State == previousState)
                return;

            //starts uploading process
            uploadingProcessViewModel.InitializeProcess(uiDriveContainer, e.Payload);
        }

        /// <summary>
        ///     Register to authentication change and connection change.
        /// </summary>
        private void RegisterUserAuthenticationChanged()
        {
            if (uiDriveContainer == null)
                return;
            // Unsubscribing before subscribing keeps each handler attached at most once, however
            // often this runs.
            uiDriveContainer.Unsubscribe(DriveUserAuthenticationStateChangedHandler);
            uiDriveContainer.Subscribe(DriveUserAuthenticationStateChangedHandler);
            uiDriveContainer.Unsubscribe(ConnectionChangedHandler);
            uiDriveContainer.Subscribe(ConnectionChangedHandler);
        }



        /// <summary>
        ///     Unregister events.
        /// </summary>
        private void RegisterDriveEvents()
        {
            // The container is null after Dispose, so this becomes a no-op.
            if (uiDriveContainer == null)
                return;

            uiDriveContainer.Unsubscribe(ConnectionChangedHandler);
            uiDriveContainer.Unsubscribe(DriveUserAuthenticationStateChangedHandler);
        }

        private void ConnectionChangedHandler(object sender, ConnectionChangedEventArgs e)
        {
            // Null arguments count as disconnected and deactivate the view.
            View.IsActive = e?.IsConnected ?? false;
        }

        #endregion

        #region PROPERTIES

        /// <inheritdoc />
        public IView View => viewField ?? (viewField = new FirmwareLoaderView(eventAggregator)
        {
            DataContext = this,
            IsActive = uiDriveContainer?.Drive?.IsConnected ?? false,
            CanClose = () => CanClose,
            Dispose = () =>
            {
                // The data context is cleared before disposing, which removes the view's binding
                // to this view model; the delegate always returns null.
                View.DataContext = null;
                Dispose();

                return null;
            }
        });

        public IPackageSelectorViewModel PackageSelectorViewModel
        {
            get => packageSelectorViewModel;
            private set => packageSelectorViewModel = value;
        }

        /// <summary>
        ///     Application state.
        /// </summary>
        public FirmwareLoaderState State
        {
            get => state;
            set
            {
                // Assigning the same state again raises no PropertyChanged.
                if (state == value)
                    return;
                state = value;
                NotifyPropertyChanged(nameof(State));
            }
        }

        public ISummaryViewModel SummaryViewModel => summaryViewModel;

        public IUploadingProcessViewModel UploadingProcessViewModel => uploadingProcessViewModel;

        #endregion
    }
}
