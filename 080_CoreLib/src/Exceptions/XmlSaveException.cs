/*
 * An exception type with the usual three constructors, each forwarding to the matching Exception
 * constructor.
 */
using System;

namespace Core.Lib.Exceptions
{
    public class XmlSaveException : Exception
    {
        public XmlSaveException()
        {
        }

        public XmlSaveException(string message) : base(message)
        {
        }

        public XmlSaveException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
