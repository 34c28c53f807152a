using System;
using System.Runtime.Serialization;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Exception thrown when the parameter passed to <see cref="IAsyncCommand.ExecuteAsync(object)"/>
    /// or <see cref="ICommand.Execute(object)"/> implementation is incorrect.
    /// </summary>
    /// <seealso cref="System.Exception" />
    public class InvalidCommandParameterException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCommandParameterException"/> class.
        /// </summary>
        public InvalidCommandParameterException()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCommandParameterException" /> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public InvalidCommandParameterException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCommandParameterException" /> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic)
        /// if no inner exception is specified.</param>
        public InvalidCommandParameterException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCommandParameterException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected InvalidCommandParameterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
