using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Configuration
{
    /// <summary>
    /// Exception for being thrown when the configuration file for the wizard is invalid
    /// </summary>
    public class InvalidConfigurationFileException : Exception
    {
        /// <summary>
        /// Only a message is carried; no inner exception is kept, so the cause must be written into
        /// the text.
        /// </summary>
        public InvalidConfigurationFileException(string msg) : base (msg) { }
    }
}
