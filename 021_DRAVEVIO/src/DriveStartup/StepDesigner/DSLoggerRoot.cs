using System.IO;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.StepDesigner
{
    /// <summary>The folder the designer's log files go to: Logs next to the binaries.</summary>
    internal static class DSLoggerRoot
    {
        public static string Root => Path.Combine(FileUtils.GetBinPath(), "Logs");
    }
}
