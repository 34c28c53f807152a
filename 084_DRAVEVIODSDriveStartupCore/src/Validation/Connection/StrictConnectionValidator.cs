/*
 * Validates connected drive channels against all software packages in the given startup packages,
 * returning the first failing stage. The stages are equal counts, then a matching two-character
 * version prefix for each channel, then an exact one-to-one version match.
 */
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Packaging;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DS.DriveStartup.Core.Validation.Connection
{
    public class StrictConnectionValidator : IConnectionValidator
    {
        public ConnectionValidationResult Validate(IEnumerable<IChannelInfo> channels, DriveStartupPackage[] dsPackages)
        {
            // Example: two packages holding 1 and 2 software entries require exactly 3 channels.
            if (channels.Count() != dsPackages.Sum(dsp => dsp.SoftwarePackages.Count()))
            {
                return ConnectionValidationResult.WrongNumberOfBoards;
            }

            var prefixes = dsPackages.SelectMany(p => p.SoftwarePackages).Select(sw => sw.Version.Substring(0, 2));
            // Any empty channel fails here, since the IsEmpty test sits inside the prefix
            // predicate.
            if (channels.Any(channel => !prefixes.Any(prefix => !channel.IsEmpty() && channel.SoftwareVersion.StartsWith(prefix))))
            {
                return ConnectionValidationResult.WrongTypeOfBoards;
            }

            if (!VersionsMatchStrictly(channels, dsPackages))
            {
                return ConnectionValidationResult.WrongVersionOfBoards;
            }

            return ConnectionValidationResult.Ok;
        }

        private bool VersionsMatchStrictly(IEnumerable<IChannelInfo> channels, DriveStartupPackage[] dsPackages)
        {
            // Each channel consumes one software entry with an identical version, so duplicate
            // versions must match in count. Example: software {"A1","A1"} with channels
            // {"A1","A2"} leaves one entry unmatched, giving false.
            var softwareList = dsPackages.SelectMany(p => p.SoftwarePackages).ToList();
            foreach (var channel in channels.ToList())
            {
                var match = softwareList.FirstOrDefault(software => channel.SoftwareVersion == software.Version);
                if (match == null)
                {
                    // With equal counts, an unmatched channel guarantees a leftover entry, so
                    // stopping early still returns false.
                    break;
                }
                softwareList.Remove(match);
            }
            return softwareList.Count == 0;
        }
    }
}
