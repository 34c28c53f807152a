/*
 * Lists FSO firmware states: current, up to date, ready to update, or unstable.
 */
namespace FirmwareManager.FSO
{
    public enum FsoFirmwareState
    {
        Current,
        UpToDate,
        ReadyToUpdate,
        Unstable,
    }
}
