/*
 * Decides, per drive, whether an FSO firmware package should be uploaded, and announces the
 * outcome over the event aggregator. Initialize stores the drive and package data and builds a
 * fresh state machine. It then asks the verifier for a trigger and fires it, moving the machine
 * from Initial into a result state whose entry action publishes a state-changed event. A
 * start-upload UI event with the same identifier then publishes the upload request and the
 * accepted firmware description. Every published event carries the shared identifier so listeners
 * can match it to one view model.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using FirmwareManager.FirmwareLoader;
using Microsoft.Practices.Prism.PubSubEvents;
using Stateless;
using System;

namespace FirmwareManager.FSO {
    public class FsoUpdateModel : IFsoUpdateModel, IDisposable {
        private readonly IEventAggregator eventAggregator;
        private readonly IFsoFirmwareUploadVerifier fsoFirmwareUploadVerifier;
        private readonly ICustomLogger logger;
        /// <summary>
        /// Tags every published event and filters incoming start-upload events; it stays Guid.Empty
        /// until Initialize is given a non-null drive container.
        /// </summary>
        private Guid sharedViewModelIdentifer;
        private StateMachine<FsoUpdateInformationState, FsoUpdateInformationTrigger> stateMachine;
        private IUiDriveContainer driveContainer;

        /// <summary>
        /// Set only on the disposing path, so a repeat Dispose call returns early without
        /// unsubscribing twice.
        /// </summary>
        private bool disposed = false;

        public FsoModuleAndPackageData FsoModuleAndPackageData { get; private set; }

        public FsoUpdateModel(ICustomLogger logger, IEventAggregator eventAggregator, IFsoFirmwareUploadVerifier fsoFirmwareUploadVerifier) {
            this.logger = logger;
            this.eventAggregator = eventAggregator;
            this.fsoFirmwareUploadVerifier = fsoFirmwareUploadVerifier;
            // Starts from the empty data; Initialize and Dispose fall back to the same value.
            this.FsoModuleAndPackageData = FsoModuleAndPackageData.Empty;

            // Subscribing here means start-upload events are received from construction, even
            // before Initialize.
            RegisterToEvents();
        }

        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, FsoModuleAndPackageData data) {
            // Without a drive there is nothing to check: the data is cleared and no state machine
            // is built or fired.
            if (driveContainer == null) {
                this.FsoModuleAndPackageData = FsoModuleAndPackageData.Empty;
                return;
            }

            this.FsoModuleAndPackageData = data ?? FsoModuleAndPackageData.Empty;
            this.sharedViewModelIdentifer = sharedViewModelIdentifer;
            this.driveContainer = driveContainer;
            // Configure must run before the trigger is fired, because it replaces the state
            // machine with a new one in Initial; calling Initialize again therefore starts the
            // evaluation from scratch.
            Configure();
            RegisterToFsoStateChangedEvent();
        }

        private void RegisterToFsoStateChangedEvent() {
            // The verifier compares the drive with the package data and returns a trigger; for
            // example UpdateIsNeeded moves Initial to ReadyToBeUploaded, whose entry action
            // publishes that state together with the trigger.
            FsoUpdateInformationTrigger trigger = fsoFirmwareUploadVerifier.GetFsoUpdateInformation(driveContainer.Drive, this.FsoModuleAndPackageData);
            stateMachine.Fire(trigger);
        }

        private void ConfigureStateEntry() {
            stateMachine.Configure(FsoUpdateInformationState.Initial)
                .OnEntry(() => RegisterToFsoStateChangedEvent())
                .Permit(FsoUpdateInformationTrigger.UpdateIsNeeded, FsoUpdateInformationState.ReadyToBeUploaded)
                .Permit(FsoUpdateInformationTrigger.UpdateIsNotNeeded, FsoUpdateInformationState.PackageIncompatibleOrUpdateNotNeeded)
                .Permit(FsoUpdateInformationTrigger.NotCompatible, FsoUpdateInformationState.PackageIncompatibleOrUpdateNotNeeded)
                .Permit(FsoUpdateInformationTrigger.MayNeedUpdate, FsoUpdateInformationState.ReadyToFixUnstableFso);

        }

        private void ConfigureStatePackageIncompatibleOrUpdateNotNeeded() {
            stateMachine.Configure(FsoUpdateInformationState.PackageIncompatibleOrUpdateNotNeeded)
                .OnEntryFrom(FsoUpdateInformationTrigger.NotCompatible, () => FireStateChanged(FsoUpdateInformationTrigger.NotCompatible))
                .OnEntryFrom(FsoUpdateInformationTrigger.UpdateIsNotNeeded, () => FireStateChanged(FsoUpdateInformationTrigger.UpdateIsNotNeeded));
        }

        private void ConfigureStateReadyToBeUploaded() {
            stateMachine.Configure(FsoUpdateInformationState.ReadyToBeUploaded)
                .OnEntry(() => FireStateChanged(FsoUpdateInformationTrigger.UpdateIsNeeded));
        }

        private void ConfigureStateReadyToFixUnstableFso() {
            stateMachine.Configure(FsoUpdateInformationState.ReadyToFixUnstableFso)
                .OnEntry(() => FireStateChanged(FsoUpdateInformationTrigger.MayNeedUpdate));
        }

        private void RegisterToEvents() {
            eventAggregator.GetEvent<StartUploadingCommandRaisedUIEvent>().Subscribe(OnStartUploadingCommandRaised);
        }

        private void Configure() {
            stateMachine = new StateMachine<FsoUpdateInformationState, FsoUpdateInformationTrigger>(FsoUpdateInformationState.Initial);
            ConfigureStateEntry();
            ConfigureStatePackageIncompatibleOrUpdateNotNeeded();
            ConfigureStateReadyToBeUploaded();
            ConfigureStateReadyToFixUnstableFso();
            // With this handler, a trigger not permitted in the current state is logged at debug
            // level instead of throwing; this covers any trigger fired from a result state, since
            // only Initial has permitted transitions.
            stateMachine.OnUnhandledTrigger((e, m) => logger.Debug(String.Format("FsoUpdateModel. state: {0}, trigger: {1}", e, m)));
        }

        private void FireStateChanged(FsoUpdateInformationTrigger? e ) {
            // Reports the machine's current state with the trigger that explains it; the trigger
            // is nullable, so the event may carry none.
            var eventArgs = new FsoUpdateInformationStateChanged(this, this.stateMachine.State, e);
            var putEventAggregator = new IdentifiableEventArgs<FsoUpdateInformationStateChanged>(this.sharedViewModelIdentifer, eventArgs);
            eventAggregator.GetEvent<FsoUpdateInformationStateChangedEvent>().Publish(putEventAggregator);
        }
        private void OnStartUploadingCommandRaised(IdentifiableEventArgs e) {
            if (e == null) {
                return;
            }

            // Events for other view models are ignored, so several models can share one
            // aggregator.
            if (e.Identifier != this.sharedViewModelIdentifer) {
                return;
            }

            // Publishes the current state with the StartUploadingRequested trigger without firing
            // it on the machine, so the state does not change.
            FireStateChanged(FsoUpdateInformationTrigger.StartUploadingRequested);
            // The version is turned into text here; module type, version and path come from the
            // data held since Initialize.
            var model = new FsoFirmwareToBeUploadedDTO(this.FsoModuleAndPackageData.DriveFsoModuleType, this.FsoModuleAndPackageData.PackageVersion.ToString(), this.FsoModuleAndPackageData.PackagePath);
            var accpetedModel = new IdentifiableEventArgs<FsoFirmwareToBeUploadedDTO>(this.sharedViewModelIdentifer, model);
            eventAggregator.GetEvent<FsoFirmwareUpdateAccepted>().Publish(accpetedModel);
        }

        private void UnRegisterFromEvents() {
            eventAggregator.GetEvent<StartUploadingCommandRaisedUIEvent>().Unsubscribe(OnStartUploadingCommandRaised);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the managed path does work, resetting the data and unsubscribing; a call with
        /// disposing false leaves disposed unset.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (this.disposed) {
                return;
            }
            if (disposing) {
                this.FsoModuleAndPackageData = FsoModuleAndPackageData.Empty;
                UnRegisterFromEvents();
                disposed = true;
            }
        }
    }
}
