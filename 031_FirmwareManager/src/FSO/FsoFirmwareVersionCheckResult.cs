/*
 * Immutable result of a firmware version check, holding a success flag, message, log file path and
 * version data, all set once by the constructor and exposed read-only.
 */
namespace FirmwareManager.FSO
{
    public class FsoFirmwareVersionCheckResult
    {
        private readonly string _logFilePath;
        private readonly string _message;
        private readonly bool _success;
        private readonly FsoVersInfoData _versInfoData;

        public FsoFirmwareVersionCheckResult(bool success, string message, string logFilePath,
            FsoVersInfoData versInfoData)
        {
            _success = success;
            _message = message;
            _logFilePath = logFilePath;
            _versInfoData = versInfoData;
        }

        public string LogFilePath => _logFilePath;
        public string Message => _message;
        public bool Success => _success;
        public FsoVersInfoData VersInfoData => _versInfoData;

        public override string ToString()
        {
            // A failed check renders as an empty string without touching VersInfoData.
            if (!Success)
                return string.Empty;

            // A successful check renders as the software version string of its version data.
            return VersInfoData.SwVersString;
        }
    }
}
