/*
 * Events for the upload process: step successes and failures, the verification outcome, the
 * continue-or-abort decision after a failed backup, and reset.
 */
namespace FirmwareManager.FirmwareLoader
{
    public enum UploadingProcessTrigger
    {
        Started,
        BackupCreated,
        FirmwareUploaded,
        VerificationSucceeded,
        VerificationFailed,
        ParametersRestored,
        BackupFailed,
        FirmwareUploadFailed,
        ParametersRestoreFailed,
        DecidedToContinueWithoutBackup,
        DecidedToAbortTheUpdate,
        Reset
    }
}
