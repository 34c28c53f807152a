using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.WizardEngine.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Services.Parameters
{
    /// <summary>
    /// Works out the board type by reading the package version for one platform and looking it up
    /// in the known software list.
    /// </summary>
    public abstract class BoardTypeInParametersFileRecognizeStrategy : IBoardTypeInParametersFileRecognizeStrategy
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="BoardTypeInParametersFileRecognizeStrategy" /> class.
        /// </summary>
        /// <param name="boardParameters">The board parameters container.</param>
        /// <param name="softwareInfoProvider">The software information provider.</param>
        public BoardTypeInParametersFileRecognizeStrategy(DriveParametersContainer boardParameters, ISoftwareInfoProvider softwareInfoProvider, BoardPlatformType boardPlatform)
        {
            BoardParameters = boardParameters;
            SoftwareInfoProvider = softwareInfoProvider;
            BoardPlatform = boardPlatform;
        }

        public BoardTypeInParametersFileRecognizeStrategy(DriveParametersContainer boardParameters, ISoftwareInfoProvider softwareInfoProvider, BoardPlatformType boardPlatform, BoardTypeInParametersFileRecognizeStrategyPriorityEnum orderingPriority)
            : this(boardParameters, softwareInfoProvider, boardPlatform)
        {
            OrderingPriority = orderingPriority;
        }
        #endregion 

        #region Public
        /// <summary>
        /// Gets or sets the board platform.
        /// </summary>
        /// <value>
        /// The board platform.
        /// </value>
        public BoardPlatformType BoardPlatform { get; protected set; }
        /// <summary>
        /// Gets or sets the software information provider.
        /// </summary>
        /// <value>
        /// The software information provider.
        /// </value>
        public ISoftwareInfoProvider SoftwareInfoProvider { get; set; }
        /// <summary>
        /// Gets or sets the ordering priority.
        /// </summary>
        /// <value>
        /// The ordering priority.
        /// </value>
        public BoardTypeInParametersFileRecognizeStrategyPriorityEnum OrderingPriority { get; set; }
        #endregion

        #region IBoardTypeInParametersFileRecognizer
        /// <summary>
        /// Recognizes the board type.
        /// </summary>
        /// <param name="driveElement">The drive element.</param>
        /// <param name="driveParameters">The drive parameters.</param>
        /// <returns>board type</returns>
        public virtual string RecognizeBoardType(XElement driveElement, IEnumerable<XElement> driveParameters)
        {
            // Any failure in reading or lookup yields an empty string, so the recognizer moves on
            // to the next strategy instead of failing.
            try
            {
                var swPackageVersion = ReadSoftwarePackageVersion(driveElement, driveParameters);
                if (SoftwareInfoProvider != null)
                {
                    // The version may be empty here; the provider decides what that lookup
                    // returns.
                    var softwareInfo = SoftwareInfoProvider.GetSoftware(swPackageVersion);
                    if (softwareInfo != null)
                    {
                        // A software entry with a blank board type also makes the recognizer move
                        // on.
                        return softwareInfo.BoardType;
                    }
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        #endregion

        #region Protected
        /// <summary>
        /// Reads the software package version from the parameters file.
        /// </summary>
        /// <param name="driveElement">The drive element.</param>
        /// <param name="driveParameters">The drive parameters.</param>
        /// <returns>software package version</returns>
        protected virtual string ReadSoftwarePackageVersion(XElement driveElement, IEnumerable<XElement> driveParameters)
        {
            var softwareVersion = new StringBuilder();
            var sep = "";
            // Throws if the container has no entry for this platform; the caught exception then
            // gives an empty board type.
            foreach (var address in BoardParameters[BoardPlatform].SwPackageVersion)
            {
                // Anchored pattern; "[*]" in the address becomes "*", and the final "." matches
                // exactly one trailing character.
                var m_swPackageVersionAddressRegex = new Regex(@"\A" + address.RelativeAddress.Replace("[*]", @"*") + @".\z"); // Optimization. Regular expressions passed inside lambda function are not cached.
                // More than one matching parameter throws in SingleOrDefault.
                var specificParameter = driveParameters.Where(n => (n.Element("Address") != null && m_swPackageVersionAddressRegex.IsMatch(n.Element("Address").Value))).SingleOrDefault();
                if (specificParameter != null)
                {
                    softwareVersion.Append(sep);
                    var packageVersion = specificParameter.Element("Value").Value.Trim();
                    // A blank or "n/a" part means the version is unknown, so nothing partial is
                    // returned.
                    if (string.IsNullOrWhiteSpace(packageVersion) || string.Equals(packageVersion, "n/a"))
                    {
                        return string.Empty;
                    }
                    else
                    {
                        softwareVersion.Append(packageVersion);
                        // The separator is set only after the first part, so a single part gives
                        // no leading ".", e.g. "2" then "5" gives "2.5".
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

        #region Protected
        /// <summary>
        /// Drive parameters container.
        /// </summary>
        protected DriveParametersContainer BoardParameters;
        #endregion 
    }
}
