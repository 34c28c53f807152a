using System;
using FirmwareManager.Common.WorkHandlers;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Individual steps of an FSO work handler; each returns OK or FAILED.
    /// </summary>
    public interface IFsoWorkHandlerStepProvider : IDisposable
    {
        /// <summary>
        /// Channel and node of the drive set by Initialize.
        /// </summary>
        int Channel { get; }

        int Node { get; }

        /// <summary>
        /// Gets a worker step that tries to provide authorization to FSO
        /// </summary>
        /// <param name="numberOfTrials">The number of trials.</param>
        /// <returns>Result of the work step. The work step fails if authorization fails.</returns>
        WorkHandlerResult AuthorizationWorkerStep(int operationProgress, int numberOfTrials);

        /// <summary>
        /// Checks the constraints.
        /// </summary>
        /// <returns>OK result if the drive has proper FSO side constraints. FAILED if constraints are not met.</returns>
        WorkHandlerResult CheckConstraints();
        
        /// <summary>
        /// Call before any step; the steps use these objects.
        /// </summary>
        void Initialize(IUiDrive drive,IFsoPackageReader fsoPackageReader,  
            IFsoFirmwareUploaderProgressUpdater progressUpdater, IFsoWorkHandlerContext fsoWorkHandlerContext);


        /// <summary>
        /// Resets the FSO (via RESET_DESTROY_DATA command).
        /// </summary>
        /// <param name="operationProgress">The progress contribution to the overall work progress.</param>
        /// <returns>Result of the work step. FAILED if the write operation throws an exception, otherwise OK.</returns>
        WorkHandlerResult FsoResetWorkerStep(int operationProgress);

        /// <summary>
        /// Stores the module's DYN content in the context.
        /// </summary>
        WorkHandlerResult ReadFsoDynFileFromFsoModule(int operationProgress);


        /// <summary>
        /// Stores the package's DYN content in the context.
        /// </summary>
        WorkHandlerResult ReadFsoDynFileFromFsoPackage(int operationProgress);

        /// <summary>
        /// Reads the fault log messages.
        /// </summary>
        /// <param name="operationProgress">The progress contribution to the overall work progress.</param>
        /// <returns>Result of the work step. </returns>
        WorkHandlerResult ReadMessagesWorkerStep(int operationProgress);


        /// <summary>
        /// Reboots the drive via SD_CARD_OPERATIONS(3) command.
        /// </summary>
        /// <param name="operationProgress">The progress contribution to the overall work progress.</param>
        /// <returns>Result of the work step. FAILED if the write operation throws an exception, otherwise OK.</returns>
        WorkHandlerResult RebootDriveWorkerStep(int operationProgress);


        /// <summary>
        /// Builds a FAILED result carrying the message, so a sequence can stop.
        /// </summary>
        WorkHandlerResult ReturnFailedState(string message);

        /// <summary>
        /// Waits for timeout while moving progress by estimatedProgress.
        /// </summary>
        WorkHandlerResult Wait(int estimatedProgress, int timeout, string message);

        /// <summary>
        /// Stores the last diagnose event in the context for the verifier.
        /// </summary>
        WorkHandlerResult UpdateLastFsoDiagnoseEventInContext(int operationProgress);


        /// <summary>
        /// Writes a file to the FSO side using the default FSO file writer: IFsoFileWriter.
        /// </summary>
        /// <param name="fsoFileName">Name of the FSO file.</param>
        /// <param name="trials">The number of trials in the default writer to "write until success".</param>
        /// <param name="estimatedProgressForWriting">The estimated progress for writing (computation factor for progress steps).</param>
        /// <returns>Result of the work step. FAILED if the write operation throws an exception, otherwise OK.</returns>
        WorkHandlerResult WriteFile(string fsoFileName, int trials, int estimatedProgressForWriting);

        /// <summary>
        /// Writes a file to the FSO side using the default FSO file writer: IFsoFileWriter.
        /// After a certain amount of write attempts, the FSO is also force-restarted before further write attempts.
        /// </summary>
        /// <param name="fsoFileName">Name of the FSO file.</param>
        /// <param name="trials">The number of trials in the default writer to "write until success". Used only when a force restart of FSO has failed, too.</param>
        /// <param name="estimatedProgressForWriting">The estimated progress for writing (computation factor for progress steps).</param>
        /// <returns>Result of the work step. FAILED if the write operation throws an exception, otherwise OK.</returns>
        WorkHandlerResult WriteFileWithRebooting(string fsoFileName, int trials, int estimatedProgressForWriting);
    }
}
