/*
 * Classifies a set of connected channels against the software packages inside the loaded drive
 * startup packages. An empty channel set fails first, and a software version match by any
 * non-empty channel succeeds. Otherwise the board types decide whether the failure is a wrong
 * version or a wrong board type.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.DriveStartup.Packaging;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DS.DriveStartup.Core.Validation.Connection
{
    /// <summary>
    /// Validates the package contains the resources using the software version
    /// </summary>
    public class MultidriveConnectionValidator : IConnectionValidator
    {
        /// <summary>
        /// Validates the channels against supported software version.
        /// </summary>
        /// <param name="channels">The channels.</param>
        /// <param name="loadedPackages">The array containing the packages to provide support for each channel.</param>
        /// <returns>Validation result</returns>
        public ConnectionValidationResult Validate(IEnumerable<IChannelInfo> channels, DriveStartupPackage[] loadedPackages)
        {
            if (!channels.Any())
                return ConnectionValidationResult.WrongNumberOfBoards;

            IEnumerable<string> channelsSupportedByPackages = loadedPackages.SelectMany(pack => pack.SoftwarePackages).Distinct().Select(sw => (string)sw.Version);
            DriveStartupPackage packageToUse = loadedPackages.First();
            foreach (IChannelInfo channel in channels)
            {
                // Versions are compared case-insensitively with null read as empty, so "V1.2"
                // matches "v1.2". The first matching channel ends the search with Ok.
                if (channelsSupportedByPackages.Any(ver => !channel.IsEmpty() && ((string)channel.SoftwareVersion ?? "").Equals((string)ver ?? "", System.StringComparison.InvariantCultureIgnoreCase)))
                    return ConnectionValidationResult.Ok;
            }

            bool found = false;
            List<string> supportedBoardNames = loadedPackages.SelectMany(pckg => pckg.SoftwarePackages).Select(swPckg => (string)swPckg.Info.BoardType).ToList();
            foreach (IChannelInfo channel in channels)
            {
                // Unlike the version test, board names are compared with List.Contains using
                // default, case-sensitive string equality, and empty channels are not skipped.
                if (supportedBoardNames.Contains(channel.BoardType))
                {
                    found = true;
                    break;
                }
            }

            // Reaching here means no version matched, so a known board type means the version is
            // at fault.
            if (!found)
                return ConnectionValidationResult.WrongTypeOfBoards;
            else
                return ConnectionValidationResult.WrongVersionOfBoards;
        }
    }
}
