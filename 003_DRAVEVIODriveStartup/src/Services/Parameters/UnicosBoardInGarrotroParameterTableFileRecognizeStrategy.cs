/*
 * Recognizes a Unicos board in a garrotro parameter table file by searching the table rows for the
 * software package version addresses configured for the Unicos platform. Rows are read through
 * their ParamId, ModAddr and Value children. When any version text is found, the override returns
 * the detected-status resource key instead of a version; otherwise it returns an empty string.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Parameters;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// This is a strategy for recognizing a drive parameters file 
    /// with a board type from the garrotro parameters table loaded from a parameters table source
    /// </summary>
    public class UnicosBoardInGarrotroParameterTableFileRecognizeStrategy : BoardTypeInParametersFileRecognizeStrategy
    {
        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnicosBoardInGarrotroParameterTableFileRecognizeStrategy(
            DriveParametersContainer boardParameters,
            ISoftwareInfoProvider softwareInfoProvider)
            : base(boardParameters, softwareInfoProvider, BoardPlatformType.Unicos, BoardTypeInParametersFileRecognizeStrategyPriorityEnum.GarrotroParameterTableUnicomm)
        {
            
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string ReadSoftwarePackageVersion(XElement driveElement, IEnumerable<XElement> driveParameters)
        {
            var result = new StringBuilder();
            var separator = "";
            // Each configured software package address is tried against the same rows.
            foreach (var swPackageAddress in BoardParameters[BoardPlatform].SwPackageVersion)
            {
                var relativeAddress = swPackageAddress.RelativeAddress;
                // Instance placeholders are rewritten into the form the garrotro table uses, so
                // "i{instance}" becomes "1_x{index}".
                relativeAddress = relativeAddress.Replace("i{instance}", "1_x{index}");
                // For example, a rewritten address "9.4" gives the pattern P\. 9.4\.[0-9]+, which
                // needs "P. ", the address, a dot and digits somewhere in "ParamId.ModAddr".
                var swPackageVersionAddressRegex = new Regex(@"P\. " + relativeAddress + @"\.[0-9]+");
                // SingleOrDefault throws if two rows match one pattern and gives null if none
                // does.
                var driveParameter = driveParameters.Where(n =>
                {
                    var paramIdElement = n.Element("ParamId");
                    var modAddressElement = n.Element("ModAddr");
                    return paramIdElement != null && modAddressElement != null && swPackageVersionAddressRegex.IsMatch(string.Format("{0}.{1}", paramIdElement.Value, modAddressElement.Value));
                }).SingleOrDefault();
                // Without a software info provider no value is collected, and the result is an
                // empty string.
                if (driveParameter != null && SoftwareInfoProvider != null)
                {
                    result.Append(separator);
                    // There is no blank-board check here, so an empty value simply adds nothing.
                    var swPackageString = driveParameter.Element("Value").Value.Trim();
                    result.Append(swPackageString);
                }
            }
            // Only non-whitespace text counts as a recognized version.
            if (result.Length > 0 &&
                !string.IsNullOrWhiteSpace(result.ToString()))
            {
                // The resource key, not the version text, signals that the board was detected.
                return ResourceKeys.DetectedRecognizeStatus;
            }

            return string.Empty;
        }
    }
}
