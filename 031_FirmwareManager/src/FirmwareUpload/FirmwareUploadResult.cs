/*
 * Holds the outcome of a firmware upload as a read-only flag, message and log file path, with one
 * shared success instance built by the static constructor and returned by Succeded.
 */
namespace FirmwareManager.FirmwareUpload
{
    public partial class FirmwareUploadResult
    {
        /// <summary>
        /// Set once in the static constructor, so every read of Succeded returns the same object.
        /// </summary>
        private static readonly FirmwareUploadResult succeded;
        private readonly string logFilePath;
        private readonly string message;
        private readonly bool success;

        /// <summary>
        /// Stores the arguments unchecked, so message and logFilePath may be null.
        /// </summary>
        public FirmwareUploadResult(bool success, string message, string logFilePath)
        {
            this.success = success;
            this.message = message;
            this.logFilePath = logFilePath;
        }

        public static FirmwareUploadResult Succeded
        {
            get
            {
                return FirmwareUploadResult.succeded;
            }
        }

        public string LogFilePath
        {
            get
            {
                return this.logFilePath;
            }
        }

        /// <summary>
        /// Сообщение о результате загрузки в неуспешном случае
        /// </summary>
        public string Message
        {
            get
            {
                return this.message;
            }
        }

        public bool Success
        {
            get
            {
                return this.success;
            }
        }

        /// <summary>
        /// Runs before the class is first used, so Succeded is never read before it is set.
        /// </summary>
        static FirmwareUploadResult()
        {
            FirmwareUploadResult.succeded = new FirmwareUploadResult(true);
        }
    }
}
