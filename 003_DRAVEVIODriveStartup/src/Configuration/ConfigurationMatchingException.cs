using System;

namespace DRAVEVIO.DriveStartup.Configuration
{
    /// <summary>
    /// Exception for configuration matching failures. It offers the three standard constructors:
    /// message, message with inner exception, and parameterless.
    /// </summary>
    public class ConfigurationMatchingException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationMatchingException" /> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ConfigurationMatchingException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationMatchingException" /> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing
        /// in Visual Basic) if no inner exception is specified.</param>
        public ConfigurationMatchingException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationMatchingException" /> class.
        /// </summary>
        public ConfigurationMatchingException()
        {
        }     
    }
}
