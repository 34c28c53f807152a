/*
 * Application exception offering the three usual constructors: none, a message, or a message with
 * the inner exception it wraps.
 */
using System;

namespace DRAVEVIO.WizardEngine.Api.ProjectManagement
{
    public class InvalidProjectVersionException : ApplicationException
    {
        public InvalidProjectVersionException() : base()
        {
        }

        public InvalidProjectVersionException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeping the inner exception lets callers see the underlying failure that led to this
        /// one.
        /// </summary>
        public InvalidProjectVersionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
