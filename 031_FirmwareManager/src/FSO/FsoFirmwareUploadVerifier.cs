/*
 * Decides whether an FSO update should run on a drive, and after an upload checks whether it took
 * effect. GetFsoUpdateInformation runs guard checks on the drive, module type, package path and
 * version data, asks the compatibility provider whether the drive firmware permits the update,
 * then picks a trigger from the software versions and the working flag. IsUpdateRequired reduces
 * that trigger to a bool. After upload, IsFirmwareProperlyUploaded inspects the latest diagnose
 * event and compares dynamic content, while Verify requires matching versions and a working FSO.
 * The class keeps no state beyond its three injected collaborators.
 */
using System;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    public class FsoFirmwareUploadVerifier : IFsoFirmwareUploadVerifier
    {
        private readonly IFsoUpdateCompatibilityProvider _fsoUpdateCompatibilityProvider;
        private readonly IFsoDiagnoseEventProvider _fsoDiagnoseEventProvider;
        private readonly ICustomLogger _logger;

        public FsoFirmwareUploadVerifier(ICustomLogger logger, IFsoUpdateCompatibilityProvider fsoUpdateCompatibilityProvider, IFsoDiagnoseEventProvider fsoDiagnoseEventProvider)
        {
            _fsoUpdateCompatibilityProvider = fsoUpdateCompatibilityProvider;
            _fsoDiagnoseEventProvider = fsoDiagnoseEventProvider;
            _logger = logger;
        }

        /// <summary>
        /// Guards run in a fixed order and the first one that fails returns NotCompatible, so a
        /// null or disconnected drive never reaches the compatibility provider. Only a strictly
        /// greater package SwVers gives UpdateIsNeeded. With package 5 and drive 5, or package 4
        /// and drive 5, control falls through to the working check, so an older package alone never
        /// forces an update.
        /// </summary>
        public FsoUpdateInformationTrigger GetFsoUpdateInformation(IDrive drive, FsoModuleAndPackageData fsoModuleAndPackageData)
        {
            if (drive == null || !drive.IsConnected)
            {
                _logger.Warn("Drive is not connected");

                return FsoUpdateInformationTrigger.NotCompatible;
            }

            if (fsoModuleAndPackageData == null)
            {
                _logger.Warn("FSO module and package data is missing");

                return FsoUpdateInformationTrigger.NotCompatible;
            }

            if (!fsoModuleAndPackageData.DriveFsoModuleType.IsSupported())
            {
                _logger.Info("FSO module type is not supported, FSO update is not possible");

                return FsoUpdateInformationTrigger.NotCompatible;
            }

            if (string.IsNullOrWhiteSpace(fsoModuleAndPackageData.PackagePath))
            {
                _logger.Error("No FSO package found. Package path is empty");

                return FsoUpdateInformationTrigger.NotCompatible;
            }

            var driveVersInfo = fsoModuleAndPackageData.DriveFsoVersion?.VersInfoData;
            var packageVersInfo = fsoModuleAndPackageData.PackageVersion?.VersInfoData;
            if (driveVersInfo == null || packageVersInfo == null)
            {
                _logger.Error("Can't read vers file");

                return FsoUpdateInformationTrigger.NotCompatible;
            }

            var isUpdateAllowed = _fsoUpdateCompatibilityProvider.IsUpdateAllowed(drive, fsoModuleAndPackageData.DriveFsoModuleType);
            // Any result other than true counts as not allowed. The required version is fetched
            // only for the log line, and a null version is logged as missing from the releases
            // server info.
            if (isUpdateAllowed != true)
            {
                var requiredVersion = _fsoUpdateCompatibilityProvider.GetRequiredDriveFWVersion(fsoModuleAndPackageData.DriveFsoModuleType);

                _logger.Warn("FSO update is not allowed because the drive firmware version is not compatible with the FSO package");

                _logger.Warn(
                    $@"DriveModule: {fsoModuleAndPackageData.DriveFsoModuleType.GetName()} Required drive firmware version: {requiredVersion?.ToString() ?? "Version missing from releases server info"}");

                return FsoUpdateInformationTrigger.NotCompatible;
            }

            if (packageVersInfo.SwVers > driveVersInfo.SwVers)
            {
                _logger.Info("FSO package version is newer than the version in drive. FSO update is needed");

                return FsoUpdateInformationTrigger.UpdateIsNeeded;
            }

            // Reached only when the package is not newer. A working FSO means nothing to do, and a
            // faulty one gives MayNeedUpdate.
            if (fsoModuleAndPackageData.IsFsoWorkingCorrectly)
            {
                _logger.Info($"FSO update is not necessary because package and dynamic content versions are equal to version in drive");

                return FsoUpdateInformationTrigger.UpdateIsNotNeeded;
            }

            _logger.Info("FSO package version is not newer than the version in drive, but FSO is not working correctly");

            return FsoUpdateInformationTrigger.MayNeedUpdate;
        }

        /// <summary>
        /// The diagnose-event check runs before the content comparison. A null context, a failed
        /// event check or either dynamic content being null gives false. Otherwise the result is
        /// true only if both contents hold the same elements in the same order.
        /// </summary>
        public bool IsFirmwareProperlyUploaded(IFsoWorkHandlerContext context, IDrive drive)
        {
            if (context == null)
            {
                return false;
            }

            if (!IsFirmwareProperlyUploaded(context.LastDiagnoseEvent, drive))
            {
                return false;
            }

            if (context.PackageFsoDynContent == null) 
            {
                return false;
            }
            
            if ( context.ModuleFsoDynDatContent == null) 
            {
                return false; 
            }

            return context.PackageFsoDynContent.SequenceEqual(context.ModuleFsoDynDatContent);
        }

        /// <summary>
        /// A drive with no diagnose event counts as properly uploaded. If the latest event has the
        /// same time as the reference event, it is treated as the event already seen before the
        /// upload, so it also counts as success. Otherwise success needs both bits clear: with the
        /// FPGA bit set and the SW bit clear, true | false is true and the method returns false.
        /// </summary>
        public bool IsFirmwareProperlyUploaded(FaultLogMessage lastReferenceEvent, IDrive drive)
        {
            var lastDiagnoseEvent = _fsoDiagnoseEventProvider.GetLastFsoDiagnoseEvent(drive);
            if (lastDiagnoseEvent == null)
            {
                return true;
            }

            if (lastReferenceEvent != null)
            {
                if (lastDiagnoseEvent.GetTime() == lastReferenceEvent.GetTime())
                {
                    return true;
                }
            }

            var isFpgaBitSet = _fsoDiagnoseEventProvider.IsFpgaBitSet(lastDiagnoseEvent);
            var isSwBitSet = _fsoDiagnoseEventProvider.IsSwBitSet(lastDiagnoseEvent);

            return !(isFpgaBitSet | isSwBitSet);
        }

        public bool IsUpdateRequired(IDrive drive, FsoModuleAndPackageData fsoModuleAndPackageData)
        {
            return IsUpdateRequired(GetFsoUpdateInformation(drive, fsoModuleAndPackageData));
        }

        /// <summary>
        /// MayNeedUpdate counts as required, so an FSO that is not working correctly is updated
        /// even when the versions match. NotCompatible and UpdateIsNotNeeded give false.
        /// </summary>
        protected internal static bool IsUpdateRequired(FsoUpdateInformationTrigger trigger)
        {
            return trigger == FsoUpdateInformationTrigger.UpdateIsNeeded ||
                   trigger == FsoUpdateInformationTrigger.MayNeedUpdate;
        }

        /// <summary>
        /// Only SwVers is compared. If both sides are null, or both lack version data, the two
        /// nulls compare equal and the method returns true. If only one side is null, it returns
        /// false.
        /// </summary>
        static bool IsEqualVersions(FsoFirmwareVersionCheckResult _Current_version, FsoFirmwareVersionCheckResult _new_version)
        {
            uint? _current_version = _Current_version?.VersInfoData?.SwVers;
            uint? _origin_version = _new_version?.VersInfoData?.SwVers;
            if (_current_version != _origin_version)
            {
                return false;
            }             
            return true;
        }

        /// <summary>
        /// Post-upload check. Unlike GetFsoUpdateInformation, it skips the drive connection,
        /// package path and compatibility checks, and it requires equal versions rather than a
        /// newer package. Both failure cases after the null checks return the same "FSO
        /// verification failed" message and differ only in the log text.
        /// </summary>
        public FsoFirmwareVersionCheckResult Verify(FsoModuleAndPackageData fsoModuleAndPackageData)
        {
            if (fsoModuleAndPackageData == null)
            {
                _logger.Warn("FSO module and package data is missing");
                return new FsoFirmwareVersionCheckResult(false, "FSO module and package data is missing");
            }

            if (!fsoModuleAndPackageData.DriveFsoModuleType.IsSupported())
            {
                _logger.Warn("Attempt to get verification information for not supported FSO module type");
                return new FsoFirmwareVersionCheckResult(false, "FSO module type is not supported");
            }

            var drive_version = fsoModuleAndPackageData.DriveFsoVersion?.VersInfoData;
            var new_version = fsoModuleAndPackageData.PackageVersion?.VersInfoData;

            if (drive_version == null || new_version == null)
            {
                _logger.Warn("Can't read vers file from drive or from FW package.");
                return new FsoFirmwareVersionCheckResult(false, "Can't read vers file from drive or from FW package. Verification is not possible.");
            }

            // The null version data was already rejected above, so this compares two real SwVers
            // values. For example, drive 7 and package 8 fail here.
            if (!IsEqualVersions(fsoModuleAndPackageData.DriveFsoVersion, fsoModuleAndPackageData.PackageVersion))
            {
                _logger.Warn("SW version in drive differs from SW version in FW package after upload");

                return new FsoFirmwareVersionCheckResult(false, "FSO verification failed");
            }

            if (!fsoModuleAndPackageData.IsFsoWorkingCorrectly)
            {
                _logger.Warn("FSO is not working correctly after upload");

                return new FsoFirmwareVersionCheckResult(false, "FSO verification failed");
            }

            _logger.Info("FSO firmware verification succeeded");

            return new FsoFirmwareVersionCheckResult(true, "Verification was successful");

        }
    }
}
