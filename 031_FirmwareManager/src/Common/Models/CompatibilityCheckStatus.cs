/*
 * Possible outcomes of checking whether a package fits a drive.
 */
namespace FirmwareManager.Common.Models
{
    public enum CompatibilityCheckStatus
    {
        Compatible,

        Incompatible,

        NoFirmwareDataOnDrive,

        NoMetadataInPackage,

        PackageIsOlder
    }
}
