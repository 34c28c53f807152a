/*
 * Upload stages: creating a backup, a decision after a backup failure, uploading, restoring,
 * verification, failure and summary.
 */
namespace FirmwareManager.FirmwareLoader
{
    public enum UploadingProcessState
    {
        NotStarted,
        CreatingBackup,
        PostBackupFailureDecision,
        UploadingFirmware,
        RestoringParameters,
        UploadVerification,
        Failed,
        Summary
    }
}
