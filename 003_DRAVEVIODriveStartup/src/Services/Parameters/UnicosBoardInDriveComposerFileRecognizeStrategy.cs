/*
 * Recognizes a Unicos board in a drive composer parameters export by searching the drive's
 * parameter elements for the software package version addresses configured for the Unicos
 * platform. The constructor fixes the platform and priority and hands the board parameter table
 * and software info provider to the base class. The override returns the first word of the drive
 * type when at least one version value is found, and an empty string when none is found or when a
 * blank value is seen.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// This is a strategy for recognizing a board type in drive composer file parameters file by board software platform (board type - main software id composition table)
    /// </summary>
    public class UnicosBoardInDriveComposerFileRecognizeStrategy : BoardTypeInParametersFileRecognizeStrategy
    {
        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnicosBoardInDriveComposerFileRecognizeStrategy(
            DriveParametersContainer boardParameters,
            ISoftwareInfoProvider softwareInfoProvider) 
            : base(boardParameters, softwareInfoProvider, BoardPlatformType.Unicos, BoardTypeInParametersFileRecognizeStrategyPriorityEnum.ComposerParametersFileUnicomm)
        {
            
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string ReadSoftwarePackageVersion(XElement driveElement, IEnumerable<XElement> driveParameters)
        {
            // Collects the version texts found; it only decides whether anything was found and is
            // never returned.
            var result = new StringBuilder();
            var separator = "";
            // Each configured software package address is tried in turn against the same parameter
            // list.
            foreach (var swPackageAddress in BoardParameters[BoardPlatform].SwPackageVersion)
            {
                var relativeAddress = swPackageAddress.RelativeAddress;
                relativeAddress = relativeAddress.Replace("i{instance}", "1_x{index}");
                // Same pattern rules as the garrotro strategy: the address is unescaped and the
                // match is unanchored.
                var swPackageVersionAddressRegex = new Regex(@"P\. " + relativeAddress + @"\.[0-9]+");
                // SingleOrDefault gives null when nothing matches and throws when two parameters
                // match, so each address pattern must select at most one parameter.
                var driveParameter = driveParameters.Where(n =>
                {
                    var idElement = n.Element(XmlParameters.Id);
                    var addressElement = n.Element(XmlParameters.Address);
                    // Id and address are joined as "Id.Address" before matching, and elements
                    // lacking either child are skipped.
                    return idElement != null && addressElement != null && swPackageVersionAddressRegex.IsMatch(string.Format("{0}.{1}", idElement.Value, addressElement.Value));
                }).SingleOrDefault();
                // Without a software info provider nothing is ever collected, so the method ends
                // with an empty string.
                if (driveParameter != null && SoftwareInfoProvider != null)
                {
                    result.Append(separator);
                    var swPackageString = driveParameter.Element(XmlParameters.Value).Value.Trim();
                    // A blank value or the blank board code ends the whole search at once, so a
                    // later address cannot turn an empty board into a recognized one.
                    if (string.IsNullOrWhiteSpace(swPackageString) || string.Equals(swPackageString, Common.Services.Constants.BlankBoardMainSoftwarePackageVersionTypeCode))
                    {
                        return string.Empty;
                    }
                    result.Append(swPackageString);
                    separator = "; ";
                }
            }
            // A whitespace-only collection counts as nothing found.
            if (result.Length > 0 &&
                !string.IsNullOrWhiteSpace(result.ToString()))
            {
                // Returns the first space-separated word of the DriveType element, so "A1 B2"
                // gives "A1".
                return driveElement.Element(XmlParameters.DriveType).Value.Trim().Split(' ').FirstOrDefault();
            }

            return string.Empty;
        }
    }
}
