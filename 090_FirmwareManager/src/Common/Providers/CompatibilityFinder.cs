/*
 * Decides whether a firmware package may be installed on a drive and returns a
 * CompatibilityCheckResult with a status. IsPackageCompatibleWithDrive parses the drive's system
 * software string into a name and a version, validates the package, and compares firmware names,
 * allowing the last character to be swapped using a fixed table. It then asks the compatibility
 * database for entries that match the drive's control board or unit. The newest matching entry is
 * attached to the result, and only then are the versions compared. Dispose releases the database
 * reader and leaves the reader, parser and converter fields null.
 */
using Core.Lib.Interface;
using Core.Lib.SwCompatibility.Interfaces;
using Core.Lib.UnicosLoader.Models;
using FirmwareManager.Common.Models;
using FirmwareManager.SwCompatibility.DbModels;
using FirmwareManager.SwCompatibility.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FirmwareManager.Common.Providers
{
    internal class CompatibilityFinder : ICompatibilityFinder, IDisposable
    {
        private readonly ICustomLogger logger;
        private IControlBoardAndUnitNameConverter controlBoardAndUnitNameConverter;
        private bool disposedValue;
        private ISwCompatibilityDBReader swCompatibilityDBReader;
        private ISwVersionParser swVersionParser;

        /// <summary>
        /// Pairs of interchangeable final characters of a firmware name. Each pair is mapped both
        /// ways, so one lookup finds the partner in either direction. Keys are case-sensitive.
        /// </summary>
        private readonly Dictionary<char, char> equivalentFirmwareNamePostfixes = new Dictionary<char, char> { { '2', 'B' }, { 'B', '2' }, { '6', 'C' }, { 'C', '6' } };

        public CompatibilityFinder(ICustomLogger logger, ISwCompatibilityDBReader swCompatibilityDBReader,
            ISwVersionParser swVersionParser, IControlBoardAndUnitNameConverter controlBoardAndUnitNameConverter)
        {
            this.logger = logger;
            this.swCompatibilityDBReader = swCompatibilityDBReader;
            this.swVersionParser = swVersionParser;
            this.controlBoardAndUnitNameConverter = controlBoardAndUnitNameConverter;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public CompatibilityCheckResult IsPackageCompatibleWithDrive(IUiDrive drive, LpPackageInfo package)
        {
            if (drive == null || drive.DriveProperties == null)
            {
                logger.Debug($"Drive is not initialized. Returns {CompatibilityCheckStatus.NoFirmwareDataOnDrive}");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.NoFirmwareDataOnDrive, package);
            }

            // Name and version both come from the single SystemSoftwareVersion string. Either can
            // fail on its own, so both are checked below.
            var driveFirmwareVersion = swVersionParser.ParseVersion(drive.DriveProperties.SystemSoftwareVersion);
            var driveFirmwareName = swVersionParser.ParseType(drive.DriveProperties.SystemSoftwareVersion);

            logger.Debug($"Drive's firmware name: {driveFirmwareName} and version: {driveFirmwareVersion}.");

            if (driveFirmwareVersion == null || string.IsNullOrEmpty(driveFirmwareName))
            {
                logger.Debug($"Cannot read drive's firmware data. Returns {CompatibilityCheckStatus.NoFirmwareDataOnDrive}");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.NoFirmwareDataOnDrive, package);
            }

            // Drive checks run before package checks, so a drive without firmware data reports
            // NoFirmwareDataOnDrive even when the package is also invalid. In this branch a null
            // package is replaced by LpPackageInfo.Empty.
            if (!LpPackageInfo.IsValid(package))
            {
                logger.Debug($"Package is not initialized. Returns {CompatibilityCheckStatus.NoMetadataInPackage}");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.NoMetadataInPackage, package ?? LpPackageInfo.Empty);
            }

            if (!package.HasNameAndVersion())
            {
                logger.Debug($"Package does not contain name and version of firmware. Returns {CompatibilityCheckStatus.NoMetadataInPackage}");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.NoMetadataInPackage, package);
            }

            logger.Debug($"Package's firmware name: {package.FirmwareName} and version: {package.FirmwareVersion}.");

            // Names compare case-insensitively. When they differ, the package name with its last
            // character swapped (for example XYZ2 becomes XYZB) gets a second comparison before
            // the check fails.
            if (!string.Equals(package.FirmwareName, driveFirmwareName, StringComparison.OrdinalIgnoreCase))
            {
                var equivalentFirmwareName = GetEquivalentFirmwareName(package.FirmwareName);
                logger.Debug("Firmware name do not match. Checking equivalen firmware name " + equivalentFirmwareName);

                if (!string.Equals(equivalentFirmwareName, driveFirmwareName, StringComparison.OrdinalIgnoreCase))
                {
                    logger.Debug($"Firmware name do not match. Returns {CompatibilityCheckStatus.Incompatible}");
                    return new CompatibilityCheckResult(CompatibilityCheckStatus.Incompatible, package);
                }
            }

            // Several database entries can match, and ordering by Firmware.ReleaseDate descending
            // keeps the newest. A matching name with no database entry is still Incompatible.
            var compatible = GetCompatibles(drive, package).OrderByDescending(x => x.Firmware.ReleaseDate).FirstOrDefault();
            if (compatible == null)
            {
                logger.Debug($"Have not found compatibles. Returns {CompatibilityCheckStatus.Incompatible}");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.Incompatible, package);
            }

            // Versions are compared only after a compatibility entry is found, so an older package
            // that is listed yields PackageIsOlder with that entry attached. Equal versions fall
            // through to Compatible.
            if (driveFirmwareVersion > package.FirmwareVersion)
            {
                logger.Debug($"Package's firmware is older than drive's firmware. Returns {CompatibilityCheckStatus.PackageIsOlder}");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.PackageIsOlder, compatible, package);
            }

            logger.Debug($"Returns {CompatibilityCheckStatus.Compatible}");
            return new CompatibilityCheckResult(CompatibilityCheckStatus.Compatible, compatible, package);
        }

        /// <summary>
        /// Guarded by disposedValue, so repeated calls do nothing. Only the database reader is
        /// disposed; the parser and converter are only released by nulling the fields.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (swCompatibilityDBReader != null)
                    {
                        swCompatibilityDBReader.Dispose();
                        swCompatibilityDBReader = null;
                    }

                    swVersionParser = null;
                    controlBoardAndUnitNameConverter = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Looks up entries by the package's own name and version first. If nothing is found, it
        /// asks the database for the first matching or similar firmware and retries with that
        /// firmware's type and version. If the database returns Firmware.Empty, the empty first
        /// result is returned.
        /// </summary>
        private List<Compatibility> GetCompatibles(IUiDrive drive, LpPackageInfo packageInfo)
        {
            var compatibles = GetCompatibles(drive, packageInfo.FirmwareName, packageInfo.FirmwareVersion?.ToString());
            if (compatibles.Count == 0)
            {
                var firmware = swCompatibilityDBReader.FindFirstMatchingOrSimilarFirmware(packageInfo.FirmwareName, packageInfo.FirmwareVersion);
                if (firmware != Firmware.Empty)
                {
                    return GetCompatibles(drive, firmware.Type, firmware.Version);
                }
            }

            return compatibles;
        }

        /// <summary>
        /// Tries four queries in fixed order and returns the first non-empty list. The order is:
        /// control board type with the board version, then the control unit name derived from the
        /// board type with that version, then the same two with an empty version string. Returns a
        /// new empty list when all four find nothing.
        /// </summary>
        private List<Compatibility> GetCompatibles(IUiDrive drive, string firmwareName, string firmwareVersion)
        {
            var equipmentGroupAndTypeAndVersions = new List<(EquipmentGroup equipmentGroup, string type, string version)>();
            equipmentGroupAndTypeAndVersions.Add((EquipmentGroup.ControlBoard, drive.DriveProperties.ControlBoardType, drive.DriveProperties.ControlBoardVersion));
            equipmentGroupAndTypeAndVersions.Add((EquipmentGroup.ControlUnit, controlBoardAndUnitNameConverter.ConvertToControlUnitName(drive.DriveProperties.ControlBoardType), drive.DriveProperties.ControlBoardVersion));
            equipmentGroupAndTypeAndVersions.Add((EquipmentGroup.ControlBoard, drive.DriveProperties.ControlBoardType, string.Empty));
            equipmentGroupAndTypeAndVersions.Add((EquipmentGroup.ControlUnit, controlBoardAndUnitNameConverter.ConvertToControlUnitName(drive.DriveProperties.ControlBoardType), string.Empty));

            foreach (var equipmentGroupAndTypeAndVersion in equipmentGroupAndTypeAndVersions)
            {
                var compatibles = swCompatibilityDBReader.GetCompatibles(drive.DriveProperties.Kind, equipmentGroupAndTypeAndVersion.equipmentGroup,
                    equipmentGroupAndTypeAndVersion.type, equipmentGroupAndTypeAndVersion.version, firmwareName, firmwareVersion, true);
                if (compatibles.Count > 0)
                {
                    return compatibles;
                }
            }

            return new List<Compatibility>();
        }

        /// <summary>
        /// Returns the name unchanged when it is null or blank, or when its last character is not
        /// in the table. Otherwise it swaps only that last character, so ABC6 becomes ABCC and ABCC
        /// becomes ABC6. A lowercase b or c is not in the table and is left alone.
        /// </summary>
        private string GetEquivalentFirmwareName(string firmwareName)
        {
            if (string.IsNullOrWhiteSpace(firmwareName))
            {
                return firmwareName;
            }

            var lastChar = firmwareName.Last();
            if (!equivalentFirmwareNamePostfixes.ContainsKey(lastChar))
            {
                return firmwareName;
            }

            return $"{firmwareName.Remove(firmwareName.Length - 1, 1)}{equivalentFirmwareNamePostfixes[lastChar]}";
        }
    }
}
