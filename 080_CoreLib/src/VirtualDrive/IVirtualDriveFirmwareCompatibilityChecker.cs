namespace Core.Lib.VirtualDrive
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides interface for check a virtual drive's version with a firmware.
    /// </summary>
    public interface IVirtualDriveFirmwareCompatibilityChecker
    {
        /// <summary>
        /// Check whether the version of the virtual drive is compatible with the version of the firmware.
        /// </summary>
        /// <param name="driveFamily">The drive's production family.</param>
        /// <param name="firmwareType">Electronic firmware name.</param>
        /// <param name="firmwareVersion">Firmware version.</param>
        /// <returns>The correlation state between a given virtual drive configuration and an ETECTRONIC firmware version.</returns>
        VirtualDriveFirmwareCompatibilityResult FindCompatibleFirmware(string driveFamily, string firmwareType, Version firmwareVersion);

        /// <summary>
        /// Check whether the version of the virtual drive is compatible with the version of the firmware.
        /// </summary>
        /// <param name="driveFamily">The drive's production family.</param>
        /// <param name="driveSoftwareVersion">Electronic software version.</param>
        /// <returns>The correlation state between a given virtual drive configuration and an ETECTRONIC firmware version.</returns>
        VirtualDriveFirmwareCompatibilityResult FindCompatibleFirmware(string driveFamily, string driveSoftwareVersion);

        /// <summary>
        /// Initialize the checker with the available firmware list.
        /// </summary>
        /// <param name="availableFirmwareVersions">The list of available firmware.</param>
        /// <returns>Whether the operation was successful or not.</returns>
        bool Initialize(IList<string> availableFirmwareVersions);

        /// <summary>
        /// Determines whether the object has been initialized or not.
        /// </summary>
        bool IsInitialized { get; }
    }
}
