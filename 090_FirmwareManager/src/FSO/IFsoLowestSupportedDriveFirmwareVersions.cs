/*
 * Gives the lowest supported drive firmware version per module type, plus the lowest and highest
 * defined.
 */
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoLowestSupportedDriveFirmwareVersions
    {
        Version GetHighestDefined();

        Version GetLowestDefined();

        Version GetVersion(FsoModuleType type);
    }
}
