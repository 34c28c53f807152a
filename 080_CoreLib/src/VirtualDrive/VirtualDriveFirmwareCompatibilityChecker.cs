/*
 * Finds the virtual drive firmware that fits a physical drive's family, firmware type and version.
 * Initialize parses a list of firmware version strings into VirtualDriveFirmware entries and sorts
 * them, newest version first. FindCompatibleFirmware returns Incompatible until Initialize has
 * kept at least one entry. A lookup filters the entries by family and type, then tries an exact
 * version match, then a match on Major.Minor.Build, then a match on Major.Minor. Because of the
 * sort, each tier picks the highest matching version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Core.Lib.SwCompatibility;
using Core.Lib.SwCompatibility.Interfaces;

namespace Core.Lib.VirtualDrive
{
    public class VirtualDriveFirmwareCompatibilityChecker : IVirtualDriveFirmwareCompatibilityChecker
    {
        private readonly ISwVersionParser driveFirmwareParser;
        private readonly ISwVersionWithKindParser virtualDriveFirmwareParser;
        /// <summary>
        /// Filled only by Initialize and kept sorted in descending version order, so FirstOrDefault
        /// in the lookups yields the newest match.
        /// </summary>
        private List<VirtualDriveFirmware> availableFirmwares = new List<VirtualDriveFirmware>();
        private bool isInitialized = false;

        public VirtualDriveFirmwareCompatibilityChecker(
            ISwVersionWithKindParser virtualDriveFirmwareParser,
            ISwVersionParser driveFirmwareParser)
        {
            this.driveFirmwareParser = driveFirmwareParser;
            this.virtualDriveFirmwareParser = virtualDriveFirmwareParser;
        }

        public bool IsInitialized
        {
            get { return isInitialized; }
            private set { isInitialized = value; }
        }

        public VirtualDriveFirmwareCompatibilityResult FindCompatibleFirmware(
            string driveFamily,
            string firmwareType,
            Version firmwareVersion)
        {
            if (!IsInitialized
                || string.IsNullOrEmpty(driveFamily)
                || string.IsNullOrEmpty(firmwareType)
                || firmwareVersion == null)
            {
                return VirtualDriveFirmwareCompatibilityResult.Incompatible;
            }

            // Family matches ignore case. Type matches either directly or through the image-type
            // rewrite in CompareImageVersionType.
            var filterableFirmwares = availableFirmwares.Where(x =>
                string.Equals(x.DriveFamily,
                    driveFamily,
                    StringComparison.OrdinalIgnoreCase)
                && CompareFirmwareType(x.Type, firmwareType))
                .ToList();

            if(!filterableFirmwares.Any())
            {
                return VirtualDriveFirmwareCompatibilityResult.Incompatible;
            }

            // Version overloads ==, so this compares all components by value, not by reference.
            var exactMatchFirmware = filterableFirmwares.FirstOrDefault(x => x.Version == firmwareVersion);
            if (exactMatchFirmware != null)
            {
                return new VirtualDriveFirmwareCompatibilityResult(FirmwareCompatibilityState.Compatible, exactMatchFirmware.FirmwareName);
            }

            var minorVersionMatchFirmware = filterableFirmwares.FirstOrDefault(x =>
                                x.Version.Major == firmwareVersion.Major
                                && x.Version.Minor == firmwareVersion.Minor
                                && x.Version.Build == firmwareVersion.Build);
            if (minorVersionMatchFirmware != null)
            {
                return new VirtualDriveFirmwareCompatibilityResult(FirmwareCompatibilityState.PartiallyCompatible, minorVersionMatchFirmware.FirmwareName);
            }

            var majorVersionMatchFirmware = filterableFirmwares.FirstOrDefault(x =>
                x.Version.Major == firmwareVersion.Major
                && x.Version.Minor == firmwareVersion.Minor);
            return majorVersionMatchFirmware != null ?
                            new VirtualDriveFirmwareCompatibilityResult(FirmwareCompatibilityState.PartiallyCompatible, majorVersionMatchFirmware.FirmwareName) :
                             VirtualDriveFirmwareCompatibilityResult.Incompatible;
        }

        public VirtualDriveFirmwareCompatibilityResult FindCompatibleFirmware(
            string driveFamily,
            string driveSoftwareVersion)
        {
            // Empty input is rejected here. A null type or version returned by the parser is
            // rejected by the other overload's guard.
            if(string.IsNullOrEmpty(driveSoftwareVersion))
            { 
                return VirtualDriveFirmwareCompatibilityResult.Incompatible;
            }

            return FindCompatibleFirmware(driveFamily, driveFirmwareParser.ParseType(driveSoftwareVersion), driveFirmwareParser.ParseVersion(driveSoftwareVersion));
        }

        public bool Initialize(IList<string> availableFirmwareVersions)
        {
            // Cleared first, so a call that keeps no valid entries leaves the checker
            // uninitialized.
            isInitialized = false;

            if (availableFirmwareVersions == null)
            {
                return isInitialized;
            }

            foreach (var availableFirmwareVersion in availableFirmwareVersions)
            {
                // An entry is skipped when it is empty or when its kind, type or version can't be
                // parsed.
                if (string.IsNullOrEmpty(availableFirmwareVersion))
                {
                    continue;
                }
                string kind = virtualDriveFirmwareParser.ParseKind(availableFirmwareVersion);
                if (string.IsNullOrEmpty(kind))
                {
                    continue;
                }
                string type = virtualDriveFirmwareParser.ParseType(availableFirmwareVersion);
                if (string.IsNullOrEmpty(type))
                {
                    continue;
                }

                Version version = virtualDriveFirmwareParser.ParseVersion(availableFirmwareVersion);

                if (version == null)
                {
                    continue;
                }

                availableFirmwares.Add(new VirtualDriveFirmware(availableFirmwareVersion, kind, type, version));
            }

            availableFirmwares.Sort(FirmwareComparator);

            isInitialized = availableFirmwares.Count > 0;

            return isInitialized;
        }

        /// <summary>
        /// a is a stored firmware type and b is the requested type. The rewrite requires b to have
        /// 'F' as its fourth character (case-sensitive check) and replaces it with 'V'. If that
        /// still doesn't match, a fifth character of 2 or 3 becomes 'B', and 6 or 7 becomes 'C'.
        /// Example: "xyzF6" is tried as "xyzV6", then as "xyzVC". Any other fifth character leaves
        /// the string unchanged, so the second comparison repeats the first.
        /// </summary>
        private static bool CompareImageVersionType(object a, object b)
        {
            StringBuilder builder = new StringBuilder((string)b);

            if (builder.Length < 4)
            {
                return false;
            }

            if (builder[3] != 'F')
            {
                return false;
            }

            builder[3] = 'V';

            if (IsSameFirmwareType(a, builder.ToString()))
            {
                return true;
            }

            if (builder.Length < 5)
            {
                return false;
            }

            if (builder[4] == '2')
            {
                builder[4] = 'B';
            }
            else if (builder[4] == '3')
            {
                builder[4] = 'B';
            }
            else if (builder[4] == '6')
            {
                builder[4] = 'C';
            }
            else if (builder[4] == '7')
            {
                builder[4] = 'C';
            }

            return IsSameFirmwareType(a, builder.ToString());
        }

        private static bool CompareFirmwareType(object a, object b) => IsSameFirmwareType(a, b) || CompareImageVersionType(a, b);

        private static bool IsSameFirmwareType(object a, object b) => string.Equals((string)a, (string)b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Null entries or versions sort after all others. Comparing b to a instead of a to b gives
        /// descending order: 2.0 sorts before 1.5.
        /// </summary>
        private static int FirmwareComparator(object a, object b)
        {
            Version aVersion = a == null ? null : ((VirtualDriveFirmware)a).Version;

            Version bVersion = b == null ? null : ((VirtualDriveFirmware)b).Version;

            if (aVersion == null)
            {
                return bVersion == null ? 0 : 1;
            }

            if (bVersion == null)
            {
                return -1;
            }

            return bVersion.CompareTo(aVersion);
        }
    }
}
