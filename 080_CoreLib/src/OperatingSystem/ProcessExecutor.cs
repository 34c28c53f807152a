/*
 * Thin wrapper over Process.Start, with or without an argument string, so callers can depend on
 * IProcessExecutor.
 */
namespace Core.Lib.OperatingSystem
{
    using System.Diagnostics;

    public class ProcessExecutor : IProcessExecutor
    {
        public Process Start(string fileName)
        {
            return Process.Start(fileName);
        }

        public Process Start(string fileName, string arguments)
        {
            return Process.Start(fileName, arguments);
        }
    }
}
