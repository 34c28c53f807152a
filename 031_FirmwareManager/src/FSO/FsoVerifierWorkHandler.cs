/*
 * Ends a firmware verification job: it checks the module and package data gathered by the
 * inherited reading steps with the upload verifier, then turns the outcome into a work result. The
 * constructor hands every collaborator to the base class, so the FinishWork override is the only
 * behaviour added here.
 */
using Core.Common;
using Core.Lib.Interface;
using FirmwareManager.Common.WorkHandlers;

namespace FirmwareManager.FSO
{
    internal class FsoVerifierWorkHandler : FsoDataReadingWorkHandler
    {
        public FsoVerifierWorkHandler(ICustomLogger logger, 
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
            IDrive drive) : base(logger, fsoFirmwareVersionProvider, fsoModuleTypeDeducer,
                fsoUpdatePackagePathProvider, localizationProvider, fsoFirmwareUploaderProgressUpdater,
                fsoFirmwareUploadVerifier, fsoWorkHandlerStepProvider, constraints, fsoPackageReader, fsoWorkHandlerContext, drive)
        {

        }  

        /// <summary>
        /// The progress display is closed with the finished text whether or not verification
        /// passed, so only the returned state tells success from failure.
        /// </summary>
        protected override WorkHandlerResult FinishWork(int progress) {
            FsoModuleAndPackageData fsoModuleAndPackageData = GetModuleAndPackageData();
            FsoFirmwareVersionCheckResult result = FsoFirmwareUploadVerifier.Verify(fsoModuleAndPackageData);
            WorkHandlerStepProvider.FsoResetWorkerStep(progress);

            string finishProgressText = LocalizationProvider.GetTranslation("TaskFinished");
            FsoFirmwareUploaderProgressUpdater.FinishProgress(finishProgressText);

            // The check result is attached in both cases, so callers receive it even when the
            // state is Finished_Error.
            ProgressState progressState = result.Success ? ProgressState.Finished : ProgressState.Finished_Error;
            return new WorkHandlerResult(progressState, result);
        }        
    }
}
