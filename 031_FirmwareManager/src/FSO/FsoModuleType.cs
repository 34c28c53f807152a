/*
 * The two supported FSO module types, plus one for unknown or unsupported.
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
