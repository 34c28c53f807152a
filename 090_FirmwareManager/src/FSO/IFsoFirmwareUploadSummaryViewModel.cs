/*
 * Summary view filled from the DTO for the uploaded FSO firmware.
 */
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareUploadSummaryViewModel : IDisposable
    {
        void Configure(FsoFirmwareToBeUploadedDTO fsoFirmwareUploaded);
    }
}
