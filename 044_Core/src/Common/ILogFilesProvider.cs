/*
 * Exposes log file locations and packs log files, or one log subfolder, into zip stream entries.
 */
using Core.Lib.Files.Zip;
using System.Collections.Generic;

namespace Core.Common
{
  public interface ILogFilesProvider
  {
    string LogFilePath { get; }

    string LogFilesFolder { get; }

    List<ZipStream> AttachLogFiles();

    List<ZipStream> AttachLogsSubFolder(string folder, string innerFolder);
  }
}
