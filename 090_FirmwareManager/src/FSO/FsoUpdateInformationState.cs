/*
 * Possible states of the FSO update-information step, starting at Initial.
 */
namespace FirmwareManager.FSO
{
    public enum FsoUpdateInformationState
    {
        Initial,
        PackageIncompatibleOrUpdateNotNeeded,
        ReadyToBeUploaded,
        ReadyToFixUnstableFso
    }
}
