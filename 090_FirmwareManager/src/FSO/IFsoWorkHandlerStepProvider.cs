/*
 * Supplies the separate steps of an FSO upload, each returning a WorkHandlerResult so a caller can
 * run them in sequence and stop on failure. Initialize binds the drive, the package reader, the
 * progress updater and the shared work context. The Channel and Node properties give the target.
 * Most steps take a progress amount for the running total.
 */
using Core.Lib.Interface;
using FirmwareManager.Common.WorkHandlers;
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoWorkHandlerStepProvider : IDisposable
    {
        int Channel { get; }

        int Node { get; }

        WorkHandlerResult AuthorizationWorkerStep(int operationProgress, int numberOfTrials);

        WorkHandlerResult CheckConstraints();

        WorkHandlerResult FsoResetWorkerStep(int operationProgress);

        void Initialize(IUiDrive drive, IFsoPackageReader fsoPackageReader, IFsoFirmwareUploaderProgressUpdater progressUpdater, IFsoWorkHandlerContext fsoWorkHandlerContext);

        WorkHandlerResult IsDriveConnected();

        /// <summary>
        /// The module and package readers pair with the module and package dyn content slots in the
        /// work context.
        /// </summary>
        WorkHandlerResult ReadFsoDynFileFromFsoModule(int operationProgress);

        WorkHandlerResult ReadFsoDynFileFromFsoPackage(int operationProgress);

        WorkHandlerResult ReadMessagesWorkerStep(int operationProgress);

        WorkHandlerResult RebootDriveWorkerStep(int operationProgress);

        WorkHandlerResult ReturnFailedState(string message);

        WorkHandlerResult UpdateLastFsoDiagnoseEventInContext(int operationProgress);

        WorkHandlerResult Wait(int estimatedProgress, int timeout, string message);

        /// <summary>
        /// Both write variants take the package file name, a trial count and an estimated progress
        /// share.
        /// </summary>
        WorkHandlerResult WriteFile(string fsoFileName, int trials, int estimatedProgressForWriting);

        WorkHandlerResult WriteFileWithRebooting(string fsoFileName, int trials, int estimatedProgressForWriting);
    }
}
