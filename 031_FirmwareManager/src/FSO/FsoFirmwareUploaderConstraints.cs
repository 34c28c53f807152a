/*
 * Supplies fixed retry counts, timeouts and names for the FSO firmware upload through
 * IFsoFirmwareUploaderConstraints.
 */
namespace FirmwareManager.FSO
{
    /// <summary>
    /// Provides hard-coded values for the FSO firmware upload
    /// </summary>
    internal class FsoFirmwareUploaderConstraints : IFsoFirmwareUploaderConstraints
    {
        /// <summary>
        /// This constant is exposed as WaitTimeoutAfterResetFsoFail, so the wait after a failed
        /// reset is 50 ms.
        /// </summary>
        private const int RetryAfterFsoFailDelayInMs = 50;

        private const int WaitTimeoutWhenWriteToFsoFailInMs = 500;

        private const int AuthorizationTrialsAfterFsoResetCount = 10;

        private const string VwmFile = "VWM001.BIN";

        /// <summary>
        /// AuthorizationTimeout returns this value, so changing it also changes the authorization
        /// timeout.
        /// </summary>
        private const int DefaultUdpCommunicationTimeoutInMs = 10000;

        public int TimeoutAfterFsoReset => 120000;

        public int WaitForFsoUpdateInMs => 10000;

        public int AuthorizationTimeout => DefaultUdpCommunicationTimeoutInMs;

        public int ReadingDynDatEstimatedTimeInMs => 60000;

        public int MaxMessagesCount => 100;

        public int FileType => 2;

        public int ResetTrialsCount => 10;

        public int FsoVersWriteTrialsCount => 1;

        public int WriteTrialsCount => 5;

        public int WaitTimeoutAfterResetFsoFail => RetryAfterFsoFailDelayInMs;

        public int WaitTimeoutWhenWriteToFsoFail => WaitTimeoutWhenWriteToFsoFailInMs;

        public int AuthorizationTrialsAfterFSOReset => AuthorizationTrialsAfterFsoResetCount;

        /// <summary>
        /// DriveName returns the file name held in VwmFile, not a separate drive constant.
        /// </summary>
        public string DriveName => VwmFile;
    }
}
