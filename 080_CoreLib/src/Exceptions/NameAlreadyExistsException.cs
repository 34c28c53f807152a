/*
 * An exception type that adds nothing to Exception, offering the empty, message, and
 * message-plus-inner-exception constructors.
 */
using System;

namespace Core.Lib.Exceptions
{
    public class NameAlreadyExistsException : Exception
    {
        public NameAlreadyExistsException()
        {
        }

        public NameAlreadyExistsException(string message) : base(message)
        {
        }

        public NameAlreadyExistsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
