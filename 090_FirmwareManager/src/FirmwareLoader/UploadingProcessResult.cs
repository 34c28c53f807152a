/*
 * Final upload outcomes, which tell apart success and failure of backup, upload and parameter
 * restore.
 */
namespace FirmwareManager.FirmwareLoader
{
    public enum UploadingProcessResult
    {
        BackupFailed,
        BackupSucceededUploadingFailed,
        UploadingFailed,
        RestoreFailed,
        UploadingSucceeded,
        RestoreSucceeded
    }
}
