/*
 * Exception type with the three standard constructors, passing message and inner exception to
 * Exception.
 */
using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Packaging
{
    public class InvalidPackageException : Exception
    {
        public InvalidPackageException() : base() { }

        public InvalidPackageException(string message) : base(message) { }

        public InvalidPackageException(string message, Exception innerException) : base(message, innerException) {}
    }
}
