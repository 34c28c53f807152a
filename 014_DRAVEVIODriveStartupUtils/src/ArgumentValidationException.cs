using System;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// Thrown by <see cref="Arguments"/> when a command line value breaks a constraint.
    /// </summary>
    public class ArgumentValidationException : Exception
    {
        public ArgumentValidationException(string message) : base(message)
        {
        }
    }
}
