/*
 * Top-level firmware loader stages, from reading data to summary.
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
