/*
 * Accepts the connected channels only if there is at least one and each reports a software version
 * beginning with some loaded package's version prefix.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DS.DriveStartup.Core.Validation.Connection
{
    public class LooseConnectionValidator : IConnectionValidator
    {
        public ConnectionValidationResult Validate(IEnumerable<IChannelInfo> channels, DriveStartupPackage[] loadedPackages)
        {
            if (channels.Count() == 0)
            {
                return ConnectionValidationResult.WrongNumberOfBoards;
            }


            // The prefix is the first two characters: version "12.3" gives "12", so a channel on
            // "12.7" passes; no software packages means every channel fails.
            var swprefixes = loadedPackages.SelectMany(pack => pack.SoftwarePackages).Distinct().Select(sw => sw.Version.Substring(0,2));
            foreach(var channel in channels)
            {
                if (!swprefixes.Any(prefix => !channel.IsEmpty() && channel.SoftwareVersion.StartsWith(prefix))){
                    return ConnectionValidationResult.WrongTypeOfBoards;
                }
            }

            return ConnectionValidationResult.Ok;
        }

    }
}
