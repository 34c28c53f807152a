using System.Diagnostics;

namespace Dravevio.NextGenAP.Core.Models
{
    /// <summary>
    /// Reports a slip in the editor's own code. It is logged to the trace, and the caller goes on
    /// (callers return after it where they cannot).
    /// </summary>
    public static class ErrorHandler
    {
        public static void ThrowProgrammerError(string message)
        {
            Trace.TraceError("Programmer error: " + message);
        }
    }

    /// <summary>
    /// Sizes of the diagram's elements.
    /// </summary>
    public static class DiagramOptions
    {
        public const double BlockWidth = 60;

        public const double BlockHeight = 60;
    }
}
