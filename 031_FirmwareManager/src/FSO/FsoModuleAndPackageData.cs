using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using System;

namespace FirmwareManager.FSO
{

    /// <summary>
    /// Immutable snapshot that pairs the safety module found on the drive with a package chosen for
    /// it.
    /// </summary>
    public class FsoModuleAndPackageData
    {
        /// <summary>
        /// This shared instance stands for "no data". Callers compare against it by reference
        /// through IsNullOrEmpty.
        /// </summary>
        private static readonly FsoModuleAndPackageData _emptyInstance;

        private readonly FsoModuleType _driveFsoModuleType;
        private readonly FsoFirmwareVersionCheckResult _driveFsoVersion;
        private readonly bool _isFsoWorkingCorrectly;
        private readonly string _packagePath;
        private readonly FsoFirmwareVersionCheckResult _packageVersion;

        public static FsoModuleAndPackageData Empty => _emptyInstance;

        public FsoModuleType DriveFsoModuleType => _driveFsoModuleType;
        
        public FsoFirmwareVersionCheckResult DriveFsoVersion => _driveFsoVersion;
        
        public bool IsFsoWorkingCorrectly => _isFsoWorkingCorrectly;
        
        public string PackagePath => _packagePath;
        
        public FsoFirmwareVersionCheckResult PackageVersion => _packageVersion;

        /// <summary>
        /// Determines whether the specified data instance is <c>null</c> or the <see cref="Empty"/> instance.
        /// </summary>
        public static bool IsNullOrEmpty(FsoModuleAndPackageData data)
        {
            if (data == null)
            {
                return true;
            }
            // Only this exact instance counts as empty. A separately built instance with the same
            // values does not.
            if (data == _emptyInstance)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FsoModuleAndPackageData"/> class.
        /// </summary>
        /// <param name="driveFsoModuleType">Type of the drive FSO module. May be <see cref="FsoModuleType.UnknownOrNotSupported"/>.</param>
        /// <param name="driveFsoVersion">The drive FSO version. May be <c>null</c>.</param>
        /// <param name="packagePath">The package path. May be <c>null</c> or empty string.</param>
        /// <param name="packageVersion">The package version. May be <c>null</c>.</param>
        public FsoModuleAndPackageData(FsoModuleType driveFsoModuleType, FsoFirmwareVersionCheckResult driveFsoVersion, string packagePath, FsoFirmwareVersionCheckResult packageVersion, bool isFsoWorkingCorrectly)
        {
            _driveFsoModuleType = driveFsoModuleType;
            _driveFsoVersion = driveFsoVersion;
            _packagePath = packagePath;
            _packageVersion = packageVersion;
            _isFsoWorkingCorrectly = isFsoWorkingCorrectly;
        }

        /// <summary>
        /// The static constructor, that will initialize a simple static object.
        /// </summary>
        static FsoModuleAndPackageData()
        {
            // The empty instance uses UnknownOrNotSupported, null versions, an empty path and
            // false for the working state.
            _emptyInstance = new FsoModuleAndPackageData(FsoModuleType.UnknownOrNotSupported, null, string.Empty, null, false);
        }

    }

}
