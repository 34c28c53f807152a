/*
 * Sends a FirmwareUpdateReport; SendAsync returns void, so callers get no task to await.
 */
using Core.Fb14Reporting.Model;

namespace FirmwareManager.Common
{
    public interface IFirmwareUpdateReportsService
    {
        void SendAsync(FirmwareUpdateReport report);
    }
}
