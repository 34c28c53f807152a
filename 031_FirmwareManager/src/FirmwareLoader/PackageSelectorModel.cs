/*
 * Runs firmware package selection for one shared view model through a Stateless state machine
 * driven by event-aggregator events. The constructor subscribes to four events, and every handler
 * fires into the machine, so Initialize must be called first to set the identifier that filters
 * events, store the drive container and build the machine. A selected package is validated, then
 * checked asynchronously against the drive behind a progress dialog, then may need a user
 * acknowledgement, and finally a start-uploading request publishes the accepted package. Each
 * state entry publishes a state-changed event tagged with the identifier and, where relevant, the
 * trigger that caused it. Dispose unsubscribes and disposes the compatibility finder.
 */
namespace FirmwareManager.FirmwareLoader
{
    using System;
    using System.Runtime.CompilerServices;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.ViewModel;
    using FirmwareManager.Common.Models;
    using FirmwareManager.Common.Providers;
    using LocalizationString = FirmwareManager.Resources.LocalizationString;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Core.Utils.Interfaces;
    using Stateless;

    /// <summary>
    /// Holds the selected package and its compatibility result as the machine's data; both are set
    /// only inside this class and are reset to their Empty values rather than to null.
    /// </summary>
    public class PackageSelectorModel : IPackageSelectorModel, IDisposable
    {
        private readonly IActionWithProgressProvider actionWithProgressProvider;
        private readonly IEventAggregator eventAggregator;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        /// <summary>
        /// Not readonly because Dispose disposes the finder and then clears this field, so the
        /// model owns the finder's lifetime.
        /// </summary>
        private ICompatibilityFinder compatibilityFinder;
        /// <summary>
        /// The last answer from an acknowledgement event, read by the guards on LoadPackage and
        /// AcknowledgeCancelled; selecting a new package does not reset it, and only the next
        /// acknowledgement overwrites it.
        /// </summary>
        private bool compatibilityAcknowledged;
        /// <summary>
        /// Guid.Empty until Initialize; events whose Identifier differs are ignored, except the
        /// upload-aborted event, which carries no identifier.
        /// </summary>
        private Guid sharedViewModelIdentifier;
        /// <summary>
        /// Null until Initialize creates it; State and every event handler dereference it.
        /// </summary>
        private StateMachine<PackageSelectionState, PackageSelectionTrigger> stateMachine;
        private IUiDriveContainer driveContainer;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PackageSelectorModel(
                ICustomLogger logger,
                IEventAggregator eventAggregator,
                ILocalizationProvider localizationProvider,
                ICompatibilityFinder compatibilityFinder,
                IActionWithProgressProvider actionWithProgressProvider)
        {
            this.localizationProvider = localizationProvider;
            this.actionWithProgressProvider = actionWithProgressProvider;
            this.logger = logger;
            this.eventAggregator = eventAggregator;
            this.compatibilityFinder = compatibilityFinder;
            // Subscriptions begin here, before Initialize, so Initialize should run before
            // matching events are published.
            this.SubscribeEvents();
        }

        public CompatibilityCheckResult Compatibility { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; } = CompatibilityCheckResult.Empty;

        public FirmwareInfoAndPath SelectedFirmware { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; } = FirmwareInfoAndPath.Empty;

        /// <summary>
        /// Reads the machine directly, so reading it before Initialize throws a
        /// NullReferenceException.
        /// </summary>
        public PackageSelectionState State
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.stateMachine.State; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPackageFileSelected(IdentifiableEventArgs<FirmwareInfoAndPath> args)
        {
            if (args != null && args.Identifier == this.sharedViewModelIdentifier)
            {
                // A null payload becomes Empty, which ValidatePackage then sends back to Initial.
                // The old compatibility result is cleared so it cannot be shown for the new
                // package. PackageSelected is permitted in every state except PackageValidation
                // and StartUploading; in those two it is only logged, and the new selection stays
                // stored without being validated.
                this.SelectedFirmware = args.Payload ?? FirmwareInfoAndPath.Empty;
                this.Compatibility = CompatibilityCheckResult.Empty;
                this.stateMachine.Fire(PackageSelectionTrigger.PackageSelected);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer)
        {
            this.Initialize(sharedViewModelIdentifer, driveContainer, PackageSelectionState.Initial);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, PackageSelectionState initialState)
        {
            this.sharedViewModelIdentifier = sharedViewModelIdentifer;
            this.driveContainer = driveContainer;
            this.stateMachine = new StateMachine<PackageSelectionState, PackageSelectionTrigger>(initialState);
            // Replaces Stateless's default exception for a trigger the current state does not
            // permit with a debug log entry.
            this.stateMachine.OnUnhandledTrigger(this.LogUnhandledTrigger);
            this.ConfigureInitial();
            this.ConfigurePackageValidation();
            this.ConfigureCompatibilityChecking();
            this.ConfigureCompatibilityAcknowledgementNeeded();
            this.ConfigureCompatibilityAcknowledgementNotNeeded();
            this.ConfigureReadyToLoad();
            this.ConfigureStartUploading();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PackageSelectionTrigger ToTrigger(CompatibilityCheckStatus status)
        {
            switch (status)
            {
                case CompatibilityCheckStatus.Compatible:
                    return PackageSelectionTrigger.Compatible;
                case CompatibilityCheckStatus.NoMetadataInPackage:
                    return PackageSelectionTrigger.NoMetadataInPackage;
                case CompatibilityCheckStatus.PackageIsOlder:
                    return PackageSelectionTrigger.OlderPackage;
                default:
                    return PackageSelectionTrigger.IncompatiblePackage;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void CheckCompatibility(FirmwareInfoAndPath firmwareInfo)
        {
            CompatibilityCheckResult result = await this.actionWithProgressProvider.ShowProgress(token => this.compatibilityFinder.IsPackageCompatibleWithDrive(this.driveContainer.Drive, firmwareInfo.PackageInfo), this.localizationProvider.GetTranslation(LocalizationString.LOADER_VALIDATE_PACKAGE), this.localizationProvider.GetTranslation(LocalizationString.TITLE_PROCESSING), false);
            // A null result is replaced by Empty, and Empty's Status then goes through ToTrigger
            // like any other status.
            this.Compatibility = result ?? CompatibilityCheckResult.Empty;
            // Fires in whatever state the machine is in when the check finishes. The outcome
            // triggers are permitted only in CompatibilityChecking, so if a new selection has
            // moved the machine on, the trigger is logged and changes nothing.
            this.stateMachine.Fire(ToTrigger(this.Compatibility.Status));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCompatibilityAcknowledged(IdentifiableEventArgs<CompatibilityAcknowledged> args)
        {
            if (args == null || args.Identifier != this.sharedViewModelIdentifier)
            {
                return;
            }

            // A missing payload counts as declined. The flag is set before firing so the guards
            // see the new answer.
            this.compatibilityAcknowledged = args.Payload?.Acknowledged ?? false;
            if (this.compatibilityAcknowledged)
            {
                // Permitted in both acknowledgement states and leads to ReadyToLoad; here the
                // guard passes because the flag was just set to true.
                this.stateMachine.Fire(PackageSelectionTrigger.LoadPackage);
                return;
            }

            // Only ReadyToLoad permits AcknowledgeCancelled, and its guard passes because the flag
            // was just cleared, so the machine goes back to CompatibilityAcknowledgementNeeded. In
            // CompatibilityAcknowledgementNeeded itself the trigger is only logged.
            this.stateMachine.Fire(PackageSelectionTrigger.AcknowledgeCancelled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureCompatibilityAcknowledgementNeeded()
        {
            StateMachine<PackageSelectionState, PackageSelectionTrigger>.StateConfiguration configure = this.stateMachine.Configure(PackageSelectionState.CompatibilityAcknowledgementNeeded);
            configure.OnEntryFrom(PackageSelectionTrigger.OlderPackage, this.OnOlderPackageEntered);
            configure.OnEntryFrom(PackageSelectionTrigger.IncompatiblePackage, this.OnIncompatiblePackageEntered);
            configure.OnEntryFrom(PackageSelectionTrigger.NoMetadataInPackage, this.OnNoMetadataInPackageEntered);
            configure.OnEntryFrom(PackageSelectionTrigger.AcknowledgeCancelled, this.OnAcknowledgeCancelledEntered);
            configure.PermitIf(PackageSelectionTrigger.LoadPackage, PackageSelectionState.ReadyToLoad, this.IsCompatibilityAcknowledged);
            configure.Permit(PackageSelectionTrigger.PackageSelected, PackageSelectionState.PackageValidation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureCompatibilityAcknowledgementNotNeeded()
        {
            StateMachine<PackageSelectionState, PackageSelectionTrigger>.StateConfiguration configure = this.stateMachine.Configure(PackageSelectionState.CompatibilityAcknowledgementNotNeeded);
            configure.OnEntry(this.OnStateEntered);
            configure.Permit(PackageSelectionTrigger.LoadPackage, PackageSelectionState.ReadyToLoad);
            configure.Permit(PackageSelectionTrigger.PackageSelected, PackageSelectionState.PackageValidation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureCompatibilityChecking()
        {
            StateMachine<PackageSelectionState, PackageSelectionTrigger>.StateConfiguration configure = this.stateMachine.Configure(PackageSelectionState.CompatibilityChecking);
            configure.OnEntry(this.OnCompatibilityCheckingEntered);
            configure.Permit(PackageSelectionTrigger.PackageSelected, PackageSelectionState.PackageValidation);
            configure.Permit(PackageSelectionTrigger.IncompatiblePackage, PackageSelectionState.CompatibilityAcknowledgementNeeded);
            configure.Permit(PackageSelectionTrigger.OlderPackage, PackageSelectionState.CompatibilityAcknowledgementNeeded);
            configure.Permit(PackageSelectionTrigger.NoMetadataInPackage, PackageSelectionState.CompatibilityAcknowledgementNeeded);
            configure.Permit(PackageSelectionTrigger.Compatible, PackageSelectionState.CompatibilityAcknowledgementNotNeeded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureInitial()
        {
            StateMachine<PackageSelectionState, PackageSelectionTrigger>.StateConfiguration configure = this.stateMachine.Configure(PackageSelectionState.Initial);
            configure.OnEntryFrom(PackageSelectionTrigger.PackageInvalid, this.OnPackageInvalid);
            configure.Permit(PackageSelectionTrigger.PackageSelected, PackageSelectionState.PackageValidation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigurePackageValidation()
        {
            StateMachine<PackageSelectionState, PackageSelectionTrigger>.StateConfiguration configure = this.stateMachine.Configure(PackageSelectionState.PackageValidation);
            configure.OnEntry(this.ValidatePackage);
            configure.Permit(PackageSelectionTrigger.PackageInvalid, PackageSelectionState.Initial);
            configure.Permit(PackageSelectionTrigger.PackageValid, PackageSelectionState.CompatibilityChecking);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureReadyToLoad()
        {
            StateMachine<PackageSelectionState, PackageSelectionTrigger>.StateConfiguration configure = this.stateMachine.Configure(PackageSelectionState.ReadyToLoad);
            configure.OnEntry(this.OnStateEntered);
            configure.PermitIf(PackageSelectionTrigger.AcknowledgeCancelled, PackageSelectionState.CompatibilityAcknowledgementNeeded, this.IsCompatibilityNotAcknowledged);
            configure.Permit(PackageSelectionTrigger.PackageSelected, PackageSelectionState.PackageValidation);
            configure.Permit(PackageSelectionTrigger.StartUploadingRequested, PackageSelectionState.StartUploading);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureStartUploading()
        {
            StateMachine<PackageSelectionState, PackageSelectionTrigger>.StateConfiguration configure = this.stateMachine.Configure(PackageSelectionState.StartUploading);
            configure.OnEntry(this.OnStartUploadingEntered);
            configure.Permit(PackageSelectionTrigger.ReturnedFromUploading, PackageSelectionState.ReadyToLoad);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeEvents()
        {
            this.eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Subscribe(this.OnFirmwareUploadAborted);
            this.eventAggregator.GetEvent<PackageFileSelectedUIEvent>().Subscribe(this.OnPackageFileSelected);
            this.eventAggregator.GetEvent<CompatibilityAcknowledgedUIEvent>().Subscribe(this.OnCompatibilityAcknowledged);
            this.eventAggregator.GetEvent<StartUploadingCommandRaisedUIEvent>().Subscribe(this.OnStartUploadingCommandRaised);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPackageInvalid()
        {
            this.SelectedFirmware = FirmwareInfoAndPath.Empty;
            this.Compatibility = CompatibilityCheckResult.Empty;
            this.PublishStateChanged(PackageSelectionTrigger.PackageInvalid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidatePackage()
        {
            if (this.SelectedFirmware == null)
            {
                this.stateMachine.Fire(PackageSelectionTrigger.PackageInvalid);
                return;
            }

            if (this.SelectedFirmware == FirmwareInfoAndPath.Empty)
            {
                this.stateMachine.Fire(PackageSelectionTrigger.PackageInvalid);
                return;
            }

            this.stateMachine.Fire(PackageSelectionTrigger.PackageValid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCompatibilityCheckingEntered()
        {
            // Publishes before starting the check, so listeners see CompatibilityChecking while
            // the progress dialog is open.
            this.PublishStateChanged(PackageSelectionTrigger.PackageValid);
            this.CheckCompatibility(this.SelectedFirmware);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFirmwareUploadAborted(EventArgs args)
        {
            this.stateMachine.Fire(PackageSelectionTrigger.ReturnedFromUploading);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStartUploadingEntered()
        {
            this.PublishStateChanged(PackageSelectionTrigger.StartUploadingRequested);
            // Hands the accepted package, tagged with this view model's identifier, to whichever
            // component performs the upload.
            IdentifiableEventArgs<FirmwareInfoAndPath> args = new IdentifiableEventArgs<FirmwareInfoAndPath>(this.sharedViewModelIdentifier, this.SelectedFirmware);
            this.eventAggregator.GetEvent<LoadingPackageAcceptedEvent>().Publish(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStateEntered()
        {
            // Used by states whose meaning does not depend on how they were reached, so no trigger
            // is reported.
            this.PublishStateChanged(default(PackageSelectionTrigger?));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCompatibilityAcknowledged()
        {
            return this.compatibilityAcknowledged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCompatibilityNotAcknowledged()
        {
            return !this.compatibilityAcknowledged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PublishStateChanged(PackageSelectionTrigger? trigger)
        {
            // Reads the machine's current state, which inside an entry action is the state being
            // entered.
            PackageSelectorStateChanged stateChanged = new PackageSelectorStateChanged(this, this.stateMachine.State, trigger);
            IdentifiableEventArgs<PackageSelectorStateChanged> args = new IdentifiableEventArgs<PackageSelectorStateChanged>(this.sharedViewModelIdentifier, stateChanged);
            this.eventAggregator.GetEvent<PackageSelectorStateChangedEvent>().Publish(args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStartUploadingCommandRaised(IdentifiableEventArgs args)
        {
            if (args == null || args.Identifier != this.sharedViewModelIdentifier)
            {
                return;
            }

            this.stateMachine.Fire(PackageSelectionTrigger.StartUploadingRequested);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnsubscribeEvents()
        {
            this.eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Unsubscribe(this.OnFirmwareUploadAborted);
            this.eventAggregator.GetEvent<StartUploadingCommandRaisedUIEvent>().Unsubscribe(this.OnStartUploadingCommandRaised);
            this.eventAggregator.GetEvent<CompatibilityAcknowledgedUIEvent>().Unsubscribe(this.OnCompatibilityAcknowledged);
            this.eventAggregator.GetEvent<PackageFileSelectedUIEvent>().Unsubscribe(this.OnPackageFileSelected);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                this.UnsubscribeEvents();
                if (this.compatibilityFinder != null)
                {
                    this.compatibilityFinder.Dispose();
                    this.compatibilityFinder = null;
                }

                this.SelectedFirmware = FirmwareInfoAndPath.Empty;
                this.Compatibility = CompatibilityCheckResult.Empty;
            }

            this.disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogUnhandledTrigger(PackageSelectionState state, PackageSelectionTrigger trigger)
        {
            // Formats the state and the rejected trigger with a format string from the
            // localization resources.
            this.logger.Debug(string.Format(LocalizationString.PACKAGE_SELECTION_STATE_CHANGED_LOG, state, trigger));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOlderPackageEntered()
        {
            this.PublishStateChanged(PackageSelectionTrigger.OlderPackage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnIncompatiblePackageEntered()
        {
            this.PublishStateChanged(PackageSelectionTrigger.IncompatiblePackage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNoMetadataInPackageEntered()
        {
            this.PublishStateChanged(PackageSelectionTrigger.NoMetadataInPackage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAcknowledgeCancelledEntered()
        {
            this.PublishStateChanged(PackageSelectionTrigger.AcknowledgeCancelled);
        }
    }
}
