/*
 * Works out a drive's service pack status from its firmware, its chipset and a file on the drive.
 * ReadStatus first rejects missing or disconnected drives, then asks CheckFirmware for a verdict.
 * CheckFirmware prefers a matching record in the compatibility database and otherwise compares the
 * parsed major.minor version with FB14_FIX_VERSION. Only a Required verdict goes on to the chipset
 * and file checks. Dispose releases the database reader and the file system.
 */
using Core.Lib.Events.ServicePack;
using Core.Lib.Interface;
using Core.Lib.SwCompatibility.Interfaces;
using Core.Interfaces;
using FirmwareManager.SwCompatibility.DbModels;
using FirmwareManager.SwCompatibility.Interfaces;
using System;

namespace FirmwareManager.Common.Providers
{
    internal class Fb14FaultChecker : IFb14FaultChecker, IDisposable
    {
        // At this version firmware was already patched
        private static readonly Version FB14_FIX_VERSION = new Version(2, 71);

        /// <summary>
        /// Makes Dispose run its cleanup once; later calls do nothing.
        /// </summary>
        private bool disposedValue;
        private IDriveFileSystem driveFileSystem;
        private ISwCompatibilityDBReader swCompatibilityDBReader;
        private ISwVersionParser swVersionParser;

        /// <summary>
        /// Dispose later disposes the file system and the database reader, but only drops its
        /// reference to the parser.
        /// </summary>
        public Fb14FaultChecker(ISwVersionParser swVersionParser, IDriveFileSystem driveFileSystem, ISwCompatibilityDBReader swCompatibilityDBReader)
        {
            this.driveFileSystem = driveFileSystem;
            this.swVersionParser = swVersionParser;
            this.swCompatibilityDBReader = swCompatibilityDBReader;
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }

        public bool IsFb14Active(IUiDrive drive)
        {
            // Installed, NotRequired and Unknown all give false.
            return ReadStatus(drive) == ServicePackStatus.Required;
        }

        public ServicePackStatus ReadStatus(IUiDrive drive)
        {
            // These guards come before any parsing, so later steps can dereference
            // DriveProperties.
            if (drive == null)
            {
                return ServicePackStatus.Unknown;
            }
            if (drive.DriveProperties == null)
            {
                return ServicePackStatus.Unknown;
            }
            if (!drive.IsConnected)
            {
                return ServicePackStatus.Unknown;
            }

            ServicePackStatus status = CheckFirmware(drive);
            // Any verdict other than Required ends here, so the later checks can only narrow a
            // Required verdict.
            if (status != ServicePackStatus.Required)
            {
                return status;
            }

            bool NorChipset = drive.DriveProperties.MemoryChipsetType == MemoryChipsetType.Winbond_FB14;
            // A drive with any other chipset type needs no pack, even with unpatched firmware.
            if (!NorChipset)
            {
                return ServicePackStatus.NotRequired;
            }
            // The file's presence counts as the pack being installed; a null read keeps the status
            // Required.
            if (driveFileSystem.ReadFileContent(drive.Channel, drive.DriveNode, "GLDRHW") != null)
            {
                return ServicePackStatus.Installed;
            }
            return ServicePackStatus.Required;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // With disposing false, only the flag is set.
                if (disposing)
                {
                    swCompatibilityDBReader?.Dispose();
                    swCompatibilityDBReader = null;
                    driveFileSystem?.Dispose();
                    driveFileSystem = null;
                    swVersionParser = null;
                }
                disposedValue = true;
            }
        }

        private ServicePackStatus CheckFirmware(IUiDrive drive)
        {
            // The system software version is tried with the exact lookup first; only if that gives
            // no answer is the loading package version tried with the similar-match lookup.
            bool? patchVersionCheck = CheckPatchVersion(drive.DriveProperties.SystemSoftwareVersion, true);
            if (!patchVersionCheck.HasValue)
            {
                patchVersionCheck = CheckPatchVersion(drive.DriveProperties.LoadingPackageVersion, false);
            }
            if (patchVersionCheck.HasValue)
            {
                // A database record decides directly through its fixed flag, without the version
                // threshold.
                return patchVersionCheck.Value ? ServicePackStatus.NotRequired : ServicePackStatus.Required;
            }

            Version swVersion = swVersionParser.ParseVersion(drive.DriveProperties.SystemSoftwareVersion);
            if (swVersion == null)
            {
                return ServicePackStatus.Unknown;
            }
            // An unregistered or unparsable type gives Unknown even for a high version.
            if (!IsFirmwareTypeRegistered(drive.DriveProperties.SystemSoftwareVersion))
            {
                return ServicePackStatus.Unknown;
            }
            // Example: version 2.71.5 becomes 2.71 and is NotRequired, while 2.70.9 becomes 2.70
            // and is Required.
            if (new Version(swVersion.Major, swVersion.Minor) >= FB14_FIX_VERSION)
            {
                return ServicePackStatus.NotRequired;
            }
            return ServicePackStatus.Required;
        }

        private bool IsFirmwareTypeRegistered(string versionString)
        {
            string swType = swVersionParser.ParseType(versionString);
            // A null or empty type counts as unregistered without a database query.
            if (string.IsNullOrEmpty(swType))
            {
                return false;
            }
            return swCompatibilityDBReader.IsFirmwareTypeRegistered(swType);
        }

        /// <summary>
        /// Null means no answer, from an empty string, an unparsable version or type, or no
        /// database match; the caller then tries the next source.
        /// </summary>
        private bool? CheckPatchVersion(string systemSoftwareVersion, bool checkInWhiteList = false)
        {
            if (string.IsNullOrEmpty(systemSoftwareVersion))
            {
                return null;
            }

            Version swVersion = swVersionParser.ParseVersion(systemSoftwareVersion);
            string swType = swVersionParser.ParseType(systemSoftwareVersion);

            if (swVersion == null || string.IsNullOrEmpty(swType))
            {
                return null;
            }

            Firmware firmware = checkInWhiteList 
                ? swCompatibilityDBReader.FindFirstFirmware(swType, swVersion) 
                : swCompatibilityDBReader.FindFirstMatchingOrSimilarFirmware(swType, swVersion);


            if (firmware == Firmware.Empty)
            {
                return null;
            }

            return firmware.IsFB14Fixed;
        }
    }
}
