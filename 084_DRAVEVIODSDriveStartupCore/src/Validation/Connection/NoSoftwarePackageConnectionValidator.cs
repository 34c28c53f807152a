/*
 * Accepts any connection: Validate ignores both the channels and the loaded packages and returns
 * Ok, so nothing about the connected boards is checked.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using System.Collections.Generic;

namespace DRAVEVIO.DS.DriveStartup.Core.Validation.Connection
{
    public class NoSoftwarePackageConnectionValidator : IConnectionValidator
    {
        public ConnectionValidationResult Validate(IEnumerable<IChannelInfo> channels, DriveStartupPackage[] loadedPackages)
        {
            return ConnectionValidationResult.Ok;
        }
    }
}
