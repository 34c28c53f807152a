/*
 * Lists the six states of a serial device firmware upload.
 */
namespace FirmwareManager.FirmwareLoader
{
    public enum SerialDeviceUploadingState
    {
        NotStarted,
        Uploading,
        Verification,
        Failed,
        DriveReconnectFailed,
        Succeeded
    }
}
