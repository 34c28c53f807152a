/*
 * Derives the module type from parsed version info data.
 */
namespace FirmwareManager.FSO
{
    public interface IFsoModuleTypeDeducer
    {
        FsoModuleType Deduce(FsoVersInfoData versionInfo);
    }
}
