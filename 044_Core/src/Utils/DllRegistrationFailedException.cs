/*
 * Exception whose message is a resource text followed by the DLL file name, thrown for failed
 * registrations.
 */
using System;
using Core.Properties;

namespace Core.Utils
{
    public class DllRegistrationFailedException : ApplicationException
    {
        public DllRegistrationFailedException(string fileName) : base(Resources.DllRegistrationFailedMessage + fileName)
        {
        }
    }
}
