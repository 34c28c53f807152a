/*
 * Immutable result of checking a firmware package against a drive, bundling the check status, the
 * matched compatibility record and the package. The two-argument constructor chains to the
 * three-argument one and fills the compatibility with Compatibility.Empty.
 */
using FirmwareManager.Common.Models;
using FirmwareManager.SwCompatibility.DbModels;

namespace FirmwareManager.Common.Models
{
    public class CompatibilityCheckResult
    {
        /// <summary>
        /// The shared Empty instance reports Incompatible together with an empty package.
        /// </summary>
        private static readonly CompatibilityCheckResult empty = new CompatibilityCheckResult(CompatibilityCheckStatus.Incompatible, Core.Lib.UnicosLoader.Models.LpPackageInfo.Empty);

        public CompatibilityCheckResult(CompatibilityCheckStatus status, Core.Lib.UnicosLoader.Models.LpPackageInfo packageInfo) : this(status, Compatibility.Empty, packageInfo)
        { }

        public CompatibilityCheckResult(CompatibilityCheckStatus status, Compatibility compatibility, Core.Lib.UnicosLoader.Models.LpPackageInfo packageInfo)
        {
            Status = status;
            Compatibility = compatibility;
            Package = packageInfo;
        }

        public static CompatibilityCheckResult Empty => empty;
        public Compatibility Compatibility { get; }
        /// <summary>
        /// A null Compatibility yields Firmware.Empty here instead of throwing a null reference
        /// exception.
        /// </summary>
        public Firmware Firmware => Compatibility?.Firmware ?? Firmware.Empty;

        public Core.Lib.UnicosLoader.Models.LpPackageInfo Package { get; }
        public CompatibilityCheckStatus Status { get; }
    }
}
