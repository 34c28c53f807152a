/*
 * Outcome values, such as the one GetFsoUpdateInformation on the verifier returns.
 */
namespace FirmwareManager.FSO
{
    public enum FsoUpdateInformationTrigger
    {
        UpdateIsNeeded,
        UpdateIsNotNeeded,
        NotCompatible,
        StartUploadingRequested,
        MayNeedUpdate
    }
}
