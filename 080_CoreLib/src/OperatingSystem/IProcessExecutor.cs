/*
 * Starts a process from a file name, optionally with an argument string.
 */
using System.Diagnostics;

namespace Core.Lib.OperatingSystem
{
    public interface IProcessExecutor
    {
        Process Start(string fileName);
        Process Start(string fileName, string arguments);
    }
}
