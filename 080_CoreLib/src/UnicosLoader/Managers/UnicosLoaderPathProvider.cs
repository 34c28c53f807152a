/*
 * Builds and hands out paths under a "UnicosLoaderFiles" folder inside the composer documents
 * folder, and a "Unicos_Library" folder beside the running assembly. All file access goes through
 * the injected IFileSystem, so tests can substitute it. The constructor makes sure the folder
 * exists and removes stale empty files from it. GetLogFileName then picks a free log name there,
 * and GetUnicosLibraryPath computes its result once and caches it.
 */
using Core.Lib.Interface;
using System;
using System.Reflection;
using System.IO.Abstractions;
namespace Core.Lib.UnicosLoader.Managers
{
    internal class UnicosLoaderPathProvider : IUnicosLoaderPathProvider
    {
        private readonly string _unicosLoaderFolder;
        private IFileSystem _fileSystem;
        /// <summary>
        /// Empty means not yet computed; the first GetUnicosLibraryPath call fills it.
        /// </summary>
        private string _unicosLibraryPath = string.Empty;
        // ALARP_CODE_BEGIN [0445d434-a92b-404a-81a7-10f58cf31295]: 'Custom'
        /// <summary>
        ///     Initializes a new instance of the <see cref="UnicosLoaderPathProvider" /> class.
        /// </summary>
        /// <param name="fileSystem">
        ///     The file system.
        /// </param>
        /// <param name="applicationFoldersProvider">
        ///     The application folders provider.
        /// </param>
        public UnicosLoaderPathProvider(
            IFileSystem fileSystem,
            IApplicationFoldersProvider applicationFoldersProvider)
        {
            _fileSystem = fileSystem;
            _unicosLoaderFolder = fileSystem.Path.Combine(applicationFoldersProvider.ComposerDocuments, "UnicosLoaderFiles");

            // Creation runs before cleanup. If creation fails silently, CleanOldLogFiles finds no
            // directory and returns without doing anything.
            CreateFolderIfNotExists(_unicosLoaderFolder);
            CleanOldLogFiles(_unicosLoaderFolder);
        }
        // ALARP_CODE_END

        // ALARP_CODE_BEGIN [6ba57972-80c1-4be6-b5b6-2b4f3666b014]: 'Custom'
        public string GetLogFileName()
        {
            return GetLogFileName("UnicosLoaderLogFile");
        }

        public string GetLogFileName(string fileNamePart)
        {
            int counter = 0;
            string logFileName = _fileSystem.Path.Combine(_unicosLoaderFolder, fileNamePart + ".log");
            // This only checks whether a file exists and never creates one, so two calls made
            // before either name is written return the same name. Example: if
            // UnicosLoaderLogFile.log and UnicosLoaderLogFile_1.log both exist, the result is
            // UnicosLoaderLogFile_2.log.
            while (_fileSystem.File.Exists(logFileName))
            {
                counter += 1;
                logFileName = _fileSystem.Path.Combine(_unicosLoaderFolder, string.Format("{0}_{1}{2}", fileNamePart, counter, ".log"));
            }

            return logFileName;
        }
        // ALARP_CODE_END

        // ALARP_CODE_BEGIN [de9390f2-a789-4f9b-a051-e38749e7a7bd]: 'Custom'
        public string GetUnicosLibraryPath()
        {
            if (string.IsNullOrEmpty(_unicosLibraryPath))
            {
                // The entry assembly can be null, for instance when started from unmanaged code;
                // in that case the assembly that called this method is used.
                var executingAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
                var curDir = _fileSystem.Path.GetDirectoryName(executingAssembly.Location);
                _unicosLibraryPath = _fileSystem.Path.Combine(curDir, "Unicos_Library");
            }

            return _unicosLibraryPath;
        }
        // ALARP_CODE_END

        private void CleanOldLogFiles(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }

            if (!_fileSystem.Directory.Exists(directory))
            {
                return;
            }

            var files = _fileSystem.Directory.GetFiles(directory);
            if (files == null)
            {
                return;
            }

            foreach (var file in files)
            {
                try
                {
                    var fileInfo = _fileSystem.FileInfo.FromFileName(file);
                    // Any file with content is kept regardless of age. Only empty files, with any
                    // name or extension, are candidates for deletion.
                    if (fileInfo.Length > 0)
                    {
                        continue;
                    }

                    // A file created exactly 24 hours ago already counts as old.
                    var logsAreMoreThanADayOld = fileInfo.CreationTime <= DateTime.Now.AddDays(-1);
                    if (logsAreMoreThanADayOld)
                    {
                        fileInfo.Delete();
                    }
                }
                catch
                {
                    // Do nothing. Files are in use. Therefor do not remove
                }
            }
        }

        private void CreateFolderIfNotExists(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                return;
            }

            if (_fileSystem.Directory.Exists(directory))
            {
                return;
            }

            try
            {
                // Failures are swallowed, so the constructor still completes even if the folder
                // cannot be created.
                _fileSystem.Directory.CreateDirectory(directory);
            }
            catch
            {
                // Do nothing
            }
        }
    }
}
