/*
 * Returns firmware with its path, either for a given drive or, by control board type, for a memory
 * stick package.
 */
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using FirmwareManager.Common.Models;

namespace FirmwareManager.Common.Providers
{
    public interface IFb14SupportPackageProvider
    {
        FirmwareInfoAndPath GetFirmware(IDrive drive);

        FirmwareInfoAndPath GetMemoryStickPackage(string controlBoardType);
    }
}
