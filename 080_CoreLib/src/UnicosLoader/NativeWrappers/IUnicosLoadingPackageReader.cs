namespace Core.Lib.UnicosLoader.NativeWrappers
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines a native package reader interface. Fetches
    /// header content from a Unicos Loading Package.
    /// </summary>
    public interface IUnicosLoadingPackageReader
        : IBaseUnicosLoadingPackage
    {
        /// <summary>
        /// Opens a Unicos Loading Package.
        /// </summary>
        /// <param name="packageFileName">Loader Package file name.</param>
        void OpenPackage(string packageFileName);

        /// <summary>
        /// Returns the copyright text of an opened Unicos
        /// Loading Package.
        /// </summary>
        /// <returns>Copyright text of an opened Unicos Loading Package.</returns>
        string GetCopyrightText();

        /// <summary>
        /// Gets the creation date and time from the loading package header.
        /// </summary>
        /// <returns>Loading package creation time.</returns>
        DateTime GetCreationDateTime();

        /// <summary>
        /// Returns the firmware name of an opened Unicos
        /// Loading Package.
        /// </summary>
        /// <returns>Firmware name of an opened Unicos Loading Package.</returns>
        string GetFirmwareName();

        /// <summary>
        /// Returns the firmware version of an opened Unicos
        /// Loading Package.
        /// </summary>
        /// <returns>Firmware version of an opened Unicos Loading Package.</returns>
        Version GetFirmwareVersion();

        /// <summary>
        /// Returns the firmware version text of an opened Unicos
        /// Loading Package.
        /// </summary>
        /// <returns>
        /// Firmware version text of an opened Unicos Loading Package.
        /// </returns>
        string GetFirmwareVersionText();

        /// <summary>
        /// Returns the description of a Software Set of an
        /// opened Unicos Loading Package.
        /// </summary>
        /// <param name="softwareSetNumber">Firmware Set number.</param>
        /// <returns>
        /// Description of a Software Set of an
        /// opened Unicos Loading Package.
        /// </returns>
        string GetSoftwareSetDescription(ushort softwareSetNumber);

        /// <summary>
        /// Returns a list containing all the valid Software
        /// Set numbers in an opened Unicos Loading Package.
        /// </summary>
        /// <returns>
        /// List of valid Software Set numbers in an opened
        /// Unicos Loading Package.
        /// </returns>
        IEnumerable<byte> GetSoftwareSets();

        /// <summary>
        /// Returns with the list of the drive names supported by the package.
        /// </summary>
        /// <returns>
        /// Drive name list
        /// </returns>
        public List<string> GetSupportedDriveNames();

        /// <summary>
        /// Opens a Unicos Loading Package's header only.
        /// </summary>
        /// <param name="packageFileName">Loader Package file name.</param>
        void OpenPackageHeader(string packageFileName);
    }
}
