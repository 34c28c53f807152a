/*
 * A plain exception type whose three constructors pass no arguments, a message, or a message and
 * inner exception to Exception.
 */
using System;

namespace Core.Lib.Exceptions
{
    public class NoProgramTypeDetectedException : Exception
    {
        public NoProgramTypeDetectedException()
        {
        }

        public NoProgramTypeDetectedException(string message) : base(message)
        {
        }

        public NoProgramTypeDetectedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
