/*
 * Maps parsed FSO version info to an FsoModuleType, which may be unknown.
 */
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    public interface IFsoModuleTypeDeducer
    {
        FsoModuleType Deduce(FsoVersInfoData versionInfo);
    }
}
