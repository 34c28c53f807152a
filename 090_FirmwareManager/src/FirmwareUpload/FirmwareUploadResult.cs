namespace FirmwareManager.FirmwareUpload
{
    /// <summary>
    /// Immutable outcome of one firmware upload; missing message and log path become empty strings,
    /// not null.
    /// </summary>
    public class FirmwareUploadResult
    {
        #region Public Constructors

        public FirmwareUploadResult(bool success)
            : this(success, string.Empty)
        {
        }

        public FirmwareUploadResult(bool success, string message)
            : this(success, message, string.Empty)
        {
        }

        public FirmwareUploadResult(bool success, string message, string logFilePath)
        {
            Success = success;
            Message = message;
            this.LogFilePath = logFilePath;
        }

        #endregion Public Constructors

        #region Private Fields

        /// <summary>
        /// One shared success instance; it can be reused because all properties are read-only.
        /// </summary>
        private static readonly FirmwareUploadResult succeded = new FirmwareUploadResult(true);
        #endregion Private Fields

        #region Public Properties

        public static FirmwareUploadResult Succeded
        {
            get { return succeded; }
        }

        /// <summary>
        /// Gets the log file path.
        /// </summary>
        /// <value>The log file path.</value>
        public string LogFilePath { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; }

        /// <summary>
        /// Gets a value indicating whether [success].
        /// </summary>
        /// <value><c>true</c> if [success]; otherwise, <c>false</c>.</value>
        public bool Success { get; }

        #endregion Public Properties
    }//FirmwareUploadResult
}
