/*
 * Events that move the firmware loader between its stages.
 */
namespace FirmwareManager.FirmwareLoader
{
    public enum FirmwareLoaderTrigger
    {
        DataReadingFinished,
        LoadingPackageAccepted,
        FirmwareUploadAborted,
        FirmwareUploadFinished
    }
}
