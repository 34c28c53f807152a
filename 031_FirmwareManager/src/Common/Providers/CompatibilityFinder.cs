/*
 * Decides whether a firmware package may be loaded onto a drive, returning a status and, when one
 * exists, the newest matching compatibility record. IsPackageCompatibleWithDrive checks in a fixed
 * order: drive data, parsed drive firmware type and version, package metadata, firmware type
 * match, a database lookup, then the version comparison. The lookup tries four board and unit keys
 * in turn, and retries once with a similar firmware when the package's own firmware finds nothing.
 * The database reader is owned here: Dispose disposes it and drops the other collaborators.
 */
namespace FirmwareManager.Common.Providers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core.Lib.Interface;
    using Core.Lib.SwCompatibility.Interfaces;
    using Core.Lib.UnicosLoader.Models;

    using FirmwareManager.Common.Models;
    using FirmwareManager.SwCompatibility.DbModels;
    using FirmwareManager.SwCompatibility.Interfaces;

    internal class CompatibilityFinder : ICompatibilityFinder, IDisposable
    {
        /// <summary>
        /// Final characters treated as interchangeable, in both directions: a name ending in "2"
        /// matches one ending in "B", and "6" matches "C".
        /// </summary>
        private readonly Dictionary<char, char> mirroredRevisions =
            new Dictionary<char, char> { { '2', 'B' }, { 'B', '2' }, { '6', 'C' }, { 'C', '6' } };

        private readonly ICustomLogger logger;

        private IControlBoardAndUnitNameConverter controlBoardAndUnitNameConverter;

        /// <summary>
        /// Makes Dispose(bool) do its cleanup only once.
        /// </summary>
        private bool disposed;

        private ISwCompatibilityDBReader swCompatibilityDBReader;

        private ISwVersionParser swVersionParser;

        public CompatibilityFinder(
            ICustomLogger logger,
            ISwCompatibilityDBReader swCompatibilityDBReader,
            ISwVersionParser swVersionParser,
            IControlBoardAndUnitNameConverter controlBoardAndUnitNameConverter)
        {
            this.swVersionParser = swVersionParser;
            this.controlBoardAndUnitNameConverter = controlBoardAndUnitNameConverter;
            this.logger = logger;
            this.swCompatibilityDBReader = swCompatibilityDBReader;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Because the type and lookup checks come first, an older package with no compatibility
        /// record returns Incompatible rather than PackageIsOlder.
        /// </summary>
        public CompatibilityCheckResult IsPackageCompatibleWithDrive(IDrive drive, LpPackageInfo package)
        {
            // unloaded drive passed as an argument, or loaded drive doesn't have firmware data available
            if (drive == null || drive.DriveProperties == null)
            {
                this.logger.Debug(
                    $"NoFirmwareDataOnDrive - Package is unavailable because the drive is null, no drive was selected");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.NoFirmwareDataOnDrive, package);
            }

            Version driveFirmwareVersion =
                this.swVersionParser.ParseVersion(drive.DriveProperties.SystemSoftwareVersion);
            string driveFirmwareType = this.swVersionParser.ParseType(drive.DriveProperties.SystemSoftwareVersion);

            this.logger.Debug($"Drive firmware type: {driveFirmwareType}, version: {driveFirmwareVersion}");

            // Both parsed values are required; if either is missing, the result is the same status
            // as for a missing drive.
            if (driveFirmwareVersion == null || string.IsNullOrEmpty(driveFirmwareType))
            {
                this.logger.Debug(
                    $"NoFirmwareDataOnDrive - Firmware version or type of the drive is not available");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.NoFirmwareDataOnDrive, package);
            }

            // no package meta-data available
            if (package == null || package == LpPackageInfo.Incorrect || package == LpPackageInfo.Empty)
            {
                this.logger.Debug(
                    $"NoMetadataInPackage - Package is null or incompatible package format");
                // A null package is replaced by LpPackageInfo.Empty, so the result still carries a
                // package object.
                return new CompatibilityCheckResult(CompatibilityCheckStatus.NoMetadataInPackage, package ?? LpPackageInfo.Empty);
            }

            this.logger.Debug(
                $"Package firmware type: {package.FirmwareName}, version: {package.FirmwareVersion}");

            // The type is compared case-insensitively; on a mismatch, a second try swaps the
            // package name's last character, so package "X6" matches drive type "XC".
            if (!string.Equals(package.FirmwareName, driveFirmwareType, StringComparison.OrdinalIgnoreCase))
            {
                string mirroredFirmwareName = this.RemoveMirroredRevision(package.FirmwareName);
                this.logger.Debug("Package firmware type with mirrored revision: " + mirroredFirmwareName);

                if (!string.Equals(mirroredFirmwareName, driveFirmwareType, StringComparison.OrdinalIgnoreCase))
                {
                    this.logger.Debug($"Incompatible - Unsupported firmware type");
                    return new CompatibilityCheckResult(CompatibilityCheckStatus.Incompatible, package);
                }
            }

            // Several records can match; sorting by Firmware.ReleaseDate newest first picks the
            // latest, and FirstOrDefault gives null when none match.
            var compatible = this.GetCompatibles(drive, package)
                .OrderByDescending(x => x.Firmware.ReleaseDate)
                .FirstOrDefault();

            // no compatibility information achieved, we are showing warning and blocking load
            if (compatible == null)
            {
                this.logger.Debug($"Incompatible - No compatibility information found");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.Incompatible, package);
            }

            // Only a strictly newer drive version gives PackageIsOlder; equal versions fall
            // through to Compatible.
            if (driveFirmwareVersion > package.FirmwareVersion)
            {
                this.logger.Debug($"PackageIsOlder - Package version is older");
                return new CompatibilityCheckResult(CompatibilityCheckStatus.PackageIsOlder, compatible, package);
            }

            // compatible firmware found
            this.logger.Debug($"Compatible - Compatible firmware found");
            return new CompatibilityCheckResult(CompatibilityCheckStatus.Compatible, compatible, package);
        }

        /// <summary>
        /// When called with false, only the flag is set; the reader is disposed only on the true
        /// path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.swCompatibilityDBReader != null)
                    {
                        this.swCompatibilityDBReader.Dispose();
                        // Cleared so that a second call, or later use, does not reach the already
                        // disposed reader.
                        this.swCompatibilityDBReader = null;
                    }

                    this.swVersionParser = null;
                    this.controlBoardAndUnitNameConverter = null;
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Falls back to a similar firmware only when the exact lookup is empty, and returns the
        /// second lookup's result even if that is empty too.
        /// </summary>
        private List<Compatibility> GetCompatibles(IDrive iDrive, LpPackageInfo pkg)
        {
            // A null FirmwareVersion is passed on as a null version string.
            var compatibles = this.GetCompatibles(iDrive, pkg.FirmwareName, pkg.FirmwareVersion?.ToString());

            if (compatibles.Count == 0)
            {
                Firmware similarFirmware =
                    this.swCompatibilityDBReader.FindFirstMatchingOrSimilarFirmware(pkg.FirmwareName, pkg.FirmwareVersion);

                // Firmware.Empty signals that the reader found no candidate, so the empty list is
                // returned.
                if (similarFirmware != Firmware.Empty)
                {
                    return this.GetCompatibles(iDrive, similarFirmware.Type, similarFirmware.Version);
                }
            }

            return compatibles;
        }

        /// <summary>
        /// Tries the keys in priority order and returns the first non-empty result, so matches that
        /// include the board version win over version-less ones.
        /// </summary>
        private List<Compatibility> GetCompatibles(IDrive iDrive, string firmwareName, string firmwareVersion)
        {
            var firstKey = iDrive.DriveProperties.ControlBoardType;

            var listOfKeysAndValues = new List<(EquipmentGroup, string, string)>();

            listOfKeysAndValues.Add(
                (EquipmentGroup.ControlBoard, firstKey, iDrive.DriveProperties.ControlBoardVersion));
            // The control unit key reuses the board version, with the name converted from the
            // control board type.
            listOfKeysAndValues.Add(
                (EquipmentGroup.ControlUnit,
                    this.controlBoardAndUnitNameConverter.ConvertToControlUnitName(
                        iDrive.DriveProperties.ControlBoardType),
                    iDrive.DriveProperties.ControlBoardVersion));
            // The same two keys are then repeated with string.Empty in place of the board version.
            listOfKeysAndValues.Add((EquipmentGroup.ControlBoard, firstKey, string.Empty));
            listOfKeysAndValues.Add(
                (EquipmentGroup.ControlUnit,
                    this.controlBoardAndUnitNameConverter.ConvertToControlUnitName(
                        iDrive.DriveProperties.ControlBoardType), string.Empty));

            foreach (var keysAndValue in listOfKeysAndValues)
            {
                // Every query uses the drive's Kind and passes true as the last argument.
                var compatible = this.swCompatibilityDBReader.GetCompatibles(
                    iDrive.DriveProperties.Kind,
                    keysAndValue.Item1,
                    keysAndValue.Item2,
                    keysAndValue.Item3,
                    firmwareName,
                    firmwareVersion,
                    true);

                if (compatible.Count > 0)
                {
                    return compatible;
                }
            }

            // Returned when none of the four keys yields a record.
            return new List<Compatibility>();
        }

        /// <summary>
        /// Swaps the last character for its mirror, e.g. "ABC2" becomes "ABCB"; null, blank or
        /// unmapped input is returned unchanged.
        /// </summary>
        private string RemoveMirroredRevision(string hwRevision)
        {
            if (!string.IsNullOrWhiteSpace(hwRevision))
            {
                var revision = hwRevision.Last();
                if (this.mirroredRevisions.ContainsKey(revision))
                {
                    return hwRevision.Remove(hwRevision.Length - 1, 1) + this.mirroredRevisions[revision];
                }
            }

            return hwRevision;
        }
    }
}
