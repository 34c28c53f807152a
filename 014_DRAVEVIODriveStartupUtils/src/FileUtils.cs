namespace DRAVEVIO.DriveStartup.Utils
{
    using System;
    using System.IO;
    using System.IO.Abstractions;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// A set of methods for handling file and directory operations.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Design",
        "CA1031:Do not catch general exception types",
        Justification = "Results are logged in the method that is giving the exception, no need to log this exception again.")]
    public sealed class FileUtils : IDisposable, IFileUtils
    {
        /// <summary>
        /// The file system abstraction.
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly IDSLoggerManager loggerManager;

        /// <summary>
        /// The temporary folder that is cleaned up when disposing the object.
        /// </summary>
        private string myTempFolder;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileUtils"/> class.
        /// </summary>
        /// <param name="fileSystem">The file system abstraction.</param>
        /// <param name="loggerManager">The logger manager.</param>
        public FileUtils(IFileSystem fileSystem, IDSLoggerManager loggerManager)
        {
            this.fileSystem = fileSystem;
            this.loggerManager = loggerManager;
        }

        /// <inheritdoc/>
        public IFileSystem FileSystem => this.fileSystem;

        /// <summary>
        /// Get the bin path of our application.
        /// </summary>
        /// <param name="assembly">The assembly to get the path from.</param>
        /// <returns>Get the bin path of the application.</returns>
        public static string GetBinPath(Assembly assembly = null)
        {
            string binPath;

            switch (assembly?.CodeBase ?? Assembly.GetExecutingAssembly().CodeBase)
            {
                case string codeBase when codeBase.StartsWith("file://"):
                    binPath = codeBase.Substring(8);
                    break;

                default:
                    binPath = Assembly.GetEntryAssembly().Location;
                    break;
            }

            // The result always ends in a directory separator, e.g. "C:\app\bin\" for
            // "C:/app/bin/x.dll".
            return $"{Path.GetDirectoryName(binPath)}{Path.DirectorySeparatorChar}";
        }

        /// <summary>
        /// Get the required configuration file.
        /// </summary>
        /// <param name="fileName">File to be obtained.</param>
        /// <returns>Path to the configuration file.</returns>
        public static string GetConfigFile(string fileName)
        {
            return Path.Combine(GetConfigPath(), fileName);
        }

        /// <summary>
        /// Gets the configuration path.
        /// </summary>
        /// <param name="assembly">The assembly to start searching from.</param>
        /// <returns>Support folder.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Globalization",
            "CA1308:Normalize strings to uppercase",
            Justification = "Do not want upper case by policy.")]
        public static string GetConfigPath(Assembly assembly = null)
        {
            return Path.Combine(GetBinPath(assembly), Properties.Settings.Default.ConfigPath);
        }

        /// <summary>
        /// Gets the folder where the documentation is present.
        /// </summary>
        /// <param name="assembly">The assembly to get the path from.</param>
        /// <returns>Documentation path.</returns>
        public static string GetDocumentationPath(Assembly assembly = null)
        {
            return Path.Combine(GetBinPath(assembly), Properties.Settings.Default.DocumentationPath);
        }

        /// <summary>
        /// Gets the drive smart schema path.
        /// </summary>
        /// <param name="assembly">The assembly to get the path from.</param>
        /// <returns>Path to the DriveSmart schema.</returns>
        public static string GetDriveSmartSchemaPath(Assembly assembly = null)
        {
            return Path.Combine(GetConfigPath(assembly), Properties.Settings.Default.DriveSmartSchemaPath);
        }

        /// <summary>
        /// Returns the path of the images.
        /// </summary>
        /// <param name="assembly">The assembly to get the path from.</param>
        /// <returns>Image folder.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Globalization",
            "CA1308:Normalize strings to uppercase",
            Justification = "Do not want upper case by policy.")]
        public static string GetImagesPath(Assembly assembly = null)
        {
            return Path.Combine(GetConfigPath(assembly), Properties.Settings.Default.ImagesPath);
        }

        /// <summary>
        /// Get the scripts path.
        /// </summary>
        /// <param name="assembly">The assembly to get the path from.</param>
        /// <returns>Get the scripts path.</returns>
        public static string GetScriptsPath(Assembly assembly = null)
        {
            return Path.Combine(GetConfigPath(assembly), Properties.Settings.Default.ScriptsPath);
        }

        /// <summary>
        /// Recursively deletes a directory, with its content.
        /// This method will not throw any exception but it log them instead.
        /// </summary>
        /// <param name="path">The path to the directory.</param>
        /// <returns><c>true</c> if the directory was deleted; otherwise <c>false</c>.</returns>
        public bool DeleteDirectoryRecursively(string path)
        {
            bool result = true;

            // A blank or missing path is left alone and true is returned.
            if (!string.IsNullOrWhiteSpace(path) && this.fileSystem.Directory.Exists(path))
            {
                // Subdirectories are emptied first because TryDeleteDirectory removes only empty
                // directories; the results of these nested calls are not added to result.
                string[] topDirectories;

                try
                {
                    topDirectories = this.fileSystem.Directory.GetDirectories(path);
                }
                catch (Exception e)
                {
                    this.loggerManager.LogError(e, $"Failed to delete \"{path}\"");
                    return false;
                }

                for (int i = 0; i < topDirectories.Length; ++i)
                {
                    string dir = topDirectories[i];
                    this.DeleteDirectoryRecursively(dir);
                }

                string[] files;

                try
                {
                    files = this.fileSystem.Directory.GetFiles(path);
                }
                catch (Exception e)
                {
                    this.loggerManager.LogError(e, $"Failed to delete \"{path}\"");
                    return false;
                }

                for (int i = 0; i < files.Length; ++i)
                {
                    string file = files[i];
                    result &= this.TryDeleteFile(file);
                }

                // This is reached after the files are tried even if some failed; a directory that
                // still holds a file makes it return false.
                result &= this.TryDeleteDirectory(path);
            }

            return result;
        }

        /// <summary>
        /// Dispose of this object.
        /// </summary>
        public void Dispose()
        {
            if (!string.IsNullOrWhiteSpace(this.myTempFolder) && this.fileSystem.Directory.Exists(this.myTempFolder))
            {
                // The field is cleared after the delete, so a later GetTempPath makes a new folder.
                this.DeleteDirectoryRecursively(this.myTempFolder);
                this.myTempFolder = string.Empty;
            }

            // This has no effect on a class that declares no finalizer, but it does no harm.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the user directory where the files can be moved to.
        /// </summary>
        /// <returns>A directory path where the files can be moved to.</returns>
        public string GetReportsPath()
        {
            return Path.Combine(GetConfigPath(), Properties.Settings.Default.ReportsPath);
        }

        /// <summary>
        /// Gets the temporary folder. If the folder not exist, it creates a new one.
        /// </summary>
        /// <returns>The temporary folder.</returns>
        public string GetTempPath()
        {
            if (string.IsNullOrWhiteSpace(this.myTempFolder))
            {
                // GetTempFileName creates a zero-byte file with a unique name; removing that file
                // frees the name so a directory of the same name can take its place.
                this.myTempFolder = this.fileSystem.Path.GetTempFileName();
                this.TryDeleteFile(this.myTempFolder);

                // If the file could not be deleted, for example because it is locked, Exists is
                // false and TryCreateDirectory fails, while the path is still stored and returned.
                if (!this.fileSystem.Directory.Exists(this.myTempFolder))
                {
                    this.TryCreateDirectory(this.myTempFolder);
                }
            }

            return this.myTempFolder;
        }

        /// <summary>
        /// Checks if a file is locked.
        /// </summary>
        /// <param name="filePath">The path to the file.</param>
        /// <returns><c>true</c> if the file is locked; otherwise <c>false</c>.</returns>
        public bool IsFileLocked(string filePath)
        {
            FileInfo file = new FileInfo(filePath);

            return this.IsFileLocked(file);
        }

        /// <inheritdoc/>
        public bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            if (file == null)
            {
                // A null or missing file counts as locked, so callers never try to open it.
                return true;
            }

            if (!file.Exists)
            {
                return true;
            }

            try
            {
                // Opening with FileShare.None fails if any other handle is open on the file, which
                // is the lock test.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                // the file is unavailable because it is:
                // still being written to
                // or being processed by another thread
                // or does not exist (has already been processed)
                return true;
            }
            finally
            {
                // The stream is closed in finally so the probe never keeps the file locked itself.
                stream?.Close();
            }

            return false;
        }

        /// <summary>
        /// Attempts to copy a file to a target directory. An existing read-only target file is overwritten.
        /// </summary>
        /// <param name="file">The file to copy.</param>
        /// <param name="targetDir">The target directory.</param>
        /// <returns><c>true</c> if successful; otherwise <c>false</c>.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Globalization",
            "CA1308:Normalize strings to uppercase",
            Justification = "Do not want upper case by policy.")]
        public bool TryCopyFile(string file, string targetDir)
        {
            bool result = true;
            // Only the file name is kept, so the copy always lands directly in targetDir.
            string destinationPath = this.fileSystem.Path.Combine(targetDir, this.fileSystem.Path.GetFileName(file));
            FileInfoBase fileInfo = (FileInfoBase)this.fileSystem.FileInfo.FromFileName(destinationPath);

            // A read-only target makes File.Copy with overwrite throw, so the attribute is cleared
            // first; this happens before the try, so a failure here is thrown to the caller.
            if (fileInfo.Exists)
            {
                // Remove readonly attribute
                fileInfo.IsReadOnly = false;
            }

            try
            {
                // A blank or missing source or a missing target directory skips the copy and still
                // returns true.
                if (!string.IsNullOrWhiteSpace(file) && this.fileSystem.File.Exists(file) && this.fileSystem.Directory.Exists(targetDir))
                {
                    this.fileSystem.File.Copy(file, destinationPath, true);
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Attempts to copy all files in the source directory to a target directory.
        /// </summary>
        /// <param name="sourceDir">The source directory.</param>
        /// <param name="targetDir">The target directory.</param>
        /// <returns><c>true</c> if successful; otherwise <c>false</c>.</returns>
        public bool TryCopyFiles(string sourceDir, string targetDir)
        {
            string[] files;

            try
            {
                files = this.fileSystem.Directory.GetFiles(sourceDir);
            }
            catch (Exception e)
            {
                // Only a failure to list the source directory is logged; failures of single copies
                // show up only in the returned value.
                this.loggerManager.LogError(e, string.Format(Localization.Strings.FileCopyFromToFailed, sourceDir, targetDir));

                return false;
            }

            bool result = true;

            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];

                // Using &= keeps copying after a failure, so one bad file does not stop the rest
                // and any failure makes the result false.
                result &= this.TryCopyFile(file, targetDir);
            }

            return result;
        }

        /// <summary>
        /// Tries the create directory. Does nor throw any exceptions.
        /// </summary>
        /// <param name="path">The path to the directory.</param>
        /// <returns><c>true</c> if the directory was created; otherwise <c>false</c>.</returns>
        public bool TryCreateDirectory(string path)
        {
            bool result = true;

            try
            {
                // Blank paths and directories that already exist count as success.
                if (!string.IsNullOrWhiteSpace(path) && !this.fileSystem.Directory.Exists(path))
                {
                    this.fileSystem.Directory.CreateDirectory(path);
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Attempts to delete a directory. Does not throw any exceptions.
        /// </summary>
        /// <param name="path">The directory path.</param>
        /// <returns><c>true</c> if successful; otherwise <c>false</c>.</returns>
        public bool TryDeleteDirectory(string path)
        {
            bool result = true;

            try
            {
                if (!string.IsNullOrWhiteSpace(path) && this.fileSystem.Directory.Exists(path))
                {
                    // Directory.Delete without the recursive flag throws on a directory that is
                    // not empty, and that gives false.
                    this.fileSystem.Directory.Delete(path);
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Attempts to delete a file. Does not throws any exceptions; failures are logged.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns><c>true</c> if successful; otherwise <c>false</c>.</returns>
        public bool TryDeleteFile(string filePath)
        {
            bool result = true;
            // new FileInfo throws for a null or empty path, and that happens before the try, so
            // such input reaches the caller as an exception.
            FileInfo file = new FileInfo(filePath);

            if (!file.Exists)
            {
                return result;
            }

            // Checking for a lock before deleting gives a clear warning in place of an
            // IOException; a lock taken just after this check is still caught below.
            if (this.IsFileLocked(file))
            {
                this.loggerManager.LogWarning($"Failed to delete file \"{filePath}\" because it is locked by another process.");
                return false;
            }

            try
            {
                // The file is checked again through the abstraction because the FileInfo checks
                // above use the real disk, not the injected file system.
                if (!string.IsNullOrWhiteSpace(filePath) && this.fileSystem.File.Exists(filePath))
                {
                    this.fileSystem.File.Delete(filePath);
                }
            }
            catch (Exception e)
            {
                this.loggerManager.LogError(e, $"Failed to delete \"{filePath}\"");
                result = false;
            }

            return result;
        }
    }
}
