/*
 * Declares the single SendAsync method that sends a firmware update report, returning nothing.
 */
using Core.Fb14Reporting.Model;

namespace FirmwareManager.Common
{
    public interface IFirmwareUpdateReportsService
    {
        void SendAsync(FirmwareUpdateReport report);
    }
}
