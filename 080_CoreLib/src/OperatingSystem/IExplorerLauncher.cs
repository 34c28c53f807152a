/*
 * Starts a file by name and returns the resulting Process.
 */
using System.Diagnostics;

namespace Core.Lib.OperatingSystem
{
    public interface IExplorerLauncher
    {
        Process Start(string fileName);
    }
}
