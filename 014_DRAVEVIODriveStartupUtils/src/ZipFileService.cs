/*
 * Packs files into a zip archive on disk with the DotNetZip (Ionic.Zip) library. The path-only
 * overload wraps each path in FileToBeArchived and forwards to the main overload. The main
 * overload checks its inputs, forces a .zip extension, logs the file count and saves the archive.
 * Invalid arguments are logged and reported by returning false rather than by throwing. Errors
 * from adding or saving entries are not caught here.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Extensions;
using Ionic.Zip;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils
{
    public class ZipFileService : IZipFileService
    {
        #region Fields 

        private readonly IDSLoggerManager _loggerManager;

        #endregion

        #region Constructors

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public ZipFileService(IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
        }

        #endregion

        #region IZipFileService's methods implementation

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public bool ZipFiles(string outputFilePath, IEnumerable<string> pathsToInclude)
        {
            if (string.IsNullOrWhiteSpace(outputFilePath))
            {
                _loggerManager.DebugLog("Path for the output zip archive '" + outputFilePath + "' is empty or null");
                return false;
            }
            if (pathsToInclude == null)
            {
                _loggerManager.DebugLog(string.Format("Input paths to files are null", pathsToInclude));
                return false;
            }
            // Select is lazy, so the wrapping happens only when the main overload calls ToArray.
            var filesToBeArchived = pathsToInclude.Select(x => new FileToBeArchived(x, ""));
            return ZipFiles(outputFilePath, filesToBeArchived);
        }

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public bool ZipFiles(string outputFilePath, IEnumerable<FileToBeArchived> filesToArchive)
        {
            if (string.IsNullOrWhiteSpace(outputFilePath))
            {
                _loggerManager.DebugLog("Path for the output zip archive '" + outputFilePath + "' is empty or null");
                return false;
            }
            if (filesToArchive == null)
            {
                _loggerManager.DebugLog(string.Format("Input paths to files are null", filesToArchive));
                return false;
            }
            // The check ignores case: 'report' becomes 'report.zip', while 'backup.ZIP' is kept as
            // it is.
            if (!outputFilePath.EndsWith(".zip", System.StringComparison.InvariantCultureIgnoreCase))
            {
                outputFilePath += ".zip";
            }

            // Materialising the sequence once means the logged count and the added entries come
            // from the same single enumeration.
            var files = filesToArchive.ToArray();
            _loggerManager.DebugLog("Attempting to ZIP total of {0} files to {1}", files.Length, outputFilePath);

            using (var zipFile = new ZipFile())
            {
                files.ForEach(file => zipFile.AddItem(file.FilePath, file.DirectoryInArchive));
                zipFile.Save(outputFilePath);
            }

            // Reached only after Save returns without throwing.
            return true;
        }

        #endregion
    }
}
