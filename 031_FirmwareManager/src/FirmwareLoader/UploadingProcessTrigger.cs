/*
 * Triggers for UploadingProcessState. Backup, upload, verification and restore each have one
 * success and one failure trigger, plus the user's choice to continue without backup or abort, and
 * Reset.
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
