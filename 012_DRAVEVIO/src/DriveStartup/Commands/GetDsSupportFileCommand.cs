/*
 * Builds a support zip from diagnostic material and reports where it was saved. Three gatherers
 * produce FileToBeArchived entries, each a source path plus a folder inside the archive: the most
 * recent log files, the open project file with its companion folder, and PNG screenshots of the
 * main window and its visible owned forms. Execute merges these entries and zips the files that
 * exist into the temp folder. It then deletes the screenshot temp files, copies the archive path
 * to the clipboard and shows a message. Failures are logged rather than rethrown, so a failed run
 * shows no message.
 */
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Commands
{
    public class GetDsSupportFileCommand : Command
    {
        public GetDsSupportFileCommand(IFileSystem fileSystem, ServiceFactory<IProjectManagementService> projectManagementService, IUIService uiService,
            IZipFileService zipFileService, IShell shell, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.ReportBug, loggerManager)
        {
            _fileSystem = fileSystem;
            _projectManagementService = projectManagementService;
            _uiService = uiService;
            _zipFileService = zipFileService;
            _shell = shell;
        }

        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// The image format and the extension below must match, because the saved file name gets
        /// this extension while the bytes are written in this format.
        /// </summary>
        protected internal static readonly ImageFormat screenshotImageFormat = ImageFormat.Png;
        protected internal const string screenshotFileExtenstionWithDot = ".png";
        /// <summary>
        /// Top-level folders inside the archive. Log files go one level deeper, into a subfolder
        /// named after the folder that held them.
        /// </summary>
        protected internal const string logsDirectoryInArchive = "Logs";
        protected internal const string projectDirectoryInArchive = "Project";
        protected internal const string screenshotsDirectoryInArchive = "Screenshots";

        private readonly ServiceFactory<IProjectManagementService> _projectManagementService;
        private readonly IUIService _uiService;
        private readonly IZipFileService _zipFileService;
        private readonly IShell _shell;

        /// <summary>
        /// Must be set before Execute. When it is null or empty, no log files are gathered and the
        /// archive holds only project files and screenshots.
        /// </summary>
        private string _logFolder;
        public string LogFolder
        {
            get { return _logFolder; }
            set { _logFolder = value; }
        }

        public override void Execute(object parameter)
        {
            string archivePath = null;
            this.LogUsage(parameter);

            try
            {
                // Only the four log files with the latest LastWriteTime are kept, whichever
                // subfolder they came from.
                var logFilesPaths = GetLogFilesPaths(amountOfMostRecentLogFilesToTake: 4);
                var projectFilesPaths = GetProjectFiles();
                var screenShotsPaths = GetScreenShots();
                // Union joins the three sets and drops any entries that compare equal. Null
                // screenshot paths may still be in the set, but ZipFiles filters them out because
                // File.Exists returns false for null.
                var filesToZip = logFilesPaths.Union(projectFilesPaths).Union(screenShotsPaths);
                archivePath = ZipFiles(filesToZip);

                // Deletion comes after zipping because the zip step reads the screenshot files
                // from disk.
                RemoveScreenshotTempFiles(screenShotsPaths);

                WriteArchivePathToClipboard(archivePath);
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex, "Failed to create the support file.");
            }
        }

        protected internal IEnumerable<FileToBeArchived> GetLogFilesPaths(int amountOfMostRecentLogFilesToTake = 0)
        {
            if (string.IsNullOrEmpty(LogFolder))
            {
                m_loggerManager.DebugLog("Log folder path is empty, no log files will be returned.");
                return Enumerable.Empty<FileToBeArchived>();
            }
            // The search covers every subfolder, and the pattern comes from the current log file
            // name, so rolled copies such as app.log.1 match "app.log*".
            var filesPaths = _fileSystem.Directory.GetFiles(LogFolder, GetLogFileNameOnly(), SearchOption.AllDirectories);
            // A count of zero or less skips the sort and takes every matching file.
            if (amountOfMostRecentLogFilesToTake > 0)
            {
                filesPaths = filesPaths
                .Select(x => _fileSystem.FileInfo.FromFileName(x))
                .OrderByDescending(info => info.LastWriteTime)
                .Take(amountOfMostRecentLogFilesToTake)
                .Select(item => item.FullName).ToArray();
            }

            var result = new List<FileToBeArchived>();
            foreach (string path in filesPaths)
            {
                // The parent folder name becomes the archive subfolder. For example,
                // C:\Logs\PC01\app.log gives C:\Logs\PC01, whose last segment "PC01" yields the
                // archive folder "Logs\PC01".
                string pcName = _fileSystem.Path.GetDirectoryName(path).Split(_fileSystem.Path.DirectorySeparatorChar).LastOrDefault();// This is name of the PC, because folder level above logs is this PC's name
                result.Add(new FileToBeArchived(path, $"{logsDirectoryInArchive}{_fileSystem.Path.DirectorySeparatorChar}{pcName}"));
            }
            return result;
        }

        protected internal IEnumerable<FileToBeArchived> GetProjectFiles()
        {
            var result = new List<FileToBeArchived>();
            // The factory is called on each run, so the project state is read fresh every time.
            var projectInformation = _projectManagementService.Invoke();
            if (!projectInformation.IsProjectPresent)
            {
                m_loggerManager.DebugLog("No project is present. No project files will be returned.");
                return result;
            }
            // The open project file sits directly under the Project folder, and the companion
            // folder's files follow it.
            result.Add(new FileToBeArchived(projectInformation.CurrentFile, $"{projectDirectoryInArchive}"));

            var projectDirectoryFiles = GetProjectDirectoryFiles(projectInformation);
            result.AddRange(projectDirectoryFiles);

            return result;
        }

        protected internal IEnumerable<FileToBeArchived> GetScreenShots()
        {
            try
            {
                List<FileToBeArchived> toBeArchived = new List<FileToBeArchived>();
                List<System.Windows.Forms.Control> windowsFormsControlsToTakeScreenshotsOf = new List<System.Windows.Forms.Control>();
                // Both casts throw if MainForm is not a WinForms Form. The catch below then
                // returns an empty set, so no screenshots are taken at all.
                windowsFormsControlsToTakeScreenshotsOf.Add((System.Windows.Forms.Control)_shell.MainForm);
                // Hidden owned forms are skipped, so only windows the user can see are captured.
                windowsFormsControlsToTakeScreenshotsOf.AddRange(((System.Windows.Forms.Form)_shell.MainForm).OwnedForms.Where(x => x.Visible));
                foreach (System.Windows.Forms.Control windowsFormsControl in windowsFormsControlsToTakeScreenshotsOf)
                {
                    // This can return null for a disposed control, and the null path is still
                    // added to the list.
                    var filepath = GetSingleScreenShotForControl(windowsFormsControl);
                    toBeArchived.Add(new FileToBeArchived(filepath, screenshotsDirectoryInArchive));
                }
                return toBeArchived;
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex, "Failed to get screenshots");
            }
            return Enumerable.Empty<FileToBeArchived>();
        }

        protected internal string GetSingleScreenShotForControl(System.Windows.Forms.Control control)
        {
            if (null == control)
            {
                m_loggerManager.DebugLog("One form was null, continuing without screenshot for the null form.");
                return null;
            }
            // A disposed control cannot render itself, so it is skipped and null is returned.
            if (!control.IsDisposed)
            {
                System.Drawing.Bitmap capture = new Bitmap(control.Width, control.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // DrawToBitmap renders the whole control, not just its visible part on screen,
                // into a 32-bit ARGB bitmap of the same size.
                control.DrawToBitmap(capture, new Rectangle(0, 0, capture.Width, capture.Height));
                // GetTempFileName creates an empty .tmp file and returns its path. Appending
                // ".png" names a second, separate file, for example tmpAB12.tmp.png next to
                // tmpAB12.tmp.
                string filePath = _fileSystem.Path.GetTempFileName() + screenshotFileExtenstionWithDot;
                capture.Save(filePath, screenshotImageFormat);
                capture.Dispose();
                return filePath;
            }
            m_loggerManager.DebugLog("One form was null, continuing without screenshot for the null form.");
            return null;
        }

        protected internal void RemoveScreenshotTempFiles(IEnumerable<FileToBeArchived> screenshotPaths)
        {
            if (null == screenshotPaths)
            {
                m_loggerManager.DebugLog("No screenshots were taken, so no need to delete any screenshots.");
                return;
            }
            // Entries with a null or empty path are skipped, because a null path comes from a
            // control that could not be captured.
            foreach (var filePath in screenshotPaths.Select(x => x.FilePath))
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    m_loggerManager.DebugLog("One of the screenshot was taken was null, continuing with the next version, if there is one.");
                    continue;
                }
                RemoveScreenshotFile(filePath);
                // For tmpAB12.tmp.png this yields the bare name tmpAB12.tmp, with no folder part,
                // and that name is passed to the same removal routine.
                string directoryPath = _fileSystem.Path.GetFileNameWithoutExtension(filePath);
                RemoveScreenshotFile(directoryPath);
            }
        }

        protected virtual string ZipFiles(IEnumerable<FileToBeArchived> filesToZip)
        {
            // ToFileTime gives the current time as a count of 100-nanosecond ticks, so runs made
            // at different moments get different archive names.
            string fileName = "DSSupportFile_" + DateTime.Now.ToFileTime().ToString() + ".zip";
            string tempDir = _fileSystem.Path.GetTempPath();
            string filePathToZipTo = _fileSystem.Path.Combine(tempDir, fileName);
            // Entries whose file is missing or whose path is null are dropped, so the zip holds
            // only files that exist at this moment.
            var existingFilesToZip = filesToZip.Where(x => File.Exists(x.FilePath));
            _zipFileService.ZipFiles(filePathToZipTo, existingFilesToZip);
            return filePathToZipTo;
        }

        /// <summary>
        /// Returns the search pattern for log files. Any failure or empty value falls back to "*",
        /// which matches every file under the log folder.
        /// </summary>
        private string GetLogFileNameOnly()
        {
            try
            {
                string currentLogFilePath = m_loggerManager.GetLogFileFullName();
                if (string.IsNullOrEmpty(currentLogFilePath))
                {
                    return "*";
                }
                string logFileName = _fileSystem.Path.GetFileName(currentLogFilePath);
                if (string.IsNullOrEmpty(logFileName))
                {
                    return "*";
                }
                // For a current log file C:\Logs\PC01\app.log, this produces the pattern
                // "app.log*".
                return string.Format("{0}*", logFileName);
            }
            catch
            {
                return "*";
            }
        }

        private IEnumerable<FileToBeArchived> GetProjectDirectoryFiles(IProjectManagementService projectInfo)
        {
            var toBeArchived = new List<FileToBeArchived>();
            if (string.IsNullOrEmpty(projectInfo.CurrentProject.Name))
            {
                m_loggerManager.DebugLog("Current project name is empty, no project folder files will be returned.");
                return toBeArchived;
            }

            // For example, a project named Motor in D:\Proj gives D:\Proj\Motor_Files, and its
            // files are archived under Project\Motor_Files.
            string folderName = projectInfo.CurrentProject.Name + "_Files";
            string projectFolderPath = _fileSystem.Path.Combine(projectInfo.CurrentProject.DirectoryPath, folderName);

            if (!_fileSystem.Directory.Exists(projectFolderPath))
            {
                m_loggerManager.DebugLog("Project folder path " + projectFolderPath + " does not exist, no project folder's excel files will be returned.");
                return toBeArchived;
            }

            string[] excelFiles;
            try
            {
                // Only files directly in that folder are taken. Subfolders are not searched.
                excelFiles = _fileSystem.Directory.GetFiles(projectFolderPath);
            }
            catch (Exception ex)
            {
                m_loggerManager.DebugLog("Project folder probably doesn't exist. Failed to retrieve files from project folder. Error message: " + ex.Message);
                return toBeArchived;
            }
            foreach (string excelFile in excelFiles)
            {
                toBeArchived.Add(new FileToBeArchived(excelFile, _fileSystem.Path.Combine(projectDirectoryInArchive, folderName)));
            }

            return toBeArchived;
        }

        private void WriteArchivePathToClipboard(string path)
        {
            // Clipboard.SetText requires a non-empty string and a single-threaded apartment
            // thread. ZipFiles always returns a full path, so the text is never empty here.
            Clipboard.SetText(path);
            // The translated message is a format string, and the archive path fills its first
            // placeholder.
            _uiService.ShowMessage(string.Format(Translator.Translate("Message_BugReportGenerated"), path));
        }

        /// <summary>
        /// A missing file is ignored without logging, and a failed delete is logged at debug level
        /// and does not stop the remaining deletions.
        /// </summary>
        private void RemoveScreenshotFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                m_loggerManager.DebugLog("File path is empty, nothing to delete.");
                return;
            }
            if (_fileSystem.File.Exists(filePath))
            {
                try
                {
                    _fileSystem.File.Delete(filePath);
                }
                catch (Exception e)
                {
                    m_loggerManager.DebugLog("Failed to delete the file '" + filePath + "'. Error message: " + e.Message);
                }
            }
        }
    }
}
