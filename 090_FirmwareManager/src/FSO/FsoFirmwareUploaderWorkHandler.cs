/*
 * Runs the FSO upload as a fixed sequence of steps and stops at the first failure. Each step is
 * delegated to the step provider, which the constructor initializes with the drive, package
 * reader, progress updater and context. DoWork checks the provider's constraints again before
 * every step, so a step never starts once a constraint has failed. While DoWork runs, reload
 * messages on the drive are suppressed. Dispose releases the step provider, so DoWork must be
 * called before Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Common;
using Core.Lib.Interface;
using FirmwareManager.Common.WorkHandlers;

namespace FirmwareManager.FSO
{
    /// <summary>
    ///   Provides actions which are necessary to perform fso uploading flow.
    /// </summary>
    internal class FsoFirmwareUploaderWorkHandler : IWorkHandler
    {
        /// <summary>
        /// Localization keys; GetTranslation turns them into the text shown to the user at the end
        /// of the upload and during the wait steps.
        /// </summary>
        private const string downloadingFinishedXPath = "/FirmwareManager/FSO/Uploading/DownloadingFinished";
        /// <summary>
        /// Progress amounts passed to the steps. Across the fifteen steps they add up to 99: six
        /// short steps at 1, four long file writes at 18, and four waits or resets at 5.
        /// </summary>
        private const int longOperationProgress = 18;
        private const int mediumOperationProgress = 5;
        private const int shortOperationProgress = 1;
        private const string waitingForFsoModuleXPath = "/FirmwareManager/FSO/Uploading/WaitingForFSOModule";

        private readonly IFsoFirmwareUploaderConstraints constraints;
        private readonly IFsoFirmwareUploaderProgressUpdater fsoFirmwareUploaderProgressUpdater;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ISuppressibleDrive suppressibleDrive;
        private bool disposedValue;
        private IFsoWorkHandlerStepProvider workHandlerStepProvider;

        public FsoFirmwareUploaderWorkHandler(
            ILocalizationProvider localizationProvider,
            IFsoFirmwareUploaderConstraints constraints,
            IFsoWorkHandlerStepProvider fsoWorkHandlerStepProvider,
            IFsoFirmwareUploaderProgressUpdater fsoFirmwareUploaderProgressUpdater,
            IUiDrive drive,
            IFsoWorkHandlerContext fsoWorkHandlerContext,
            IFsoPackageReader fsoPackageReader)
        {
            workHandlerStepProvider = fsoWorkHandlerStepProvider;
            this.localizationProvider = localizationProvider;
            this.constraints = constraints;
            this.fsoFirmwareUploaderProgressUpdater = fsoFirmwareUploaderProgressUpdater;
            // The provider receives the package reader and the progress updater here, so its steps
            // use the same updater that DoWork finishes at the end.
            workHandlerStepProvider?.Initialize(drive, fsoPackageReader, fsoFirmwareUploaderProgressUpdater, fsoWorkHandlerContext);

            // This stays null when no drive is given, and DoWork then skips suppressing reload
            // messages.
            suppressibleDrive = drive?.GetSuppressibleDrive();
        }

        public BackgroundWorker BackgroundWorker
        {
            // The worker is kept on the progress updater rather than here, so progress reports go
            // through the updater's worker.
            get => fsoFirmwareUploaderProgressUpdater.BackgroundWorker;
            set => fsoFirmwareUploaderProgressUpdater.BackgroundWorker = value;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // This suppresses finalization because Dispose(bool) has already released the step
            // provider.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        public WorkHandlerResult DoWork()
        {
            try
            {
                if (suppressibleDrive != null)
                {
                    // Reload messages from the drive stay suppressed for the whole sequence,
                    // because the steps write files and reboot the drive on purpose.
                    suppressibleDrive.SupressReloadMessage = true;
                }

                // execute uploading operations
                foreach (var operation in GenerateUpdateOperations())
                {
                    // Constraints are checked before each operation, not once, so a constraint
                    // that fails partway through stops the sequence before the next step starts.
                    var constraintsCheckResult = workHandlerStepProvider.CheckConstraints();

                    // A null result also counts as not succeeded and is returned as it is, so
                    // callers can get null back.
                    if (constraintsCheckResult?.Status != ProgressState.Succeeded)
                    {
                        return constraintsCheckResult;
                    }

                    var operationResult = operation.Invoke();
                    // The first step that does not succeed ends the sequence, and none of the
                    // later steps in the list run.
                    if (operationResult?.Status != ProgressState.Succeeded)
                    {
                        return operationResult;
                    }
                }

                // The finishing message is shown by the progress updater and also returned in the
                // result, so both carry the same text.
                var downloadingFinishMessage = localizationProvider.GetTranslation(downloadingFinishedXPath);
                fsoFirmwareUploaderProgressUpdater.FinishProgress(downloadingFinishMessage);

                return new WorkHandlerResult(ProgressState.Succeeded, downloadingFinishMessage);
            }
            finally
            {
                // This runs on a return, on a failure and on an exception alike, so suppression
                // never outlives DoWork.
                if (suppressibleDrive != null)
                {
                    suppressibleDrive.SupressReloadMessage = false;
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The disposedValue guard makes repeated Dispose calls do nothing after the first.
                if (disposing && workHandlerStepProvider != null)
                {
                    workHandlerStepProvider.Dispose();
                    // The provider is cleared to null, so any later call to DoWork cannot reuse
                    // the disposed provider.
                    workHandlerStepProvider = null;
                }

                disposedValue = true;
            }
        }

        private List<Func<WorkHandlerResult>> GenerateUpdateOperations()
        {
            // The list holds lambdas, so constraint values and translations are read only when
            // each step runs. The order matters: the FSO files are written before the firmware
            // files, each FSO reset comes after its wait, and authorization is repeated after each
            // reset and after the final reboot.
            return new List<Func<WorkHandlerResult>>
            {
                // Fso only requests
                () => workHandlerStepProvider.AuthorizationWorkerStep(shortOperationProgress, 1),
                () => workHandlerStepProvider.UpdateLastFsoDiagnoseEventInContext(shortOperationProgress),
                () => workHandlerStepProvider.ReadMessagesWorkerStep(shortOperationProgress),

                // Fso and Firmware requests
                () => workHandlerStepProvider.WriteFileWithRebooting("FSO_VERS.dat", constraints.FsoVersWriteTrialsCount, shortOperationProgress),
                () => workHandlerStepProvider.WriteFileWithRebooting("CPU1FIRM.bin", constraints.WriteTrialsCount, longOperationProgress),
                () => workHandlerStepProvider.WriteFileWithRebooting("CPU2FIRM.bin", constraints.WriteTrialsCount, longOperationProgress),
                () => workHandlerStepProvider.WriteFileWithRebooting("FPGAFIRM.bin", constraints.WriteTrialsCount, longOperationProgress),
                () => workHandlerStepProvider.Wait(mediumOperationProgress, constraints.WaitForFsoUpdateInMs, localizationProvider.GetTranslation(waitingForFsoModuleXPath)),
                () => workHandlerStepProvider.FsoResetWorkerStep(mediumOperationProgress),

                // Fso only requests
                () => workHandlerStepProvider.AuthorizationWorkerStep(shortOperationProgress, constraints.AuthorizationTrialsAfterFSOReset),
                () => workHandlerStepProvider.WriteFileWithRebooting("FSO_DYN.dat", constraints.WriteTrialsCount, longOperationProgress),
                () => workHandlerStepProvider.Wait(mediumOperationProgress, constraints.WaitForFsoUpdateInMs, localizationProvider.GetTranslation(waitingForFsoModuleXPath)),
                () => workHandlerStepProvider.FsoResetWorkerStep(mediumOperationProgress),

                () => workHandlerStepProvider.RebootDriveWorkerStep(shortOperationProgress),
                () => workHandlerStepProvider.AuthorizationWorkerStep(shortOperationProgress, constraints.AuthorizationTrialsAfterFSOReset),
            };
        }
    }
}
