/*
 * An exception type with the standard constructors: none, a message, or a message with an inner
 * exception. It adds no members.
 */
using System;

namespace Core.Lib.Exceptions
{
    public class HexFileCreationFailedException : Exception
    {
        public HexFileCreationFailedException()
        {
        }

        public HexFileCreationFailedException(string message) : base(message)
        {
        }

        public HexFileCreationFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
