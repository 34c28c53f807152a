namespace Core.Lib.UnicosLoader.Managers
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Parser interface for package datas
    /// </summary>
    public interface IPackageDataParser
    {
        /// <summary>
        /// Parses the firmware version from a given text
        /// </summary>
        /// <param name="text">The text</param>
        /// <returns>The parsed version</returns>
        Version ParseForFirmwareVersion(string text);

        /// <summary>
        /// Parses firmware name from a given text
        /// </summary>
        /// <param name="text">The text</param>
        /// <returns>The parsed firmware name</returns>
        string ParseForFirmwareName(string text);

        /// <summary>
        /// Parses firmware "human readable name" from a given text
        /// </summary>
        /// <param name="text">The text</param>
        /// <returns>The parsed firmware "human readable name"</returns>
        string ParseForFirmwareText(string text);

        /// <summary>
        /// Parses the list of the supported drives
        /// </summary>
        /// <param name="value">A text containing the drives as a comma separated list</param>
        /// <returns>The parsed list of supported drives</returns>
        List<string> ParseForDriveNames(string value);
    }
}
