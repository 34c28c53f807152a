/*
 * Names where firmware metadata comes from: a loading package, an online drive or a local binary.
 */
namespace FirmwareManager.Common.Models // Used in xaml
{
    public enum FirmwareMetadataSource
    {
        LoadingPackage,
        OnlineDrive,
        LocalBinary
    }
}
