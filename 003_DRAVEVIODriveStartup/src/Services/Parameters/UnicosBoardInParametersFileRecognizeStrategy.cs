/*
 * Recognizes the Unicos board type: the inherited RecognizeBoardType looks up the software package
 * version built here. Each address in the Unicos SwPackageVersion list is matched against the
 * parameters' Address elements. The matched RawValue texts are joined with dots. The heuristic
 * recognizer tries strategies by descending OrderingPriority.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    public class UnicosBoardInParametersFileRecognizeStrategy : BoardTypeInParametersFileRecognizeStrategy
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="BoardTypeInParametersFileRecognizeStrategy" /> class.
        /// </summary>
        /// <param name="boardParameters">The board parameters container.</param>
        /// <param name="softwareInfoProvider">The software information provider.</param>
        public UnicosBoardInParametersFileRecognizeStrategy(DriveParametersContainer boardParameters, DriveConnectorAPI.Software.ISoftwareInfoProvider softwareInfoProvider)
            : base(boardParameters, softwareInfoProvider, DriveConnectorAPI.DriveConnectivity.BoardPlatformType.Unicos)
        {
            // The base constructor called here leaves OrderingPriority at its default, so it is
            // set afterwards.
            OrderingPriority = BoardTypeInParametersFileRecognizeStrategyPriorityEnum.Very_High;
        }
        #endregion

        #region Protected
        /// <summary>
        /// Reads the software package version from the parameters file.
        /// </summary>
        /// <param name="driveElement">The drive element.</param>
        /// <param name="driveParameters">The drive parameters.</param>
        /// <returns>software package version</returns>
        protected override string ReadSoftwarePackageVersion(XElement driveElement, IEnumerable<XElement> driveParameters)
        {
            var softwareVersion = new StringBuilder();
            string sep = "";
            foreach (var address in BoardParameters[BoardPlatform].SwPackageVersion)
            {
                // The trailing dot accepts exactly one more character: relative address AB gives
                // \AAB.\z, which matches ABx but not AB or ABxy.
                var m_swPackageVersionAddressRegex = new Regex(@"\A" + address.RelativeAddress.Replace("[*]", @"*") + @".\z"); // Optimization. Regular expressions passed inside lambda function are not cached.
                // SingleOrDefault throws when two parameters match; the inherited
                // RecognizeBoardType catches that and returns an empty board type.
                var specificParameter = driveParameters.Where(n => (n.Element("Address") != null && m_swPackageVersionAddressRegex.IsMatch(n.Element("Address").Value))).SingleOrDefault();
                // Without a provider nothing is appended, so the result is empty.
                if (specificParameter != null && SoftwareInfoProvider != null)
                {
                    softwareVersion.Append(sep);
                    // RawValue is read instead of Value; a missing RawValue element throws and
                    // ends in the same empty board type.
                    string patchFileVersion = specificParameter.Element("RawValue").Value.Trim();
                    if (string.IsNullOrWhiteSpace(patchFileVersion) || string.Equals(patchFileVersion, "n/a"))
                    {
                        // One blank or n/a piece discards every piece gathered so far.
                        return string.Empty;
                    }
                    else
                    {
                        softwareVersion.Append(patchFileVersion);
                        // The separator is set only after the first piece, so pieces 3 and 1 give
                        // 3.1.
                        sep = ".";
                    }
                }
            }
            if (softwareVersion.Length > 0)
            {
                return softwareVersion.ToString();
            }
            return string.Empty;
        }
        #endregion
    }
}
