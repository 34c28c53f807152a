/*
 * Gathers recent log files so they can be attached as zip entries. The folder is the directory of
 * the logger's LogFilePath. AttachLogFiles starts from that folder, and AttachLogsSubFolder
 * recurses through its subfolders. From each folder it takes the newest files and names each entry
 * by its path below the starting folder's parent.
 */
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;

namespace Core.Common
{
    public class LogFilesProvider : ILogFilesProvider
    {
        private readonly ICustomLogger _logger;
        private readonly IFileSystem _fileSystem;
        public LogFilesProvider(ICustomLogger logger, IFileSystem fileSystem)
        {
            _logger = logger;
            _fileSystem = fileSystem;
        }

        public string LogFilesFolder => _fileSystem?.Path.GetDirectoryName(LogFilePath);

        public string LogFilePath => _logger?.LogFilePath;

        public List<ZipStream> AttachLogFiles()
        {
            // A missing top-level folder returns null, while a missing folder inside
            // AttachLogsSubFolder returns an empty list.
            if (!_fileSystem.Directory.Exists(LogFilesFolder)) return null;

            return AttachLogsSubFolder(LogFilesFolder, _fileSystem?.Path.GetFileName(LogFilesFolder));
        }

        public List<ZipStream> AttachLogsSubFolder(string folder, string innerFolder)
        {
            List<ZipStream> result = new List<ZipStream>();
            if (!_fileSystem.Directory.Exists(folder)) return result;

            // The limit of six applies to each folder separately, so the total grows with the
            // number of subfolders.
            foreach (var logFilePath in _fileSystem.Directory.EnumerateFiles(folder)
                .Select(a => _fileSystem.FileInfo.FromFileName(a)).OrderByDescending(info => info.LastWriteTime)
                .Take(6).Select(item => item.FullName))
            {
                string logFile = _fileSystem.Path.GetFileName(logFilePath);
                string entryName = _fileSystem.Path.Combine(innerFolder, logFile);
                try
                {
                    // ReadWrite sharing lets a file that is still open for writing elsewhere be
                    // read.
                    result.Add(CompressionHelper.ConvertToZipStream(entryName,
                        _fileSystem.File.Open(logFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                            System.IO.FileShare.ReadWrite)));
                }
                catch (Exception e)
                {
                    // An unreadable file is logged and skipped, and the remaining files are still
                    // attached.
                    _logger.Warn(string.Format("Could not attach log file {0}: {1}", entryName, e));
                }
            }

            foreach (var directory in _fileSystem.Directory.EnumerateDirectories(folder))
            {
                var directoryName = _fileSystem.Path.GetFileName(directory);
                // Prefixes nest: for folder Logs with subfolder old, a file there gets the entry
                // name Logs, old, file joined by the platform separator.
                var entryName = _fileSystem.Path.Combine(innerFolder, directoryName);

                result.AddRange(AttachLogsSubFolder(directory, entryName));
            }

            return result;
        }
    }
}
