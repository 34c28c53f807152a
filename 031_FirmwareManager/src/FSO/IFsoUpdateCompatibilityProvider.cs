using System;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Checks whether the drive allows an FSO update.
    /// </summary>
    public interface IFsoUpdateCompatibilityProvider
    {
        /// <summary>
        /// Gets a value indicating whether FSO update is allowed for the given FSO module type based on the drive type and revision.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <param name="fsoModuleType">Type of the fso module.</param>
        /// <returns>True if FSO resetting is allowed by drive, false if not and null if the information cannot be determined (e.g. drive type not supported, not in DB etc.)</returns>
        bool? IsUpdateAllowed(IDrive drive, FsoModuleType fsoModuleType);

        /// <summary>
        /// Minimum drive firmware version needed for this module type.
        /// </summary>
        Version GetRequiredDriveFWVersion(FsoModuleType fsoModuleType);
    }
}
