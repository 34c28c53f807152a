using System;

namespace DRAVEVIO.DriveStartup.Implementation
{
    /// <summary>
    /// A script that could not be run: the message names the script, the inner exception is the
    /// scripting engine's own error.
    /// </summary>
    public class ScriptException : Exception
    {
        public ScriptException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
