using System;

using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Decides whether a drive's firmware is new enough to update a given FSO module type.
    /// </summary>
    public class FsoUpdateCompatibilityProvider : IFsoUpdateCompatibilityProvider
    {
        /// <summary>
        /// OPC item holding the drive firmware version as a packed 32-bit value.
        /// </summary>
        private const string driveFWVersionOpcItemName = "Par.7.5";

        private readonly ICustomLogger logger;
        private readonly IFsoLowestSupportedDriveFirmwareVersions lowestSupportedDriveFirmwareVersions;

        public FsoUpdateCompatibilityProvider(ICustomLogger logger, IFsoLowestSupportedDriveFirmwareVersions lowestSupportedDriveFirmwareVersions)
        {
            this.logger = logger;
            this.lowestSupportedDriveFirmwareVersions = lowestSupportedDriveFirmwareVersions;
        }

        /// <summary>
        /// Get the required drive firmware version necessary for the module type.
        /// </summary>
        /// <param name="fsoModuleType">Module type</param>
        /// <returns>Required drive firmware version or <code>null</code> if module type is unsupported</returns>
        public Version GetRequiredDriveFWVersion(FsoModuleType fsoModuleType)
        {
            var requiredDriveFwVersion = lowestSupportedDriveFirmwareVersions.GetVersion(fsoModuleType);

            if (requiredDriveFwVersion == null)
            {
                logger.Error($"Unsupported FSO module type {fsoModuleType}");
                return null;
            }

            return requiredDriveFwVersion;
        }

        /// <summary>
        /// Checks whether the <paramref name="fsoModuleType"/> can be updated according to the connected <paramref name="drive"/>'s firmware version.
        /// </summary>
        /// <param name="drive">Connected drive whose firmware version is checked against <paramref name="fsoModuleType"/>.</param>
        /// <param name="fsoModuleType">Module type to check whether the drive is compatible according to it's firmware version.</param>
        /// <returns><code>true</code> when update can happen, <code>false</code> when not, <code>null</code> when it cannot be determined</returns>
        public bool? IsUpdateAllowed(IUiDrive drive, FsoModuleType fsoModuleType)
        {
            // Null, rather than false, means the check could not be made; callers must treat it
            // apart from a refusal.
            if (drive == null || !drive.IsConnected || !drive.IsUserAuthenticated)
            {
                logger.Error($"Invalid arguments, disconnected or unauthenticated drive");
                return null;
            }

            if (!fsoModuleType.IsSupported())
            {
                logger.Error("Unsupported FSO module type");
                return null;
            }

            var server = drive.Server as IServer;
            if (server == null)
            {
                logger.Error("Error while getting server for drive");
                return null;
            }

            var opcAddress = OpcAddress.CreateString(drive.Channel, drive.DriveNode, driveFWVersionOpcItemName);
            var readDriveFwVersion = server.ReadValue(opcAddress);

            if (readDriveFwVersion == null)
			{
				logger.Error("Could not read drive FW version");
				return null;
			}

            uint longValue;
            try
            {
                // Any value that does not convert to an unsigned 32-bit number, including a
                // negative one, gives null.
                longValue = Convert.ToUInt32(readDriveFwVersion);
            }
            catch
            {
                logger.Error($"Could not parse read drive FW version: {readDriveFwVersion}");
                return null;
            }

			// drive version structure is major.minor.build.revision (0x15.0x15.0x00.0x00)
            uint driveFwMajor = longValue >> 24 & 0xFF;
            uint driveFwMinor = longValue >> 16 & 0xFF;

			logger.Debug($"Read drive FW version: {driveFwMajor}.{driveFwMinor}");

			return IsUpdateAllowed(driveFwMajor, driveFwMinor, fsoModuleType);
        }

        /// <summary>
        /// Checks whether the <paramref name="fsoModuleType"/> can be updated according to the given <paramref name="driveFwMajor"/> and <paramref name="driveFwMinor"/>.
        /// </summary>
        /// <param name="driveFwMajor">Connected drive's firmware version major part.</param>
        /// <param name="driveFwMinor">Connected drive's firmware version minor part.</param>
        /// <param name="fsoModuleType">Module type to check whether the drive is compatible according to it's firmware version.</param>
        /// <returns><code>true</code> when update can happen, otherwise <code>false</code></returns>
        protected internal bool? IsUpdateAllowed(uint driveFwMajor, uint driveFwMinor, FsoModuleType fsoModuleType)
        {
			var requiredDriveFwVersion = GetRequiredDriveFWVersion(fsoModuleType);
			if (requiredDriveFwVersion == null)
				return null;

			// Major wins first; minor only matters when majors are equal. Example: with 21.5
			// required, 22.0 and 21.5 pass and 21.4 fails.
			return driveFwMajor > requiredDriveFwVersion.Major ||
				(driveFwMajor == requiredDriveFwVersion.Major && driveFwMinor >= requiredDriveFwVersion.Minor);			
		}
    }
}
