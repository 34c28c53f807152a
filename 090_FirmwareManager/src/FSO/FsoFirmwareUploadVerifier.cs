/*
 * Decides whether an FSO module needs a firmware update and, after an upload, whether it
 * succeeded. GetFsoUpdateInformation runs a chain of guards and then compares the package and
 * module software versions to pick a trigger, and IsUpdateRequired reduces that trigger to a yes
 * or no. After an upload, IsFirmwareProperlyUploaded compares the newest boot diagnose event with
 * one recorded earlier and checks its SW and FPGA bits, then compares the package's dynamic data
 * with what was read back from the module. Verify checks that the module now reports the package's
 * software version and is working.
 */
using System;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    public class FsoFirmwareUploadVerifier : IFsoFirmwareUploadVerifier
    {
        private const string driveOrPackageVersionNullLog =
            "Drive or package firmware version not correct while verifying FSO Firmware Download";

        private const string firmwareVersionInvalidLog =
            "Software Version was not successfully updated while verifying FSO Firmware Download";

        private const string issueParsingPackageResult =
            "Issue parsing FSO firmware package or from FSO module during verification of FSO firmware download";

        private const string notSupportedLog =
            "Drive FSO firmware update is not supported while verifying FSO Firmware Download";

        private const string notSupportedResult = "Issue found during verification of FSO firmware download";

        private const string updateNotSuccessfulLog =
            "FSO boot diagnose event Sw/Fpga bits are set while verifying FSO Firmware Download";

        private const string updateNotSuccessfulResult = "Update was not successful";
        private const string updateSuccessfulLog = "FSO Firmware Download was successful";
        private const string updateSuccessfulResult = "Update was successful";
        private readonly IFsoDiagnoseEventProvider fsoDiagnoseEventProvider;
        private readonly IFsoUpdateCompatibilityProvider fsoUpdateCompatibilityProvider;
        private readonly ICustomLogger logger;

        public FsoFirmwareUploadVerifier(
            ICustomLogger logger, 
            IFsoUpdateCompatibilityProvider fsoUpdateCompatibilityProvider,
            IFsoDiagnoseEventProvider fsoDiagnoseEventProvider)
        {
            this.logger = logger;
            this.fsoDiagnoseEventProvider = fsoDiagnoseEventProvider;
            this.fsoUpdateCompatibilityProvider = fsoUpdateCompatibilityProvider;
        }

        public FsoUpdateInformationTrigger GetFsoUpdateInformation(
            IUiDrive drive, 
            FsoModuleAndPackageData fsoModuleAndPackageData)
        {
            // This log text says null, but a disconnected drive also ends here.
            if (drive == null || !drive.IsConnected)
            {
                logger.Warn("Passed drive instance is null.");
                return FsoUpdateInformationTrigger.NotCompatible;
            }

            if (fsoModuleAndPackageData == null)
            {
                logger.Warn("FSO module and package data were null.");
                return FsoUpdateInformationTrigger.NotCompatible;
            }

            if (!fsoModuleAndPackageData.DriveFsoModuleType.IsSupported())
            {
                logger.Info("Drive's FSO module type is not supported or not recognized.");
                return FsoUpdateInformationTrigger.NotCompatible;
            }

            if (string.IsNullOrWhiteSpace(fsoModuleAndPackageData.PackagePath))
            {
                logger.Error("FSO firmware update package doesn't exist.");
                return FsoUpdateInformationTrigger.NotCompatible;
            }

            // Both version records must be present, because the version comparison below reads
            // SwVers from each without null checks.
            if (fsoModuleAndPackageData.DriveFsoVersion?.VersInfoData == null ||
                fsoModuleAndPackageData.PackageVersion?.VersInfoData == null)
            {
                logger.Error("Drive's FSO firmware version or FSO firmware update package version couldn't be read.");
                return FsoUpdateInformationTrigger.NotCompatible;
            }

            var checkResult = fsoUpdateCompatibilityProvider.IsUpdateAllowed(
                drive,
                fsoModuleAndPackageData.DriveFsoModuleType);
            // Any result other than true stops here, and the required drive firmware version is
            // only looked up so that it can be logged.
            if (checkResult != true)
            {
                var lowestSupportedDriveFirmwareVersion =
                    fsoUpdateCompatibilityProvider.GetRequiredDriveFWVersion(
                        fsoModuleAndPackageData.DriveFsoModuleType);
                logger.Warn(
                    "Drive's firmware is not compatible for the installed FSO module. Drive's firmware should be updated first.");
                logger.Warn(
                    $"FSO module type: {fsoModuleAndPackageData.DriveFsoModuleType.GetName()}, lowest supported drive's firmware version: {lowestSupportedDriveFirmwareVersion?.ToString() ?? "unknown"}");
                return FsoUpdateInformationTrigger.NotCompatible;
            }

            // Example: package version 5 against module version 4 gives UpdateIsNeeded, whatever
            // the working state. With 4 against 4 and a module not working correctly the result is
            // MayNeedUpdate. With 5 against 6, a newer module, no update is triggered unless the
            // module is not working, so the package is never offered as a downgrade on version
            // grounds.
            if (fsoModuleAndPackageData.PackageVersion.VersInfoData.SwVers >
                fsoModuleAndPackageData.DriveFsoVersion.VersInfoData.SwVers)
            {
                logger.Info(
                    $"The FSO module's firmware has been recognized as the one which needs a critical firmware update.");
                return FsoUpdateInformationTrigger.UpdateIsNeeded;
            }

            if (!fsoModuleAndPackageData.IsFsoWorkingCorrectly)
            {
                logger.Info(
                    $"The FSO module's firmware has been recognized as the one which maybe working incorrectly.");
                return FsoUpdateInformationTrigger.MayNeedUpdate;
            }

            logger.Info($"The FSO module's firmware is up to date.");
            return FsoUpdateInformationTrigger.UpdateIsNotNeeded;
        }

        public bool IsFirmwareProperlyUploaded(IFsoWorkHandlerContext context, IUiDrive drive)
        {
            if (context == null)
            {
                return false;
            }

            // The diagnose-event check runs first, so a failed boot is reported even when the
            // dynamic data matches.
            if (!IsFirmwareProperlyUploaded(context.LastDiagnoseEvent, drive))
            {
                return false;
            }

            // Missing data on either side counts as failure; otherwise the two sequences must
            // match element by element and have the same length.
            if (context.PackageFsoDynContent == null || context.ModuleFsoDynDatContent == null)
            {
                return false;
            }

            return context.PackageFsoDynContent.SequenceEqual(context.ModuleFsoDynDatContent);
        }

        public bool IsFirmwareProperlyUploaded(FaultLogMessage lastReferenceEvent, IUiDrive drive)
        {
            // A null or disconnected drive, or an error reading the fault log, also gives null
            // here, so this check passes in those cases.
            var currentEvent = fsoDiagnoseEventProvider.GetLastFsoDiagnoseEvent(drive);
            if (currentEvent == null)
            {
                return true;
            }

            // An event with the same timestamp as the one recorded earlier is not new, so it says
            // nothing about this upload and is not judged.
            if (lastReferenceEvent != null && currentEvent.GetTime() == lastReferenceEvent.GetTime())
            {
                return true;
            }

            var fpgaBitIsSet = fsoDiagnoseEventProvider.IsFpgaBitSet(currentEvent);
            var swBitIsSet = fsoDiagnoseEventProvider.IsSwBitSet(currentEvent);
            // A new boot diagnose event fails the check only if bit 14 (FPGA) or bit 15 (SW) is
            // set in its aux code.
            if (fpgaBitIsSet || swBitIsSet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for UpdateIsNeeded and MayNeedUpdate; every guard failure gives NotCompatible
        /// and so false.
        /// </summary>
        public bool IsUpdateRequired(IUiDrive drive, FsoModuleAndPackageData fsoModuleAndPackageData)
        {
            var trigger = GetFsoUpdateInformation(drive, fsoModuleAndPackageData);
            return IsUpdateRequired(trigger);
        }

        /// <summary>
        /// Unlike the update decision, this check needs the versions to be equal: package 5 with
        /// module 5 passes, while module 4 gives "Update was not successful".
        /// </summary>
        public FsoFirmwareVersionCheckResult Verify(FsoModuleAndPackageData fsoModuleAndPackageData)
        {
            if (fsoModuleAndPackageData == null)
            {
                logger.Warn("FSO module and package data were null.");
                return new FsoFirmwareVersionCheckResult(false, "FSO module and package data were null.");
            }

            if (!fsoModuleAndPackageData.DriveFsoModuleType.IsSupported())
            {
                logger.Warn(notSupportedLog);
                return new FsoFirmwareVersionCheckResult(false, notSupportedResult);
            }

            if (fsoModuleAndPackageData.DriveFsoVersion?.VersInfoData == null ||
                fsoModuleAndPackageData.PackageVersion?.VersInfoData == null)
            {
                logger.Warn(driveOrPackageVersionNullLog);
                return new FsoFirmwareVersionCheckResult(false, issueParsingPackageResult);
            }

            if (!CompareSwVersions(fsoModuleAndPackageData.PackageVersion, fsoModuleAndPackageData.DriveFsoVersion))
            {
                logger.Warn(firmwareVersionInvalidLog);
                return new FsoFirmwareVersionCheckResult(false, updateNotSuccessfulResult);
            }

            if (!fsoModuleAndPackageData.IsFsoWorkingCorrectly)
            {
                logger.Warn(updateNotSuccessfulLog);
                return new FsoFirmwareVersionCheckResult(false, updateNotSuccessfulResult);
            }

            logger.Info(updateSuccessfulLog);
            return new FsoFirmwareVersionCheckResult(true, updateSuccessfulResult);
        }

        /// <summary>
        /// Shared by the instance overload and by code in the assembly or in subclasses that
        /// already hold a trigger.
        /// </summary>
        protected internal static bool IsUpdateRequired(FsoUpdateInformationTrigger trigger)
        {
            return trigger == FsoUpdateInformationTrigger.UpdateIsNeeded
                   || trigger == FsoUpdateInformationTrigger.MayNeedUpdate;
        }

        /// <summary>
        /// With null propagation, two missing versions compare as equal; Verify rejects missing
        /// data before calling this.
        /// </summary>
        private static bool CompareSwVersions(
            FsoFirmwareVersionCheckResult fsoPackageVersion,
            FsoFirmwareVersionCheckResult driveFsoVersion)
        {
            if (fsoPackageVersion?.VersInfoData?.SwVers != driveFsoVersion?.VersInfoData?.SwVers)
            {
                return false;
            }

            return true;
        }
    }
}
