namespace Dravevio.Tools.Common.AppSettings.Messages
{
    /// <summary>
    /// Save settings failed message.
    /// </summary>
    public class SaveSettingsFailedMessage
    {
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; set; }
    }
}
