/*
 * Builds a FirmwareUpdateReport describing the outcome of one firmware update by copying each
 * argument into the property of the same meaning, with no checks or conversion.
 */
using System.Runtime.CompilerServices;
using Core.Fb14Reporting.Model;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    public class FirmwareUpdateReportFactory : IFirmwareUpdateReportFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FirmwareUpdateReport Create(
          bool succeeded,
          string originalVersion,
          string updatedVersion,
          string loadingPackageName,
          bool criticalFirmwareUpdate,
          Reason failureReason = Reason.Unknown,
          string failureDescription = "",
          string serialNumber = "")
        {
            // The failure fields default to Reason.Unknown and empty strings, so a successful
            // update can be reported with only the first five arguments.
            return new FirmwareUpdateReport()
            {
                Succeeded = succeeded,
                OriginalVersion = originalVersion,
                UpdatedVersion = updatedVersion,
                LoadingPackageName = loadingPackageName,
                CriticalFirmwareUpdate = criticalFirmwareUpdate,
                FailureReason = failureReason,
                FailureDescription = failureDescription,
                SerialNumber = serialNumber
            };
        }
    }
}
