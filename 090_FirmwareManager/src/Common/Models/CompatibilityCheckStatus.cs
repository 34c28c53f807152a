namespace FirmwareManager.Common.Models
{
    public enum CompatibilityCheckStatus
    {
        Compatible,                       // Firmware should work without problems, always check FW release notes.
        Incompatible,                     // Firmware or control board not compatible
        /// <summary>
        /// The drive reports no firmware data to compare against.
        /// </summary>
        NoFirmwareDataOnDrive,
        NoMetadataInPackage,              // Packages without metadata: Kernel and preloader
        PackageIsOlder                    // SP-2.3 Selected firmware is older than current
    }
}
