/*
 * Reads firmware version data from the drive's FSO module and from the matching update package,
 * then chooses the value passed to a later reset step. DoWork runs the steps in a fixed order: a
 * constraint check through the step provider, reading the module's version info, deducing the
 * module type, locating and reading the package, and comparing the two software versions. When the
 * versions match, it also runs diagnose, reset and authorization steps if the context holds no
 * diagnose event yet, reads the dynamic files and asks the verifier whether the upload is
 * complete. Results build up in instance fields and are packed into FsoModuleAndPackageData for
 * the caller, while progress is reported through the shared progress updater.
 */
#region

using System;
using System.ComponentModel;
using Core.Lib.Interface;
using FirmwareManager.Common.WorkHandlers;

#endregion

namespace FirmwareManager.FSO
{
    internal class FsoDataReadingWorkHandler : IWorkHandler
    {
        protected const string verificationFinishedXPath =
            "FirmwareManager/FSO/ReadingInformation/VerificationFinished";

        private readonly IFsoFirmwareUploaderConstraints mFsoFirmwareUploaderConstraints;
        private readonly IUiDrive mDrive;
        private readonly IFsoFirmwareVersionProvider mFsoFirmwareVersionProvider;
        private readonly IFsoModuleTypeDeducer mFsoModuleTypeDeducer;
        private readonly IFsoUpdatePackagePathProvider mFsoUpdatePackagePathProvider;
        private readonly IFsoWorkHandlerContext mFsoWorkHandlerContext;
        private readonly ICustomLogger mLogger;

        /// <summary>
        /// Taken from the drive in the constructor; it stays null when no drive is given, and every
        /// use checks for null.
        /// </summary>
        private readonly ISuppressibleDrive mSuppressibleDrive;

        private bool mDisposed;
        private FsoModuleType mFsoModuleType;
        /// <summary>
        /// Version info read from the drive by DetectFsoModule; CheckPackage and
        /// GetReadingConstraintsWorkerStepProgress read it afterwards, so DetectFsoModule must run
        /// first.
        /// </summary>
        private FsoFirmwareVersionCheckResult mFsoReadingResult;
        private string mFsoUpdatePackageFilePath;
        /// <summary>
        /// Version info read from the update package file by CheckPackage, compared with
        /// mFsoReadingResult by software version.
        /// </summary>
        private FsoFirmwareVersionCheckResult mFsoUpdatePackageVersionProvider;

        /// <summary>
        /// Reset to true on every progress calculation and replaced by the verifier's answer only
        /// when module and package versions match.
        /// </summary>
        private bool mIsFirmwareProperlyUpdated;

        public FsoDataReadingWorkHandler(ICustomLogger logger, IFsoFirmwareVersionProvider fsoFirmwareVersionProvider,
            IFsoModuleTypeDeducer fsoModuleTypeDeducer, IFsoUpdatePackagePathProvider fsoUpdatePackagePathProvider,
            ILocalizationProvider localizationProvider,
            IFsoFirmwareUploaderProgressUpdater fsoFirmwareUploaderProgressUpdater,
            IFsoFirmwareUploadVerifier fsoFirmwareUploadVerifier, IFsoWorkHandlerStepProvider fsoWorkHandlerStepProvider, IFsoFirmwareUploaderConstraints constraints,
            IFsoPackageReader fsoPackageReader, IFsoWorkHandlerContext fsoWorkHandlerContext, IUiDrive drive)
        {
            mFsoModuleTypeDeducer = fsoModuleTypeDeducer;
            mFsoUpdatePackagePathProvider = fsoUpdatePackagePathProvider;
            mFsoFirmwareVersionProvider = fsoFirmwareVersionProvider;
            mLogger = logger;
            mFsoWorkHandlerContext = fsoWorkHandlerContext;
            LocalizationProvider = localizationProvider;
            mFsoFirmwareUploaderConstraints = constraints;
            mDrive = drive;
            FsoFirmwareUploaderProgressUpdater = fsoFirmwareUploaderProgressUpdater;
            FsoFirmwareUploadVerifier = fsoFirmwareUploadVerifier;

            WorkHandlerStepProvider = fsoWorkHandlerStepProvider;
            if (WorkHandlerStepProvider != null)
            {
                // The step provider is given the same drive, package reader, progress updater and
                // context used here, so its steps report progress and share state through them.
                WorkHandlerStepProvider.Initialize(drive, fsoPackageReader,
                    fsoFirmwareUploaderProgressUpdater,
                    fsoWorkHandlerContext);
            }

            if (drive != null)
                mSuppressibleDrive = drive.GetSuppressibleDrive();
        }

        public BackgroundWorker BackgroundWorker
        {
            // Delegates to the progress updater, so assigning the worker here also sets where
            // progress reports go.
            get { return FsoFirmwareUploaderProgressUpdater.BackgroundWorker; }
            set { FsoFirmwareUploaderProgressUpdater.BackgroundWorker = value; }
        }

        protected IFsoFirmwareUploaderProgressUpdater FsoFirmwareUploaderProgressUpdater
        {
            get; private set;
        }

        protected IFsoFirmwareUploadVerifier FsoFirmwareUploadVerifier
        {
            get;
            private set;
        }
        protected ILocalizationProvider LocalizationProvider { get; private set; }

        // ReSharper disable once SuggestBaseTypeForParameter
        protected IFsoWorkHandlerStepProvider WorkHandlerStepProvider {
            get; private set;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public WorkHandlerResult DoWork()
        {
            WorkHandlerResult result;
            try
            {
                // Reload messages from the drive are suppressed while the work runs; the finally
                // block turns them back on for every exit path, including early returns and
                // exceptions.
                if (mSuppressibleDrive != null)
                    mSuppressibleDrive.SupressReloadMessage = true;

                result = WorkHandlerStepProvider.CheckConstraints();

                // A null result or any status other than Succeeded stops the work and is handed
                // back unchanged.
                if (result == null || result.Status != Core.Common.ProgressState.Succeeded)
                    return result;

                if (!DetectFsoModule())
                {
                    mLogger.Error("DetectingFsiModuleFailed");
                    // The failure message comes from the drive reading result that DetectFsoModule
                    // has just stored.
                    result = WorkHandlerStepProvider.ReturnFailedState(mFsoReadingResult.Message);
                    return result;
                }

                CheckPackage();

                // The returned value is either 90 or 25 and is passed to FinishWork for the reset
                // step.
                int progress = GetReadingConstraintsWorkerStepProgress();

                result = FinishWork(progress);
            }
            finally
            {
                if (mSuppressibleDrive != null)
                    mSuppressibleDrive.SupressReloadMessage = false;
            }
            return result;
        }

        protected virtual void Dispose(bool disposing)
        {
            // mDisposed makes repeated calls harmless; the step provider is disposed once and then
            // cleared.
            if (!mDisposed)
            {
                if (disposing)
                    if (WorkHandlerStepProvider != null)
                    {
                        WorkHandlerStepProvider.Dispose();
                        WorkHandlerStepProvider = null;
                    }
                mDisposed = true;
            }
        }

        protected virtual WorkHandlerResult FinishWork(int progress)
        {
            FsoModuleAndPackageData data = GetModuleAndPackageData();
            // The reset step runs only when the verifier reports that no update is required, using
            // the value chosen earlier; the work is reported as succeeded either way.
            if (!FsoFirmwareUploadVerifier.IsUpdateRequired(mDrive, data))
                WorkHandlerStepProvider.FsoResetWorkerStep(progress);

            string message = LocalizationProvider.GetTranslation("FsoStatusOk");
            FsoFirmwareUploaderProgressUpdater.FinishProgress(message);
            return new WorkHandlerResult(Core.Common.ProgressState.Succeeded, data);
        }

        protected FsoModuleAndPackageData GetModuleAndPackageData()
        {
            return new FsoModuleAndPackageData(mFsoModuleType, mFsoReadingResult, mFsoUpdatePackageFilePath,
                mFsoUpdatePackageVersionProvider, mIsFirmwareProperlyUpdated);
        }

        private void CheckPackage()
        {
            string message = LocalizationProvider.GetTranslation("CheckingUpdatePackage");
            // Each of the three phases adds 2 to the current progress before showing its message,
            // 6 in total.
            UpdateProgress(2);
            UpdateProgressMessage(message);
            // The module type is deduced from the drive's version info and then used to find the
            // package path, whose file is read for its own version info.
            mFsoModuleType = mFsoModuleTypeDeducer.Deduce(mFsoReadingResult.VersInfoData);

            message = LocalizationProvider.GetTranslation("LocatingUpdatePackage");
            UpdateProgress(2);
            UpdateProgressMessage(message);
            mFsoUpdatePackageFilePath = mFsoUpdatePackagePathProvider.GetPackageFilePath(mFsoModuleType);

            message = LocalizationProvider.GetTranslation("ReadingUpdatePackage");
            UpdateProgress(2);
            UpdateProgressMessage(message);
            mFsoUpdatePackageVersionProvider = mFsoFirmwareVersionProvider.FetchVersionInfoData(mFsoUpdatePackageFilePath);
        }

        private bool DetectFsoModule()
        {
            string message = LocalizationProvider.GetTranslation("DetectingFsoModule");
            UpdateProgressMessage(message);
            mFsoReadingResult = mFsoFirmwareVersionProvider.FetchVersionInfoData(mDrive);
            return mFsoReadingResult.Success;
        }

        private int GetReadingConstraintsWorkerStepProgress()
        {
            // 90 is returned when the drive has no version info or the two versions differ.
            int progress = 90;
            mIsFirmwareProperlyUpdated = true;

            if (mFsoReadingResult?.VersInfoData == null)
                return progress;

            UInt32? onThis = mFsoReadingResult.VersInfoData.SwVers;

            UInt32? onThatt = null;
            if (mFsoUpdatePackageVersionProvider?.VersInfoData != null)
            {
                onThatt = mFsoUpdatePackageVersionProvider.VersInfoData.SwVers;
            }
            // Two null versions count as equal; for example, drive SwVers 5 against package SwVers
            // 5 continues, while 5 against 6 returns 90 and leaves the firmware flag true.
            if (onThis != onThatt)
                return progress;

            // With no diagnose event stored in the context yet, the step provider records one,
            // resets and authorizes again with the configured number of trials after an FSO reset,
            // before the dynamic files are read.
            if (mFsoWorkHandlerContext.LastDiagnoseEvent == null)
            {
                WorkHandlerStepProvider.UpdateLastFsoDiagnoseEventInContext(15);
                WorkHandlerStepProvider.FsoResetWorkerStep(25);
                WorkHandlerStepProvider.AuthorizationWorkerStep(5, mFsoFirmwareUploaderConstraints.AuthorizationTrialsAfterFSOReset);
            }

            WorkHandlerStepProvider.ReadFsoDynFileFromFsoModule(20);
            WorkHandlerStepProvider.ReadFsoDynFileFromFsoPackage(2);

            string message= LocalizationProvider.GetTranslation("InconsistentDrive");
            UpdateProgress(2);
            UpdateProgressMessage(message);
            // Only here can the flag become false, judged from the context just filled by the
            // dynamic file reads.
            mIsFirmwareProperlyUpdated = FsoFirmwareUploadVerifier.IsFirmwareProperlyUploaded(mFsoWorkHandlerContext, mDrive);

            // When the versions match, the reset in FinishWork receives 25 instead of 90.
            progress = 25;
            return progress;
        }

        private void UpdateProgress(int e)
        {
            // Adds the increment to the updater's current value instead of setting it outright.
            FsoFirmwareUploaderProgressUpdater.CurrentProgress =
                FsoFirmwareUploaderProgressUpdater.CurrentProgress + e;
        }
        private void UpdateProgressMessage(string message)
        {
            FsoFirmwareUploaderProgressUpdater.UpdateProgressMessage(message);
        }
    }
}
