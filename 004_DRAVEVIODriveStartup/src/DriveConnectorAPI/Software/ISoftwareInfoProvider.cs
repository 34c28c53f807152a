using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.Software
{
    /// <summary>
    /// Software information base interface.
    /// </summary>
    public interface ISoftwareInfo
    {
        /// <summary>
        /// Gets the board platform.
        /// </summary>
        BoardPlatformType BoardPlatform { get; }

        /// <summary>
        /// Gets the board type.
        /// </summary>
        string BoardType { get; }

        /// <summary>
        /// Gets the version of drive type.
        /// </summary>
        string DriveType { get; }

        /// <summary>
        /// Gets the version of software.
        /// </summary>
        string Version { get; }
    }

    /// <summary>
    /// Provides the software information.
    /// </summary>
    public interface ISoftwareInfoProvider
    {
        /// <summary>
        /// Gets all known softwares.
        /// </summary>
        IEnumerable<ISoftwareInfo> GetSoftwares();

        /// <summary>
        /// Gets the software by its version.
        /// </summary>
        ISoftwareInfo GetSoftware(string version);

        /// <summary>
        /// Gets the software by the board type.
        /// </summary>
        ISoftwareInfo GetSoftwareByBoardType(string boardType);
    }
}
