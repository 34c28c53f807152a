/*
 * Events that select which FSO update information state comes next.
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
