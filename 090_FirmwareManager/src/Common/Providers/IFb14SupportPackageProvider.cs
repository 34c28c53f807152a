/*
 * Finds a firmware package with its path for a drive, or a memory-stick package for a control
 * board type.
 */
using Core.Lib.Interface;
using FirmwareManager.Common.Models;
using System;

namespace FirmwareManager.Common.Providers
{
    public interface IFb14SupportPackageProvider
    {
        FirmwareInfoAndPath GetFirmware(IUiDrive drive);

        FirmwareInfoAndPath GetMemoryStickPackage(String controlBoardType);
    }
}
