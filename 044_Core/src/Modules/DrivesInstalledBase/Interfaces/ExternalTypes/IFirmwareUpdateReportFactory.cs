/*
 * A factory for FirmwareUpdateReport objects that describe the outcome of one firmware update
 * attempt.
 */
using Core.Fb14Reporting.Model;

namespace Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes
{
    public interface IFirmwareUpdateReportFactory
    {
        /// <summary>
        /// The failure fields default to Reason.BackupFailed and empty strings, so a caller
        /// reporting success can leave them out.
        /// </summary>
        FirmwareUpdateReport Create(bool succeeded, string originalVersion, string updatedVersion, string loadingPackageName, bool criticalFirmwareUpdate, Reason failureReason = Reason.BackupFailed, string failureDescription = "", string serialNumber = "");
    }
}
