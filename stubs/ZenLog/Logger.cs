// Stand-in for ZenLog (logging library, not served by NuGet): one shared logger writing to the trace listeners.
using System.Diagnostics;

namespace ZenLog
{
    public class Logger
    {
        public static Logger Instance { get; } = new Logger();

        public void Error(string message)
        {
            Trace.TraceError(message);
        }
    }
}
