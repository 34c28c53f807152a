namespace Core.Lib.Utils
{
    using System;
    using System.IO;
    using System.IO.Abstractions;
    using Core.Lib.Interface;
    using Unity;
    using System.Windows.Forms;
    using System.Linq;

    using Core.Lib.Files.Dialog;

    /// <summary>
    /// The file util.
    /// </summary>
    public class FolderManagerProvider : IFolderManager, IDisposable
    {
        private IUnityContainer unityContainer;

        private bool _disposed;

        private IFileSystem fileSystem;

        /// <summary>
        /// The logger.
        /// </summary>
        private ICustomLogger logger;


        /// <summary>
        /// Initializes a new instance of the <see cref="FolderManagerProvider"/> class.
        /// </summary>
        /// <param name="fileSystem">The file system.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="container">The container.</param>
        public FolderManagerProvider(IFileSystem fileSystem, ICustomLogger logger, IUnityContainer container)
        {
            this.unityContainer = container;
            this.fileSystem = fileSystem;
            this.logger = logger;
        }

        #region Public Methods and Operators

        /// <summary>
        /// The check file exist in folder.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool CheckFileExistInFolder(string path)
        {
                try
                {
                    // A missing folder is created first, so a call can leave a new empty folder
                    // behind and still return false.
                    if (ChecksFolderExistOrCreateFolder(path))
                    {
                        // Succeeds only when the folder holds exactly one file; zero files or two
                        // or more both fall through to false. Only top-level files are counted,
                        // subfolders are ignored.
                        if (this.fileSystem.Directory.GetFiles(path).Count() == 1)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
            {
                // Every failure is swallowed and logged at debug level, so callers only ever see
                // false.
                this.logger.Debug(string.Format("{0}: {1} {2}", "Got an exception when trying to CheckFileExistInFolder :", path, ex.ToString()));
            }
            return false;
        }

        /// <summary>
        /// The check path exist folder or create folder.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool ChecksFolderExistOrCreateFolder(string path)
        {
            if (this.fileSystem.Directory.Exists(path))
            {
                return true;
            }

            try
            {
                this.fileSystem.Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception ex)
            {
                this.logger.Debug(string.Format("{0}: {1} {2}", "Got an exception when trying to ChecksFolderExistOrCreateFolder :", path, ex.ToString()));
                return false;
            }
        }

        /// <summary>
        /// The clean directory.
        /// </summary>
        /// <param name="path">The path.</param>
        public void CleanDirectory(string path)
        {
            // GetFiles runs outside the try, so a missing folder or an access error on the listing
            // throws to the caller. Only per-file delete failures are caught and logged, and the
            // loop carries on with the rest.
            this.fileSystem.Directory.GetFiles(path).ToList().ForEach(x =>
            {
                try
                {
                    this.fileSystem.File.Delete(x);
                }
                catch (Exception ex)
                {
                    // The folder path is logged rather than the file that failed, so the entry
                    // does not name which file could not be deleted.
                    this.logger.Debug(string.Format("{0}: {1} {2}", "Got an exception when trying to Clean file :", path, ex.ToString()));
                }
            });
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // There is no finalizer, so this call is the only path into Dispose(bool).
            this.Dispose(true);
        }

        /// <summary>
        /// Gets the path of the first file in the folder.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The file path, or an empty string.</returns>
        public string GetPathForFile(string path)
        {
            try
            {
                var filepath = this.fileSystem.Directory.GetFiles(path).FirstOrDefault();
                if (!string.IsNullOrEmpty(filepath))
                {
                    // GetFiles returns paths that already include the folder, so filepath is
                    // returned as it is. The order of GetFiles is not
                    // guaranteed, so "first" is whichever entry the file system lists first.
                    return filepath;
                }
            }
            catch (Exception ex)
            {
                this.logger.Debug(string.Format("{0}: {1} {2}", "Got an exception when trying to GetPathForFile :", path, ex.ToString()));
            }
            return string.Empty;
        }

        /// <summary>
        /// Opens a single folder dialog and gets the selected folder
        /// </summary>
        /// <returns>The selected folder.</returns>
        public string GetPathForManyFile()
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            // Any result other than OK, such as Cancel, gives an empty string.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                return folderBrowserDialog.SelectedPath;
            }

            return string.Empty;
        }

        /// <summary>
        /// Opens a save folder dialog and gets the saved file
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The file.</returns>
        public string GetPathForSingleFiles(string path)
        {

            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            var extension = this.fileSystem.Path.GetExtension(path);
            var directoryPath = this.fileSystem.Path.GetDirectoryName(path);
            var filename = this.fileSystem.Path.GetFileName(path);

            // The dialog comes from the container rather than being created here, so a different
            // ISaveFileDialogProxy can be registered in its place.
            var saveFileDialog = this.unityContainer.Resolve<ISaveFileDialogProxy>();
            // Builds a one-entry filter from the given file's extension, for example "report.csv"
            // gives "File (.csv)| *.csv". A path with no extension gives an empty pattern.
            saveFileDialog.Filter = string.Concat("File (", extension, ")| *", extension);
            saveFileDialog.FileName = filename;

            // GetDirectoryName yields an empty string or null for a bare file name or a root, so
            // the initial directory is set only when one exists.
            if (!string.IsNullOrEmpty(directoryPath))
            {
                saveFileDialog.InitialDirectory = directoryPath;
                // Asks the dialog to put back the process's current directory once it closes.
                saveFileDialog.RestoreDirectory = true;
            }

            // Cancel or close returns an empty string, the same value as an empty input path, so
            // callers cannot tell the two apart.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                return saveFileDialog.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// The open file dialog.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        public string OpenFileDialog()
        {
            var fileDialog = new OpenFileDialog();

            if (fileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(fileDialog.FileName))
            {
                return fileDialog.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// The open file dialog.
        /// </summary>
        /// <param name="initialDirectory">The initial directory.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="defaultExtension">The default extension.</param>
        /// <returns>The file name.</returns>
        public string OpenFileDialog(string initialDirectory, string filter, string defaultExtension)
        {
            var fileDialog = new OpenFileDialog();

            if (!string.IsNullOrEmpty(initialDirectory))
            {
                // A folder that does not exist is skipped and the dialog opens at its default
                // location, with no error.
                if (this.fileSystem.Directory.Exists(initialDirectory))
                {
                    fileDialog.InitialDirectory = initialDirectory;
                }
            }

            // An empty filter or extension leaves the dialog's default in place.
            if (!string.IsNullOrEmpty(filter))
            {
                fileDialog.Filter = filter;
            }

            if (!string.IsNullOrEmpty(defaultExtension))
            {
                fileDialog.DefaultExt = defaultExtension;
            }

            if (fileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(fileDialog.FileName))
            {
                return fileDialog.FileName;
            }

            return string.Empty;
        }

        #endregion

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">The disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return at once; fields are released only the first time.
            if (this._disposed)
            {
                return;
            }

            // Only the references are dropped. Methods that use fileSystem or logger after
            // disposal will fail on a null reference.
            if (disposing)
            {
                if (this.fileSystem != null)
                {
                    this.fileSystem = null;
                }

                if (this.logger != null)
                {
                    this.logger = null;
                }
            }

            this._disposed = true;
        }
    }
}
