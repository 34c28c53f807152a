/*
 * Runs the firmware loading workflow for one drive in three stages: choosing a package, backing
 * up, uploading and restoring, and showing a summary. A Stateless state machine holds the current
 * stage, and the State property mirrors it for binding. Child view models raise events through the
 * shared event aggregator, tagged with a Guid created in the constructor. The matching handlers
 * here fire the machine's triggers and then pass the event payload to the next child. Drive
 * connection and authentication handlers are attached by AttachToDrive and are detached for as
 * long as the upload stage lasts.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Lib.ViewModel.Events;
using FirmwareManager.Common.Models;
using Microsoft.Practices.Prism.PubSubEvents;
using Stateless;
using Stateless.Graph;
using System;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Implements IDriveViewModel, so it can be attached to a drive by channel and node and asked
    /// whether it may close.
    /// </summary>
    internal class FirmwareLoaderViewModel : BaseViewModel, IDriveViewModel
    {
        #region Fields

        private readonly IEventAggregator eventAggregator;

        private readonly ICustomLogger logger;

        /// <summary>
        /// Created once per instance and handed to the child view models. Events whose Identifier
        /// differs are ignored, so instances sharing one aggregator do not react to each other's
        /// events.
        /// </summary>
        private Guid sharedViewModelIdentifer;

        private FirmwareLoaderState state;

        /// <summary>
        /// Built by InitializeStateMachine in the constructor before the aggregator subscriptions
        /// are made, so no handler can run while it is unset.
        /// </summary>
        private StateMachine<FirmwareLoaderState, FirmwareLoaderTrigger> stateMachine;

        private IUiDriveContainer uiDriveContainer;

        private IView view;

        #endregion Fields

        #region Constructors

        public FirmwareLoaderViewModel(ICustomLogger logger, IEventAggregator eventAggregator,
            IUiDriveContainer uiDriveContainer, IPackageSelectorViewModel packageSelectorViewModel,
            IUploadingProcessViewModel uploadingProcessViewModel,ISummaryViewModel summaryViewModel)
        {
            // Must exist before the children are initialized, because they receive it straight
            // away.
            sharedViewModelIdentifer = Guid.NewGuid();
            this.logger = logger;
            this.eventAggregator = eventAggregator;

            this.uiDriveContainer = uiDriveContainer;

            PackageSelectorViewModel = packageSelectorViewModel;
            PackageSelectorViewModel.Initialize(sharedViewModelIdentifer, uiDriveContainer);

            UploadingProcessViewModel = uploadingProcessViewModel;
            UploadingProcessViewModel.Initialize(sharedViewModelIdentifer);
            SummaryViewModel = summaryViewModel;

            InitializeStateMachine();

            this.eventAggregator.GetEvent<LoadingPackageAcceptedEvent>().Subscribe(OnLoadingPackageAccepted);
            this.eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Subscribe(OnFirmwareUploadAborted);
            this.eventAggregator.GetEvent<FirmwareUploadFinishedEvent>().Subscribe(OnFirmwareUploadFinished);
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Blocks closing while the upload process reports that it is running.
        /// </summary>
        public bool CanClose => !UploadingProcessViewModel.IsProcessRunning;

        public IPackageSelectorViewModel PackageSelectorViewModel { get; private set; }

        public string SerializedState => string.Empty;

        /// <summary>
        /// Raises a change notification only when the value actually changes. Its writers are the
        /// state machine's transition callback and the initial sync.
        /// </summary>
        public FirmwareLoaderState State
        {
            get => state;
            set
            {
                if (state == value)
                    return;

                state = value;
                NotifyPropertyChanged(nameof(State));
            }
        }

        public ISummaryViewModel SummaryViewModel { get; }

        public IUploadingProcessViewModel UploadingProcessViewModel { get; }

        /// <summary>
        /// Built on first access. OnConnectionChanged also goes through this getter, so a
        /// connection event can create the view.
        /// </summary>
        public IView View
        {
            get
            {
                if (view == null)
                {
                    CreateAndSetupView();
                }

                return view;
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Attaches the container to the given channel and node first, then starts listening for
        /// connection and authentication changes on it.
        /// </summary>
        public void AttachToDrive(int channel, int node)
        {
            uiDriveContainer.AttachToDrive(channel, node);

            SubscribeToDriveEvents();
        }

        /// <summary>
        /// Disposes the package selector and drops the aggregator subscriptions, so the aggregator
        /// no longer calls into this instance. It then disposes the drive container through an
        /// IDisposable cast. Members set to null are skipped on a later call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (PackageSelectorViewModel != null)
            {
                PackageSelectorViewModel.Dispose();
                PackageSelectorViewModel = null;
            }
            eventAggregator.GetEvent<LoadingPackageAcceptedEvent>().Unsubscribe(OnLoadingPackageAccepted);
            eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Unsubscribe(OnFirmwareUploadAborted);
            eventAggregator.GetEvent<FirmwareUploadFinishedEvent>().Unsubscribe(OnFirmwareUploadFinished);

            if (uiDriveContainer != null)
            {
                ((IDisposable)uiDriveContainer).Dispose();
                uiDriveContainer = null;
            }
        }

        /// <summary>
        /// A null argument is ignored. When the drive reports that the user is no longer
        /// authenticated, it publishes a request to close view models of this type for that drive.
        /// This handler is detached during the upload stage.
        /// </summary>
        protected void DriveUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (!e.IsUserAuthenticated)
            {
                eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Publish(new DriveViewModelCloseRequestedEventArgs(GetType(), e.Drive));
            }
        }

        private void CreateAndSetupView()
        {
            // IsActive starts true only when a container, its drive and a live connection all
            // exist. CanClose is passed as a delegate, so the view reads the current value each
            // time it asks.
            view = new FirmwareLoaderView(eventAggregator)
            {
                DataContext = this,
                IsActive = uiDriveContainer?.Drive?.IsConnected ?? false,
                CanClose = () => CanClose
            };

            // The view calls this when it is disposed. It unbinds the view from this instance
            // before disposing the view model. The delegate's result is always null.
            view.Dispose = () =>
            {
                view.DataContext = null;
                Dispose();

                return null;
            };
        }

        /// <summary>
        /// Drops null events and events from other instances. Otherwise it fires the trigger, which
        /// has no effect if the current state does not permit it.
        /// </summary>
        private void HandleInnerEventWithFiringTheTrigger(IdentifiableEventArgs args, FirmwareLoaderTrigger trigger)
        {
            if (args == null || args.Identifier != sharedViewModelIdentifer)
            {
                return;
            }

            stateMachine.Fire(trigger);
        }

        private void InitializeStateMachine()
        {
            stateMachine = new StateMachine<FirmwareLoaderState, FirmwareLoaderTrigger>(FirmwareLoaderState.PackageSelection);
            // Stateless throws on a trigger the current state does not permit. This handler does
            // nothing instead, so stray or late events leave the state unchanged. Summary permits
            // no trigger, so once it is reached the machine stays there.
            stateMachine.OnUnhandledTrigger((state, trigger) =>
            {
                return;
            });

            // Copies each destination into State, so bound views switch stage.
            stateMachine.OnTransitioned(transition =>
            {
                State = transition.Destination;
            });

            // Syncs State with the initial PackageSelection before any transition.
            State = stateMachine.State;

            stateMachine.Configure(FirmwareLoaderState.PackageSelection)
                .Permit(FirmwareLoaderTrigger.LoadingPackageAccepted, FirmwareLoaderState.BackupUploadAndRestore);

            // Drive handlers are detached on entry and reattached on exit, so during the upload
            // IsActive does not change and no close request is published. Abort returns to
            // PackageSelection and finish moves to Summary.
            stateMachine.Configure(FirmwareLoaderState.BackupUploadAndRestore)
                .OnEntry(UnsubscribeDriveEvents)
                .Permit(FirmwareLoaderTrigger.FirmwareUploadAborted, FirmwareLoaderState.PackageSelection)
                .Permit(FirmwareLoaderTrigger.FirmwareUploadFinished, FirmwareLoaderState.Summary)
                .OnExit(SubscribeToDriveEvents);

            // Logs the configured state graph in DOT format at debug level.
            logger.Debug(UmlDotGraph.Format(stateMachine.GetInfo()));
        }

        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // A null argument marks the view inactive.
            View.IsActive = e?.IsConnected ?? false;
        }

        private void OnFirmwareUploadAborted(IdentifiableEventArgs args)
        {
            HandleInnerEventWithFiringTheTrigger(args, FirmwareLoaderTrigger.FirmwareUploadAborted);
        }

        private void OnFirmwareUploadFinished(IdentifiableEventArgs<UploadingProcessResultDTO> args)
        {
            // The state is compared before and after to learn whether the transition happened. For
            // example, a finish event from another instance, or one that arrives during
            // PackageSelection, leaves the state unchanged, so the summary is not configured.
            var previousState = stateMachine.State;
            HandleInnerEventWithFiringTheTrigger(args, FirmwareLoaderTrigger.FirmwareUploadFinished);
            if (stateMachine.State == previousState)
            {
                return;
            }
            SummaryViewModel.Configure(args.Payload);
        }

        private void OnLoadingPackageAccepted(IdentifiableEventArgs<FirmwareInfoAndPath> args)
        {
            // Same pattern: the uploading child starts with the chosen package only if the trigger
            // moved the machine from PackageSelection to BackupUploadAndRestore.
            var previousState = stateMachine.State;
            HandleInnerEventWithFiringTheTrigger(args, FirmwareLoaderTrigger.LoadingPackageAccepted);
            if (stateMachine.State == previousState)
            {
                return;
            }
            UploadingProcessViewModel.InitializeProcess(uiDriveContainer, args.Payload);
        }

        private void SubscribeToDriveEvents()
        {
            if (uiDriveContainer == null)
            {
                return;
            }

            // Runs both from AttachToDrive and on every exit from the upload stage, so the
            // handlers are removed before they are added again.
            UnsubscribeDriveEvents();

            uiDriveContainer.Subscribe(OnConnectionChanged);
            uiDriveContainer.Subscribe(DriveUserAuthenticationStateChangedHandler);
        }

        private void UnsubscribeDriveEvents()
        {
            if (uiDriveContainer == null)
            {
                return;
            }

            // Also the entry action of the upload stage.
            uiDriveContainer.Unsubscribe(OnConnectionChanged);
            uiDriveContainer.Unsubscribe(DriveUserAuthenticationStateChangedHandler);
        }

        #endregion Methods

    }
}
