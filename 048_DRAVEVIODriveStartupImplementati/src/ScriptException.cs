using System;

namespace DRAVEVIO.DriveStartup.Implementation
{
    /// <summary>
    /// Carries no members of its own; only its type distinguishes it from other exceptions.
    /// </summary>
    public class ScriptException : Exception
    {
    }
}
