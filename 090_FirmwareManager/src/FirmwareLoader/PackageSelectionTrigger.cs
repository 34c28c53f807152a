/*
 * Events for package selection: selection, validity, compatibility outcomes such as an older or
 * incompatible package, a cancelled acknowledgement, loading, the upload request and the return
 * from uploading.
 */
namespace FirmwareManager.FirmwareLoader
{
    public enum PackageSelectionTrigger
    {
        PackageSelected,
        PackageInvalid,
        PackageValid,
        Compatible,
        NoMetadataInPackage,
        OlderPackage,
        IncompatiblePackage,
        AcknowledgeCancelled,
        LoadPackage,
        StartUploadingRequested,
        ReturnedFromUploading
    }
}
