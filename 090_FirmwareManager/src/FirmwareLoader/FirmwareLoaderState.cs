/*
 * Top-level loader stages: reading data, package selection, upload with backup and restore, and
 * summary.
 */
namespace FirmwareManager.FirmwareLoader
{
    public enum FirmwareLoaderState
    {
        ReadingData,
        PackageSelection,
        BackupUploadAndRestore,
        Summary
    }
}
