/*
 * Package selection stages: validation, compatibility checks, whether acknowledgement is needed,
 * ready to load and upload start.
 */
namespace FirmwareManager.FirmwareLoader
{
    public enum PackageSelectionState
    {
        Initial,
        PackageValidation,
        CompatibilityChecking,
        CompatibilityAcknowledgementNeeded,
        CompatibilityAcknowledgementNotNeeded,
        ReadyToLoad,
        StartUploading
    }
}
