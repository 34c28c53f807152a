/*
 * Reads attachments into memory and writes them back to disk, with a 10 MB cap on every read. Load
 * takes a plain file path, or a path with the "DTM_Module\" prefix that names an entry inside the
 * zip archive read from an offline report. SaveManyFiles checks the export folder for name clashes
 * and asks a Yes/No question. It then filters the list, writes the files and reports how many were
 * written. SaveSingleFile writes one attachment to a path from the folder manager. Dispose nulls
 * the file system, logger and localization references, so no other member can be used after it.
 */
using DRAVEVIO.Drives.DriveBase;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Windows;


namespace Core.Modules.DrivesInstalledBase.Providers
{
    internal class AttachmentsManager : IAttachmentsManager, IDisposable
    {
        private IFileSystem _fileSystem;
        private readonly IFolderManager _folderPathProvider;
        
        /// <summary>
        /// Guards Dispose(bool) so that a second call does not dispose the message window provider
        /// again.
        /// </summary>
        private bool _disposed = false; // To detect redundant calls
        private LocalizationProvider _localizationProvider;
        private ICustomLogger _logger;
        private readonly IMessageWindowProvider _messageWindowProvider;
        private readonly IOfflineSecurity _offlineSecurityModule;
        public AttachmentsManager(IFileSystem fileSystem, ICustomLogger logger,
                LocalizationProvider localizationProvider,
                IMessageWindowProvider messageWindowProvider,
                IFolderManager folderPathProvider, IOfflineSecurity offlineSecurit)
        {
            _fileSystem = fileSystem;
            _logger = logger;
            _messageWindowProvider = messageWindowProvider;
            _folderPathProvider = folderPathProvider;
            _localizationProvider = localizationProvider;
            _offlineSecurityModule = offlineSecurit;
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Returns null when the path is empty, when the file or zip entry is missing, when a size
        /// is over 10 MB (10 * 1024 * 1024 = 10,485,760 bytes), or when a caught exception is
        /// logged. Otherwise it returns the bare file name and all of the file's bytes.
        /// </summary>
        public Attachment Load(string attachmentPath, string offlineReportFilePath)
        {
            #region Check and Copy Attachment File
            IFileInfo attachFileInfo;
            if (string.IsNullOrEmpty(attachmentPath))
            {
                return null;
            }
            // The prefix is matched case-insensitively, and every path inside this block returns,
            // so prefixed paths never reach the plain-file branch below.
            if(attachmentPath.StartsWith("DTM_Module\\",StringComparison.OrdinalIgnoreCase))
            {
                if(string.IsNullOrEmpty(offlineReportFilePath))
                {
                    return null;
                }
                IFileInfo offlienReportInfo = _fileSystem.FileInfo.FromFileName(offlineReportFilePath);

                if(!offlienReportInfo.Exists)
                {
                    return null;
                }
                // This cap checks the report file on disk before it is read at all. A second cap
                // further down checks the single entry.
                if(offlienReportInfo.Length > 10 * 1024 * 1024) // 10MB limit
                {
                    return null;
                }

                try
                {
                    // The archive is built from whatever LoadFileFromDisk returns for the report
                    // path, not from the path itself.
                    using (var zip = ZipFile.Read(_offlineSecurityModule.LoadFileFromDisk(offlineReportFilePath)))
                    {
                        // Extract file
                        var expectedFileName = attachmentPath.Substring("DTM_Module\\".Length);

                        // The rest after the prefix is the entry name, e.g.
                        // "DTM_Module\scripts\a.txt" looks for "scripts\a.txt". If several entries
                        // match, the first one wins.
                        var entry = zip.FirstOrDefault(x => FileNameMatches(x.FileName, expectedFileName));

                        if(entry == null)
                        {
                            return null;
                        }
                        // Entries over 10 MB uncompressed are rejected before extraction, even
                        // when the compressed report passed the first cap.
                        if(entry.UncompressedSize > 10 * 1024 * 1024) // 10MB limit
                        {
                            return null;
                        }
                        using (var ms = new System.IO.MemoryStream())
                        {
                            // The entry is extracted fully into memory, and ToArray copies the
                            // bytes out before the stream is disposed.
                            entry.Extract(ms);
                            return new Attachment()
                            {
                                FileName = _fileSystem.Path.GetFileName(expectedFileName),
                                FileBytes = ms.ToArray()
                            };
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Debug("Load Script is failed. attachmentPath : " + attachmentPath + ", offlineReportFilePath : " + offlineReportFilePath + ", ex : " + ex.ToString());
                    return null;
                }
            }
            attachFileInfo = _fileSystem.FileInfo.FromFileName(attachmentPath);

            // The FileInfo lookup and these checks sit outside the try, so an exception they raise
            // goes to the caller instead of being logged.
            if (!attachFileInfo.Exists)
            {
                return null;
            }

            // Check file size
            if (attachFileInfo.Length > 10 * 1024 * 1024) // 10MB limit
            {
                return null;
            }

            #endregion
            try
            {
            
                // Read failures here are logged at debug level and turned into a null result.
                return new Attachment()
                {
                    FileName = _fileSystem.Path.GetFileName(attachmentPath),
                    FileBytes = _fileSystem.File.ReadAllBytes(attachmentPath)
                };
            }
            catch (Exception ex)
            {
                _logger.Debug("Load Script is failed. attachmentPath : " + attachmentPath + ", ex : " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// If the export path is empty, nothing is written but the count dialog still shows 0.
        /// Example: three attachments, one already exists; Yes writes all three (count 3), No
        /// writes the other two (count 2), and any other dialog result writes nothing.
        /// </summary>
        public void SaveManyFiles(List<Attachment> attachments)
        {
            var totalDownloadedScripts = 0;
            var exportPath = _folderPathProvider.GetPathForManyFile();
            if (!string.IsNullOrEmpty(exportPath) )
            {
              
                var fileNameExists = GetDownloadedFileExistsFileNames(attachments, exportPath);               
                if (fileNameExists.Count > 0)
                {
                    var messageString = GetMessageString(fileNameExists);
                    var fileExistsText = _localizationProvider.GetTranslation("FilesExistFileNames");
                    var caption = _localizationProvider.GetTranslation("Caption");
                    // The dialog text is the translated heading followed by the clashing names,
                    // one per line.
                    var dialogResult = _messageWindowProvider.ShowDialog(fileExistsText + Environment.NewLine + messageString.ToString(), caption, MessageBoxButton.YesNo);

                    if (dialogResult == MessageBoxResult.Yes)
                    {
                        // With overwrite set, every attachment is returned, including the ones
                        // that did not clash.
                        var overwriteattachments = GetAttachmentsForSave(attachments, fileNameExists, true);
                        if (overwriteattachments != null && overwriteattachments.Count > 0)
                        {
                            totalDownloadedScripts = SaveAttachmentsToFolder(overwriteattachments, exportPath);
                        }
                    }
                    else if (dialogResult == MessageBoxResult.No)
                    {
                        // Drops only the attachments whose names clashed.
                        var newattachments = GetAttachmentsForSave(attachments, fileNameExists, false);
                        if (newattachments != null && newattachments.Count > 0)
                        {
                            totalDownloadedScripts = SaveAttachmentsToFolder(newattachments, exportPath);
                        }
                    }                   
                }
                else
                {
                    totalDownloadedScripts = SaveAttachmentsToFolder(attachments, exportPath);
                }
            }

           
            // Shown on every path, including when nothing was saved.
            var message = _localizationProvider.GetTranslation("AttachmentSavedCountText");
            _messageWindowProvider.ShowDialog(message + totalDownloadedScripts.ToString());
        }

        /// <summary>
        /// Save single File
        /// </summary>
        /// <param name="attachment"></param>
        public void SaveSingleFile(Attachment attachment)
        {            
            // A null attachment, an empty name or null bytes makes the method return silently,
            // with no dialog.
            if (attachment != null && !string.IsNullOrEmpty(attachment.FileName) && attachment.FileBytes != null)
            {
                try
                {
                    // An empty path from the folder manager means nothing is written and no dialog
                    // is shown.
                    var filePath = _folderPathProvider.GetPathForSingleFiles(attachment.FileName);                   
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        // SaveByteArr catches write errors itself, so the saved dialog follows
                        // whether or not the write succeeded.
                        SaveByteArr(filePath, attachment.FileBytes);
                        var SavedText = _localizationProvider.GetTranslation("AttachmentSaved"); //Localization
                        _messageWindowProvider.ShowDialog(SavedText);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Debug("AttachmentSaved savefile error occured. ex : " + ex.ToString());
                }
            }
        }
        
        #region "Helper Methods"
        /// <summary>
        /// With disposing true, the managed references are released; with false, only the flag is
        /// set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _fileSystem = null;
                    _logger = null;
                    _messageWindowProvider.Dispose();
                    _localizationProvider = null;
                }
    
                _disposed = true;
            }
        }

        /// <summary>
        /// Without overwrite, names are excluded by List.Contains, which is an exact,
        /// case-sensitive match. Example: the existing list holds "a.txt"; then "A.txt" is kept and
        /// "a.txt" is dropped. A null list keeps everything.
        /// </summary>
        private static List<Attachment> GetAttachmentsForSave(List<Attachment> attachments, List<string> fileNameExists, bool overwrite)
        {
            List<Attachment> downloadableAttachments = new List<Attachment>();
            foreach (var attach in attachments)
            {
                if (overwrite)
                {
                    downloadableAttachments.Add(attach);
                }
                else if (fileNameExists != null)
                {
                    if (!fileNameExists.Contains(attach.FileName))
                    {
                        downloadableAttachments.Add(attach);
                    }
                }
                else
                {
                    downloadableAttachments.Add(attach);
                }
            }
            return downloadableAttachments;
        }
        /// <summary>
        /// Each name ends with a line break, the last one included.
        /// </summary>
        private static StringBuilder GetMessageString(List<string> fileNameExists)
        {
            StringBuilder messageString = new StringBuilder();
            foreach (var fileName in fileNameExists)
            {
                messageString.AppendLine(fileName);
            }

            return messageString;
        }
        /// <summary>
        /// Exact case-insensitive equality is tried first and is also true when both are null.
        /// Otherwise both sides have their alternate separators turned into the primary one and
        /// trailing separators trimmed. Example: where the primary separator is '\' and the
        /// alternate is '/', entry "scripts/a.txt" matches "scripts\a.txt", and "dir/" matches
        /// "dir".
        /// </summary>
        private bool FileNameMatches(string entryFileName, string expectedFileName)
        {
            if (string.Equals(entryFileName, expectedFileName, StringComparison.OrdinalIgnoreCase)) return true;
            if (entryFileName == null) return false;
            if (expectedFileName == null) return false;
            var searchString = entryFileName.Replace(_fileSystem.Path.AltDirectorySeparatorChar, _fileSystem.Path.DirectorySeparatorChar).TrimEnd(_fileSystem.Path.DirectorySeparatorChar);
            var lookup = expectedFileName.Replace(_fileSystem.Path.AltDirectorySeparatorChar, _fileSystem.Path.DirectorySeparatorChar).TrimEnd(_fileSystem.Path.DirectorySeparatorChar);

            return searchString.Equals(lookup, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Skips null attachments, empty names and null bytes. Each remaining attachment is written
        /// to the export folder under its own name. The count rises after each write call, whatever
        /// that call's outcome.
        /// </summary>
        private int SaveAttachmentsToFolder(List<Attachment> attachments, string exportPath)
        {
            var totalDownloadedScripts = 0;
            foreach (var attachment in attachments)
            {
                if (!string.IsNullOrEmpty(attachment?.FileName))
                {
                    if (attachment?.FileBytes != null)
                    {
                        SaveByteArr(_fileSystem.Path.Combine(exportPath, attachment.FileName), attachment.FileBytes);
                        totalDownloadedScripts++;
                    }
                }
            }

            return totalDownloadedScripts;
        }

        /// <summary>
        /// Null content is skipped. Write exceptions are logged at debug level and never reach the
        /// caller.
        /// </summary>
        private void SaveByteArr(string totalPath, byte[] fileContent)
        {
            try
            {
                if (fileContent != null)
                {
                    _fileSystem.File.WriteAllBytes(totalPath, fileContent);
                }
            }
            catch (Exception ex)
            {
                _logger.Debug("Saving bytearray error occurred. " + ex.ToString());
            }
        }

        /// <summary>
        /// Names come back in the order of the attachments list. An attachment that appears twice
        /// and already exists is listed twice.
        /// </summary>
        private List<string> GetDownloadedFileExistsFileNames(List<Attachment> attachments, string exportPath)
        {
            List<string> fileExists = new List<string>();
            foreach (var attach in attachments)
            {
               if( _fileSystem.File.Exists(_fileSystem.Path.Combine(exportPath, attach.FileName)))
               {
                    fileExists.Add(attach.FileName);
               }
            }

            return fileExists;
        }
        #endregion
    }
}
