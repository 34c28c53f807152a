using System.IO;

namespace Core.Modules.OfflineModules.Common
{
    /// <summary>
    /// Folders the offline modules use on the local machine.
    /// </summary>
    internal static class OfflineModulesPaths
    {
        /// <summary>
        /// Temporary folder into which the files of an offline drive container are extracted.
        /// </summary>
        public static string ExtractLocation => Path.Combine(Path.GetTempPath(), "ActDrive");
    }
}
