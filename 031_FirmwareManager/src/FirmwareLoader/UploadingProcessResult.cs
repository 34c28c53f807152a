/*
 * Final outcomes of uploading, telling which of backup, upload or restore failed or succeeded.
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
