/*
 * Names the two module kinds handled, plus a catch-all value.
 */
namespace FirmwareManager.FSO
{
    public enum FsoModuleType
    {
        Fso12,
        Fso21,
        UnknownOrNotSupported
    }
}
