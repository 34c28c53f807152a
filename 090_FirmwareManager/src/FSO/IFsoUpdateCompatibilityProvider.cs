/*
 * Gives the drive firmware version a module type requires, and whether a drive may update;
 * IsUpdateAllowed returns a nullable bool, so callers must handle null.
 */
using Core.Lib.Interface;
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoUpdateCompatibilityProvider
    {
        Version GetRequiredDriveFWVersion(FsoModuleType fsoModuleType);

        bool? IsUpdateAllowed(IUiDrive drive, FsoModuleType fsoModuleType);
    }
}
