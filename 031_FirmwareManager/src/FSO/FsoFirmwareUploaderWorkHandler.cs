/*
 * Runs a fixed sequence of firmware upload steps against a drive and hands every step to a step
 * provider, which the constructor initializes with the drive, package reader, progress updater and
 * context. DoWork walks the list from GetWorkerSteps in order. It checks the provider's
 * constraints before each step and stops at the first result that is not Success. While the
 * sequence runs, the drive's reload message is suppressed, and it is restored afterwards.
 * Disposing releases the step provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    internal class FsoFirmwareUploaderWorkHandler : Common.WorkHandlers.IWorkHandler, IDisposable
    {
        private readonly IFsoFirmwareUploaderConstraints _constraints;
        private readonly IFsoFirmwareUploaderProgressUpdater _firmwareUploaderProgressUpdater;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ISuppressibleDrive _suppressibleDrive;

        private bool disposed;

        private IFsoWorkHandlerStepProvider _stepProvider;

        public FsoFirmwareUploaderWorkHandler(ILocalizationProvider localizationProvider, IFsoFirmwareUploaderConstraints constraints, IFsoWorkHandlerStepProvider fsoWorkHandlerStepProvider, IFsoFirmwareUploaderProgressUpdater fsoFirmwareUploaderProgressUpdater, IDrive drive, IFsoWorkHandlerContext fsoWorkHandlerContext, IFsoPackageReader fsoPackageReader)
        {
            // The provider is initialized here, before any step runs, so every lambda in
            // GetWorkerSteps works on this drive, package and context.
            if (fsoWorkHandlerStepProvider != null)
            {
                _stepProvider = fsoWorkHandlerStepProvider;
                _stepProvider.Initialize(drive, fsoPackageReader, fsoFirmwareUploaderProgressUpdater, fsoWorkHandlerContext);
            }

            // The suppressible view is taken once and reused by DoWork to switch the reload
            // message off and back on.
            if (drive != null)
            {
                _suppressibleDrive = drive.GetSuppressibleDrive();
            }

            _constraints = constraints;
            _localizationProvider = localizationProvider;
            _firmwareUploaderProgressUpdater = fsoFirmwareUploaderProgressUpdater;
        }

        /// <summary>
        /// The worker is held by the progress updater rather than by this class, so reads and
        /// writes go straight through to it.
        /// </summary>
        public BackgroundWorker BackgroundWorker {
            get => _firmwareUploaderProgressUpdater.BackgroundWorker;
            set => _firmwareUploaderProgressUpdater.BackgroundWorker = value;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public Common.WorkHandlers.WorkHandlerResult DoWork()
        {
            // Stays null only if a constraint check or step returns null. The Status test below
            // treats null as a failure and returns it unchanged.
            Common.WorkHandlers.WorkHandlerResult result = null;
            try
            {
                if (_suppressibleDrive != null)
                {
                    _suppressibleDrive.SupressReloadMessage = true;
                }

                // Steps run strictly in list order, and constraints are checked again before every
                // step, so a constraint that stops holding midway ends the run before the next
                // step starts.
                foreach (var workerStep in GetWorkerSteps())
                {
                    result = _stepProvider.CheckConstraints();
                    if (result?.Status != Core.Common.ProgressState.Success)
                    {
                        return result;
                    }

                    // A failed step ends the run with that step's result, and every later step is
                    // skipped, including the resets, the reboot and the final authorization.
                    result = workerStep.Invoke();
                    if (result?.Status != Core.Common.ProgressState.Success)
                    {
                        return result;
                    }
                }

                // Reached only when all fifteen steps succeed. The translated done message goes
                // both to the progress display and into the returned result.
                var taskDoneMessage = _localizationProvider.GetTranslation(Localization.Strings.Global.TASK_DONE);
                _firmwareUploaderProgressUpdater.FinishProgress(taskDoneMessage);
                result = new Common.WorkHandlers.WorkHandlerResult(Core.Common.ProgressState.Success, taskDoneMessage);
            }
            finally
            {
                // Runs on success, early return or exception, so DoWork never exits with the
                // reload message still suppressed.
                if (_suppressibleDrive != null)
                {
                    _suppressibleDrive.SupressReloadMessage = false;
                }
            }

            return result;
        }

        /// <summary>
        /// The disposed flag turns repeated calls into a no-op. Only the step provider is released,
        /// and only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_stepProvider != null)
                {
                    _stepProvider.Dispose();
                    _stepProvider = null;
                }
            }

            disposed = true;
        }

        /// <summary>
        /// The list is rebuilt on each call, and each entry is a deferred call, so constraint
        /// values and translations are read when the step runs. The upgrade message file uses
        /// FsoVersWriteTrialsCount, while the other file writes use WriteTrialsCount. Authorization
        /// with AuthorizationTrialsAfterFSOReset attempts follows the first reset and the final
        /// reboot.
        /// </summary>
        private List<Func<Common.WorkHandlers.WorkHandlerResult>> GetWorkerSteps()
        {
            return new List<Func<Common.WorkHandlers.WorkHandlerResult>>()
            {
                () => _stepProvider.AuthorizationWorkerStep(1, 1),
                () => _stepProvider.UpdateLastFsoDiagnoseEventInContext(1),
                () => _stepProvider.ReadMessagesWorkerStep(1),
                () => _stepProvider.WriteFileWithRebooting(FsoWorkHandlerStepProvider.SID_UPGRADE_MESSAGE_PATH, _constraints.FsoVersWriteTrialsCount, 1),
                () => _stepProvider.WriteFileWithRebooting(FsoWorkHandlerStepProvider.SID_UPGRADE_VERS_PATH, _constraints.WriteTrialsCount, 18),
                () => _stepProvider.WriteFileWithRebooting(FsoWorkHandlerStepProvider.SID_UPGRADE_PBMPKG_PATH, _constraints.WriteTrialsCount, 18),
                () => _stepProvider.WriteFileWithRebooting(FsoWorkHandlerStepProvider.SID_UPGRADE_TBPKG_PATH, _constraints.WriteTrialsCount, 18),
                () => _stepProvider.Wait(5, _constraints.WaitForFsoUpdateInMs, _localizationProvider.GetTranslation(Localization.Strings.Global.IDLE_CHANGING_FSO)),
                () => _stepProvider.FsoResetWorkerStep(5),
                () => _stepProvider.AuthorizationWorkerStep(1, _constraints.AuthorizationTrialsAfterFSOReset),
                () => _stepProvider.WriteFileWithRebooting(FsoWorkHandlerStepProvider.OUT_PRINTERCONTROL_UPDATE, _constraints.WriteTrialsCount, 18),
                () => _stepProvider.Wait(5, _constraints.WaitForFsoUpdateInMs, _localizationProvider.GetTranslation(Localization.Strings.Global.IDLE_CHANGING_FSO)),
                () => _stepProvider.FsoResetWorkerStep(5),
                () => _stepProvider.RebootDriveWorkerStep(1),
                () => _stepProvider.AuthorizationWorkerStep(1, _constraints.AuthorizationTrialsAfterFSOReset)
            };
        }
    }
}
