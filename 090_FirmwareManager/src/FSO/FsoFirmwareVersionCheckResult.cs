/*
 * Immutable result of an FSO firmware version check: success flag, message, optional log file path
 * and version info data. The shorter constructors chain to the four-argument one, defaulting
 * message and log path to empty strings and the data to null. ToString yields the software version
 * string only for a successful check.
 */
using System.IO.Abstractions;
using System.Security.Cryptography;

namespace FirmwareManager.FSO
{
    public class FsoFirmwareVersionCheckResult
    {
        public FsoFirmwareVersionCheckResult(bool success) : this(success, string.Empty) { }

        public FsoFirmwareVersionCheckResult(bool success, string message) : this(success, message, string.Empty, null)
        { }

        public FsoFirmwareVersionCheckResult(bool success, string message, FsoVersInfoData versInfoData) : this(success, message, string.Empty, versInfoData)
        { }

        public FsoFirmwareVersionCheckResult(bool success, string message, string logFilePath, FsoVersInfoData versInfoData)
        {
            Success = success;
            Message = message;
            LogFilePath = logFilePath;
            VersInfoData = versInfoData;
        }

        public string LogFilePath { get; }

        public string Message { get; }

        public bool Success { get; }

        public FsoVersInfoData VersInfoData { get; }

        /// <summary>
        /// Failure gives "" even when data is present; success with null data or a null
        /// SwVersString also gives "".
        /// </summary>
        public override string ToString()
        {
            if (!Success)
            {
                return string.Empty;
            }

            return VersInfoData?.SwVersString ?? string.Empty;
        }
    }
}
