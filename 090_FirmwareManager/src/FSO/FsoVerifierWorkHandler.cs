/*
 * Finishes an FSO verification work item by gathering the module and package data through the base
 * class and running the upload verifier on it. It then resets the worker step and closes progress
 * with a localized finished message. A successful verifier result maps to a Succeeded work state
 * and any failure maps to Canceled, with the verifier's result attached either way.
 */
using Core.Lib.Interface;
using FirmwareManager.Common.WorkHandlers;

namespace FirmwareManager.FSO
{
    internal class FsoVerifierWorkHandler : FsoDataReadingWorkHandler
    {
        /// <summary>
        /// Every dependency goes straight to FsoDataReadingWorkHandler; this class adds only its
        /// finishing step.
        /// </summary>
        public FsoVerifierWorkHandler(
            ICustomLogger logger,
            IFsoFirmwareVersionProvider fsoFirmwareVersionProvider,
            IFsoModuleTypeDeducer fsoModuleTypeDeducer,
            IFsoUpdatePackagePathProvider fsoUpdatePackagePathProvider,
            ILocalizationProvider localizationProvider,
            IFsoFirmwareUploaderProgressUpdater fsoFirmwareUploaderProgressUpdater,
            IFsoFirmwareUploadVerifier fsoFirmwareUploadVerifier,
            IFsoWorkHandlerStepProvider fsoWorkHandlerStepProvider,
            IFsoFirmwareUploaderConstraints constraints,
            IFsoPackageReader fsoPackageReader,
            IFsoWorkHandlerContext fsoWorkHandlerContext,
            IUiDrive drive) : base(
            logger,
            fsoFirmwareVersionProvider,
            fsoModuleTypeDeducer,
            fsoUpdatePackagePathProvider,
            localizationProvider,
            fsoFirmwareUploaderProgressUpdater,
            fsoFirmwareUploadVerifier,
            fsoWorkHandlerStepProvider,
            constraints,
            fsoPackageReader,
            fsoWorkHandlerContext,
            drive)
        { }

        protected override WorkHandlerResult FinishWork(int progress)
        {
            var moduleAndPackageData = GetModuleAndPackageData();
            var result = FsoFirmwareUploadVerifier.Verify(moduleAndPackageData);

            // The step is reset and progress is finished after verification, whatever its outcome,
            // so the progress display is closed in both cases.
            WorkHandlerStepProvider.FsoResetWorkerStep(progress);
            var finalProgressMessage = LocalizationProvider.GetTranslation(verificationFinishedXPath);
            FsoFirmwareUploaderProgressUpdater.FinishProgress(finalProgressMessage);

            return new WorkHandlerResult(
                result.Success
                    ? Core.Common.ProgressState.Succeeded
                    : Core.Common.ProgressState.Canceled,
                result);
        }
    }
}
