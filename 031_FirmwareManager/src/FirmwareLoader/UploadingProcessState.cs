/*
 * States of the uploading process, including a decision after a failed backup and an upload
 * verification state.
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
