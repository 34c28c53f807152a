/*
 * Read-only result pairing an uploaded firmware DTO with whether its update succeeded, both set
 * once at construction.
 */
namespace FirmwareManager.FSO {
    public class FsoUpdateFinishedResult {
        public FsoUpdateFinishedResult(FsoFirmwareToBeUploadedDTO fsoFirmwareDTO, bool succeeded) {
            FsoFirmwareDTO = fsoFirmwareDTO;
            Succeeded = succeeded;
        }

        public FsoFirmwareToBeUploadedDTO FsoFirmwareDTO { get; }

        public bool Succeeded { get; }
    }
}
