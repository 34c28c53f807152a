/*
 * Tells whether firmware metadata comes from the loading package or from the online drive.
 */
namespace FirmwareManager.Common.Models
{
    public enum FirmwareMetadataSource
    {
        LoadingPackage,

        OnlineDrive
    }
}
