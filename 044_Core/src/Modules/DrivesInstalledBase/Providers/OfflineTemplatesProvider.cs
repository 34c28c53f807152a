/*
 * Keeps an offline template file in a "Ufffiles" folder under the application's composer documents
 * folder. SaveTemplate buffers the incoming stream and makes sure the folder exists. It then calls
 * CleanDirectory and writes the bytes to a new GUID-named .ufft file. LoadExistingTemplate checks
 * for a template, which also creates the folder, and can show an informational dialog. It then
 * reads the file path the folder manager resolves into a memory stream. Stream.Null means no
 * template in both directions.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Modules.DrivesInstalledBase.Interfaces;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    internal class OfflineTemplatesProvider : IOfflineTemplatesProvider
    {
        #region Fields
        /// <summary>
        /// Set once in the constructor, and every folder manager call in this class uses this path.
        /// </summary>
        private readonly string _directoryForTemplates = string.Empty;
        private readonly LocalizationProvider _localizationProvider;
        private bool _disposed;
        private IFileSystem _fileSystem;
        private IFolderManager _folderManager;
        private ICustomLogger _logger;
        private IMessageWindowProvider _messageWindowProvider;
        #endregion

        #region Ctor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineTemplatesProvider(IFileSystem fileSystem, ICustomLogger logger,
            IFolderManager folderPath,
            LocalizationProvider localizationProvider,
            IMessageWindowProvider messageWindowProvider, IApplicationFoldersProvider applicationFoldersProvider)
        {
            _fileSystem = fileSystem;
            _messageWindowProvider = messageWindowProvider;
            _localizationProvider = localizationProvider;
            // Only the path building goes through the injected IFileSystem; the reads and writes
            // below call FileStream and File.Create directly.
            _directoryForTemplates = (string)fileSystem.Path.Combine(applicationFoldersProvider.ComposerDocuments,
                "Ufffiles");

            _logger = logger;
            _folderManager = folderPath;
        }
        #endregion

        #region Public

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChecksExistTemplate()
        {
            // Creating the folder is a side effect, so after this call the folder exists even when
            // the method returns false.
            _folderManager.ChecksFolderExistOrCreateFolder(_directoryForTemplates);
            return _folderManager.CheckFileExistInFolder(_directoryForTemplates);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Stream LoadExistingTemplate(bool quietMode)
        {
            string titleMessage, message;
            
            // With no template, Stream.Null is returned and no dialog is shown.
            if (!ChecksExistTemplate())
            {
                return Stream.Null;
            }

            // The dialog only informs the user; loading goes on whatever the dialog returns, and
            // quietMode true skips it entirely.
            if (!quietMode)
            {
                message = (string)string.Format((IFormatProvider)CultureInfo.InvariantCulture, (string)_localizationProvider.GetTranslation("Main_DeviceOfflineDialog_Summary"), "");
                titleMessage = (string)_localizationProvider.GetTranslation("");
                
                var result = _messageWindowProvider.ShowDialog(message, titleMessage, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }                

            // The file is opened read-only at the path the folder manager resolves for this
            // directory, and it is closed at the end of the block.
            using (var fileStream = new FileStream((string)_folderManager.GetPathForFile(_directoryForTemplates), FileMode.Open, FileAccess.Read))
            {
                // The memory copy outlives the using block, and it is rewound so the caller, who
                // owns and disposes it, reads from the start.
                var memoryStream = new MemoryStream();
                
                fileStream.CopyTo(memoryStream);
                
                memoryStream.Position = 0;

                return memoryStream;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveTemplate(Stream data)
        {
            // Stream.Null and null both log the same debug message and return without touching the
            // folder.
            if (data == Stream.Null)
            {
                _logger.Debug("Empty file was transferred to 'SaveTemplate'");
                return;
            }

            if (data == null)
            {
                _logger.Debug("Empty file was transferred to 'SaveTemplate'");
                return;
            }

            var memoryStream = new MemoryStream();

            try
            {
                data.CopyTo(memoryStream);

                // The source is rewound so the caller can read it again; this needs a seekable
                // stream, and an exception here happens outside the inner try, so it propagates
                // after the finally block runs.
                data.Position = 0;
                
                memoryStream.Position = 0;
                
                // If zero bytes were copied, nothing is written and the existing folder contents
                // stay as they are.
                if (memoryStream.Length == 0)
                {
                    _logger.Debug("The new 'Template' file is empty.");
                    return;
                }

                try
                {
                    // If the folder cannot be ensured, the method returns before anything is
                    // cleaned or written.
                    if (!_folderManager.ChecksFolderExistOrCreateFolder(_directoryForTemplates))
                    {
                        return;
                    }

                    // CleanDirectory runs before the new file is created, so the old contents are
                    // handled first and the new template is the file written afterwards.
                    _folderManager.CleanDirectory(_directoryForTemplates);

                    // Each save gets a fresh name of the form "<guid>.ufft", so a new save never
                    // reuses an earlier file name.
                    var directoryToSave = (string)_fileSystem.Path.Combine(_directoryForTemplates, ((string)((string)(Guid.NewGuid().ToString()) + ".ufft")));

                    using (var fileStream = (FileStream)File.Create((string)directoryToSave))
                    {
                        memoryStream.Seek(0, SeekOrigin.Begin);

                        memoryStream.CopyTo(fileStream);
                    }
                }
                catch (Exception e)
                {
                    // Folder and write failures are logged at debug level and swallowed, so the
                    // caller gets no signal that the save failed.
                    _logger.Debug(string.Format("ErrorSaveTemplateFileToDirectory", _directoryForTemplates, e.ToString()));
                }
            }
            finally
            {
                // Runs on every path, including the early returns and a propagating exception, so
                // the buffer is always released.
                memoryStream?.Dispose();
            }
        }
        #endregion

        #region Implementation
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The owned message window provider is disposed here; the file system, logger and
            // folder manager (the container's shared one) references are only cleared.
            if (disposing)
            {
                _fileSystem = null;
                _logger = null;

                _folderManager = null;

                _messageWindowProvider?.Dispose();
                _messageWindowProvider = null;
            }

            _disposed = true;
        }
        #endregion
    }
}
