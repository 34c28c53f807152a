/*
 * Immutable holder for a module type, a version string and a package path; it is built when an
 * upload is accepted and published to listeners, and all fields are set once in the constructor.
 */
namespace FirmwareManager.FSO {
    public class FsoFirmwareToBeUploadedDTO {
         private readonly string firmwareVersion;
         private readonly string fsoFirmwarePackagePath;
         private readonly FsoModuleType fsoModuleType;
        public FsoFirmwareToBeUploadedDTO(FsoModuleType fsoModuleType, string firmwareVersion, string fsoFirmwarePackagePath) {
            this.fsoModuleType = fsoModuleType;
            this.firmwareVersion = firmwareVersion;
            this.fsoFirmwarePackagePath = fsoFirmwarePackagePath;
        }
        public string FirmwareVersion => firmwareVersion;
        public string FsoFirmwarePackagePath => fsoFirmwarePackagePath;
        public FsoModuleType FsoModuleType => fsoModuleType;

    }
}
