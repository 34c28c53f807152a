/*
 * Configures a summary view from the DTO describing the uploaded FSO firmware.
 */
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareUploadSummaryViewModel : IDisposable
    {
        void Configure(FsoFirmwareToBeUploadedDTO fsoFirmwareUploaded);
    }
}
