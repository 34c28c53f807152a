/*
 * Immutable record of one firmware upload target: the module type, the firmware version text and
 * the path of its package.
 */
namespace FirmwareManager.FSO
{
    public class FsoFirmwareToBeUploadedDTO
    {
        /// <summary>
        /// The parameter order is type, version, path, which differs from the property order below.
        /// </summary>
        public FsoFirmwareToBeUploadedDTO(
            FsoModuleType fsoModuleType,
            string firmwareVersion,
            string fsoFirmwarePackagePath)
        {
            FsoModuleType = fsoModuleType;
            FsoFirmwarePackagePath = fsoFirmwarePackagePath;
            FirmwareVersion = firmwareVersion;
        }

        public string FirmwareVersion { get; }
        public string FsoFirmwarePackagePath { get; }
        public FsoModuleType FsoModuleType { get; }
    }
}
