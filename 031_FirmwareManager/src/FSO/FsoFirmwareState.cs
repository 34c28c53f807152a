/*
 * States an FSO firmware is reported in, from Current to Unstable.
 */
namespace FirmwareManager.FSO
{
    public enum FsoFirmwareState
    {
        Current,

        UpToDate,

        ReadyToUpdate,

        Unstable
    }
}
