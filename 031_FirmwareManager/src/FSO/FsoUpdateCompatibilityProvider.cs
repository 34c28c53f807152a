/*
 * Decides whether a drive's firmware is new enough for an FSO module update. It reads a packed
 * revision value from the drive's server and compares its major and minor parts against a fixed
 * minimum per module type. A null result means the answer could not be determined, as distinct
 * from false.
 */
using System;
using System.Collections.Generic;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;

namespace FirmwareManager.FSO
{
    public class FsoUpdateCompatibilityProvider : IFsoUpdateCompatibilityProvider
    {
        /// <summary>
        /// For any module type missing here, GetRequiredDriveFWVersion logs an error and returns
        /// null.
        /// </summary>
        private static readonly Dictionary<FsoModuleType, Version> minimalRequiredVersions = new Dictionary<FsoModuleType, Version>
        {
            [FsoModuleType.Fso12] = new Version(1, 80),
            [FsoModuleType.Fso21] = new Version(2, 21),
        };

        private readonly ICustomLogger _logger;

        public FsoUpdateCompatibilityProvider(ICustomLogger logger)
        {
            this._logger = logger;
        }

        public Version GetRequiredDriveFWVersion(FsoModuleType fsoModuleType)
        {
            if (!minimalRequiredVersions.TryGetValue(fsoModuleType, out var result))
            {
                this._logger.Error($"Minimal upgrade requirements for FSO type '{fsoModuleType}' not found.");
                return null;
            }

            return result;
        }

        public bool? IsUpdateAllowed(Core.Lib.Interface.IDrive drive, FsoModuleType fsoModuleType)
        {
            if (drive is null || !drive.IsConnected || !drive.IsUserAuthenticated)
            {
                this._logger.Error("Drive is not connected or not authenticated.");
                return null;
            }

            if (!fsoModuleType.IsSupported())
            {
                this._logger.Error("FSO Module is not supported.");
                return null;
            }

            // A null Server also fails this pattern match, giving null.
            if (!(((IRadiusAuthenticatedDrive)drive).Server is IServer server))
            {
                this._logger.Error("Unable to obtain Drive.");
                return null;
            }

            var driveFw = server.ReadValue(OpcAddress.CreateString(drive.Channel, drive.DriveNode, "AncillaryDriveModule.Revision"));

            if (driveFw == null)
            {
                this._logger.Error("Drive FW version is null.");

                return null;
            }

            uint converted;

            try
            {
                // Convert.ToUInt32 throws on non-numeric, negative or too-large values; the catch
                // turns any exception into a null result.
                converted = Convert.ToUInt32(driveFw);
            }
            catch
            {
                this._logger.Error($"Failed to parse Drive FW value: '{driveFw}'.");
                return null;
            }

            // Major is the top byte and minor the next byte: 0x02150000 gives 2/21, which meets
            // the Fso21 minimum.
            var driveFwMajor = (converted >> 24) & 0xFF;
            var driveFwMinor = (converted >> 16) & 0xFF;

            this._logger.Debug($"Drive FW Major/Minor {driveFwMajor}/{driveFwMinor}.");

            return this.IsUpdateAllowed(driveFwMajor, driveFwMinor, fsoModuleType);
        }

        protected internal bool? IsUpdateAllowed(uint driveFwMajor, uint driveFwMinor, FsoModuleType fsoModuleType)
        {
            var requirements = this.GetRequiredDriveFWVersion(fsoModuleType);

            if (requirements == null)
            {
                return null;
            }

            // && binds tighter than ||, so a higher major passes whatever the minor. For example,
            // 2.0 passes Fso12's 1.80 minimum, while 1.79 fails it.
            return driveFwMajor > requirements.Major ||
                   driveFwMajor == requirements.Major && driveFwMinor >= requirements.Minor;
        }
    }
}
