/*
 * Imports a support package zip chosen from a Tools menu command and presents it as a navigable
 * drive. The module flattens the package's entries into a per-package temp folder, then registers
 * that folder with the drive navigation callback along with AddDrive and RemoveDrive. When
 * navigation calls AddDrive with type 1, 2 or 3, a parameter browser, fault log or system info
 * window is opened from a fixed file name in that folder. RemoveDrive closes those windows,
 * deletes the folder and drops the mapping. The zip-path to folder dictionary is shared state used
 * for titles, window keys and duplicate checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.DriveNavigation;
using Core.Modules.FaultLogger;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.StatusWindow;
using Core.UserControls.Dialogs;
using Core.Utils;
using Ionic.Zip;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Microsoft.Win32;

namespace Core.Modules.OfflineModules
{
    /// <summary>
    /// Microsoft Prism module implementation,
    /// handling the Offline support utils.
    /// </summary>
    [Module(ModuleName = nameof(SupportPackageModule))]
    public class SupportPackageModule : IModule
    {
        /// <summary>
        /// Fixed names of the files expected inside an extracted package; the add methods and
        /// RemoveDrive both combine them with the drive folder, so window ids only match if both
        /// sides use these same names.
        /// </summary>
        internal const string SupportFaultLogFileName = "FaultLog.xml";
        internal const string SupportParameterFileName = "BackupData.dcparamsbak";
        internal const string SupportSystemInfoFileName = "SystemInfo.xml";

        private readonly ICustomLogger logger;
        private readonly DelegateCommand<object> supportPackageMenuButtonCommand;
        /// <summary>
        /// Only parameter browsers are stored here, keyed by window id, so RemoveDrive can ask that
        /// browser's view whether it may close.
        /// </summary>
        private readonly IDictionary<Guid, BaseParameterBrowserViewModel> viewModels;


        private IDriveNavigationRegisterCallback callback;
        /// <summary>
        /// Maps the selected zip file path to its extraction folder; keys stop the same zip from
        /// being imported twice, and values are searched in reverse to recover the key for a
        /// folder.
        /// </summary>
        private Dictionary<string, string> driveToPathMapping;
        private IMenuBar menuBar;
        private SolidColorBrush modifiedColor;
        private IUnityContainer unityContainer;

        private IWindowManager windowManager;

        private IFileSystem fileSystem;

        public SupportPackageModule(
            IUnityContainer unity_container,
            IMenuBar menu_bar,
            IDriveNavigationRegisterCallback navigation_callback,
            IWindowManager window_manager,
            ICustomLogger logger, IFileSystem fileSystem)
        {
            this.driveToPathMapping = new Dictionary<string, string>();
            this.unityContainer = unity_container;
            this.callback = navigation_callback;
            this.menuBar = menu_bar;
            this.windowManager = window_manager;
            this.logger = logger;
            this.fileSystem = fileSystem;
            // The menu button runs OnImportSupportPackage, which starts the whole import flow.
            supportPackageMenuButtonCommand = new DelegateCommand<object>(this.OnImportSupportPackage);
            supportPackageMenuButtonCommand.IsActive = true;

            // Without an injected menu bar no entry is added and the import cannot be started from
            // the menu.
            if (this.menuBar != null)
                this.menuBar.Add(ModuleName, "ImportSupportPackage_MenuBar_DisplayName", supportPackageMenuButtonCommand, null, MenubarCategory.Tools, null, "ImportSupportPackage_MenuBar_Description");

            this.modifiedColor = new SolidColorBrush(Color.FromRgb(243, 118, 99));
            // A frozen brush is read-only and can be shared across threads; it is passed to every
            // window activation as the modified color.
            if (this.modifiedColor.CanFreeze)
            {
                this.modifiedColor.Freeze();
            }
            this.viewModels = new Dictionary<Guid, BaseParameterBrowserViewModel>();
        }

        public string ModuleName
        {
            get { return nameof(SupportPackageModule); }
            private set { }
        }

        /// <summary>
        /// Passed to AddItemToFileDrive as the drive's serialized state.
        /// </summary>
        public string serializedState => string.Empty;

        public void Initialize()
        {
        }

        private void InnerSetView(Guid id)
        {
        }

        /// <summary>
        /// Navigation callback for opening a drive item; it does nothing without a window manager
        /// or container and shows a message box when AddDriveByType reports failure.
        /// </summary>
        private void AddDrive(string drivePath, int driveType, int indexStart)
        {
            if (this.windowManager == null || this.unityContainer == null)
                return;

            if (!this.AddDriveByType(drivePath, driveType))
                MessageBox.Show("The drive could not be added.");
        }

        private bool AddDriveByType(string drivePath, int driveType)
        {
            bool added = true;
            // driveType 1 opens the parameter backup, 2 the fault log and 3 the system info; any
            // other value opens nothing.
            if (driveType == 1)
                this.AddParameterDrive(drivePath);
            else if (driveType == 2)
                this.AddFaultLogDrive(drivePath);
            else if (driveType == 3)
                this.AddSystemInfoDrive(drivePath);
            return added;
        }

        /// <summary>
        /// Recomputes the same three file paths and window ids that the add methods used; this
        /// works because GetWindowId is a function of module name plus path only.
        /// </summary>
        private void RemoveDrive(string drivePath, int driveType, int indexStart)
        {
            if (this.windowManager == null || this.unityContainer == null)
                return;

            string parameterFile = this.fileSystem.Path.Combine(drivePath, SupportParameterFileName);
            string faultLogFile = this.fileSystem.Path.Combine(drivePath, SupportFaultLogFileName);
            string systemInfoFile = this.fileSystem.Path.Combine(drivePath, SupportSystemInfoFileName);
            Guid parameterWindowId = this.GetWindowId(parameterFile);
            Guid faultLogWindowId = this.GetWindowId(faultLogFile);
            Guid systemInfoWindowId = this.GetWindowId(systemInfoFile);

            // If the parameter browser's view refuses to close, the exception aborts the removal
            // before any window is closed, the folder is deleted or the mapping is changed, so the
            // navigation item stays.
            BaseParameterBrowserViewModel browser = this.viewModels.ContainsKey(parameterWindowId) ? this.viewModels[parameterWindowId] : null;
            if (browser != null)
            {
                IViewWithClosing view = browser.View as IViewWithClosing;
                if (view != null && view.CanClose != null && !view.CanClose.Invoke())
                {
                    throw new AbortRemovingDriveNavigationItemException();
                }
            }

            // All three ids are closed whether or not each window was opened.
            this.windowManager.CloseWindow(parameterWindowId);
            this.windowManager.CloseWindow(faultLogWindowId);
            this.windowManager.CloseWindow(systemInfoWindowId);

            // The returned flag is not checked; failures are only logged inside DeleteDirectory.
            this.DeleteDirectory(drivePath);

            string key;
            // Reverse lookup by folder; when no pair matches, FirstOrDefault yields the default
            // pair and the key becomes an empty string.
            var test_result = this.driveToPathMapping.FirstOrDefault(x => x.Value == drivePath);
            if (test_result.Equals(default(KeyValuePair<string, string>)))
            {
                key = string.Empty;
            }
            else
            {
                key = test_result.Key;
            }
            this.driveToPathMapping.Remove(key);
        }

        /// <summary>
        /// Deletes the folder's top-level files and then the folder itself. The non-recursive
        /// delete expects only files, which matches the flat layout AddPackageDrives writes. A
        /// blank path, a missing folder or any exception, which is logged, gives false.
        /// </summary>
        private bool DeleteDirectory(string folder)
        {
            bool deleted = false;
            if (string.IsNullOrWhiteSpace(folder))
                return deleted;

            try
            {
                IDirectoryInfo directory = this.fileSystem.DirectoryInfo.FromDirectoryName(folder);
                if (directory.Exists)
                {
                    foreach (FileInfoBase file in directory.GetFiles())
                        file.Delete();
                    directory.Delete();
                    deleted = true;
                }
            }
            catch (Exception ex)
            {
                this.logger.Error("Folder could not be deleted. " + ex.Message);
            }
            return deleted;
        }

        /// <summary>
        /// Returns the name without directory or extension, used as the window title prefix; for
        /// example "C:\in\Drive.zip" gives "Drive". Any exception gives an empty string.
        /// </summary>
        private string GetFilePath(string path)
        {
            try
            {
                return this.fileSystem.Path.GetFileNameWithoutExtension(path);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The id comes from module name concatenated with the full file path, so the same path
        /// always maps to the same window.
        /// </summary>
        private Guid GetWindowId(string path)
        {
            return FactoryInstanceContainer.WindowHelper.GetWindowId(this.ModuleName + path);
        }

        private void AddFaultLogDrive(string drivePath)
        {
            var faultloggerOfflineViewModel = this.unityContainer.Resolve<FaultLoggerOfflineViewModel>();

            if (faultloggerOfflineViewModel == null)
            {
                this.logger.Error("Folder could not be loaded.");
                return;
            }

            // Fault log window id and message source both use this path.
            string filePath = this.fileSystem.Path.Combine(drivePath, SupportFaultLogFileName);
            string key;
            var test_result = this.driveToPathMapping.FirstOrDefault((KeyValuePair<string, string> x) => x.Value == drivePath);
            if (test_result.Equals(default(KeyValuePair<string, string>)))
            {
                key = string.Empty;
            }
            else
            {
                key = test_result.Key;
            }
            // Title is the zip's base name plus a localized suffix; with no mapping entry the
            // prefix is empty.
            string windowTitle = this.GetFilePath(key) + " - " + InstanceContainer.Localization.GetTranslation("FaultLog_FaultLog_DataOfflineInfo");

            // The fault log view model is also given the parameter backup file from the same
            // folder.
            faultloggerOfflineViewModel.Initialize(drivePath, this.fileSystem.Path.Combine(drivePath, SupportParameterFileName));

            // System info from the package, when resolvable, supplies drive properties for loading
            // the fault messages; otherwise null is passed.
            DriveStatusOfflineViewModel statusOfflineViewModel = this.unityContainer.Resolve<DriveStatusOfflineViewModel>();
            Core.Lib.BaseClass.DriveProperties driveProperty = null;
            if (statusOfflineViewModel != null)
            {
                driveProperty = statusOfflineViewModel.CreateDriveProperties(this.fileSystem.Path.Combine(drivePath, SupportSystemInfoFileName));
            }

            // When messages fail to load, no window is opened.
            if (!faultloggerOfflineViewModel.LoadMessages(filePath, driveProperty))
                return;

            IView view = faultloggerOfflineViewModel.View;
            // Replaces the view's Dispose delegate with one that returns null.
            view.Dispose = () => null;
            // Arguments are window id, title, key (the zip path), module name, state getter, view
            // getter, set-view callback and brush.
            this.windowManager.Activate(this.GetWindowId(filePath), windowTitle, key, this.ModuleName, () => faultloggerOfflineViewModel.SerializedState, () => view, new Action<Guid>(this.InnerSetView), this.modifiedColor);
        }

        private void AddParameterDrive(string drivePath)
        {
            FileParameterBrowserViewModel parameterBrowserViewModel = this.unityContainer.Resolve<FileParameterBrowserViewModel>();
            if (parameterBrowserViewModel == null || parameterBrowserViewModel.View == null)
            {
                this.logger.Error("View model could not be loaded.");
                return;
            }

            parameterBrowserViewModel.Initialize();
            string fileName = this.fileSystem.Path.Combine(drivePath, SupportParameterFileName);
            // On failure nothing is shown and the view model is not stored, so RemoveDrive finds
            // no browser to consult.
            if (!parameterBrowserViewModel.OpenFromFile(fileName))
                return;

            IView view = parameterBrowserViewModel.View;
            // Lets the window manager ask the browser to reload its data when reconnecting.
            view.ReconnectDataSource = () => parameterBrowserViewModel.Reload();

            string key;
            var test_result = this.driveToPathMapping.FirstOrDefault((KeyValuePair<string, string> x) => x.Value == drivePath);
            if (test_result.Equals(default(KeyValuePair<string, string>)))
            {
                key = string.Empty;
            }
            else
            {
                key = test_result.Key;
            }
            string windowTitle = this.GetFilePath(key) + " - " + InstanceContainer.Localization.GetTranslation("DriveProperty_DriveProperty_Title");
            this.windowManager.Activate(this.GetWindowId(fileName), windowTitle, key, this.ModuleName, () => parameterBrowserViewModel.SerializedState, () => view, new Action<Guid>(this.InnerSetView), this.modifiedColor);

            parameterBrowserViewModel.IsDownloadToDriveButtonVisible = true;
            parameterBrowserViewModel.IsViewInvisible = false;
            // Stored under the same id that RemoveDrive computes from the parameter file path.
            this.viewModels[this.GetWindowId(fileName)] = parameterBrowserViewModel;
        }

        private void AddSystemInfoDrive(string drivePath)
        {
            // Resolved through InstanceContainer.UnityContainer rather than the injected
            // container.
            DriveStatusOfflineViewModel statusOfflineViewModel = InstanceContainer.UnityContainer.Resolve<DriveStatusOfflineViewModel>();

            if (statusOfflineViewModel == null || statusOfflineViewModel.View == null)
            {
                this.logger.Error("File does not exist at the specified location.");
                return;
            }

            statusOfflineViewModel.View.ModuleName = this.ModuleName;
            string name = this.fileSystem.Path.Combine(drivePath, SupportSystemInfoFileName);
            string key;
            var test_result = this.driveToPathMapping.FirstOrDefault((KeyValuePair<string, string> x) => x.Value == drivePath);
            if (test_result.Equals(default(KeyValuePair<string, string>)))
            {
                key = string.Empty;
            }
            else
            {
                key = test_result.Key;
            }
            string newValue1 = this.GetFilePath(key) + " - " + InstanceContainer.Localization.GetTranslation("DriveStatus_DriveStatus_DataOfflineInfo");

            // Checked through System.IO.File, not the injected file system; a missing file returns
            // silently.
            if (!File.Exists(name))
                return;

            // On load failure the progress dialog is closed, a localized OK-only message box is
            // shown modally, and focus returns to the main window.
            if (!statusOfflineViewModel.LoadMessages(name))
            {
                FactoryInstanceContainer.ProgressDialog.Close();
                string okButtonText = InstanceContainer.Localization.GetTranslation("Dialog_OkButton_Text");
                string messageText = InstanceContainer.Localization.GetTranslation("DriveStatus_LoadFailed_Message");
                TorvimexMessageBox messageBox = new TorvimexMessageBox();
                messageBox.DialogTitle = "";
                messageBox.DialogOkButtonText = okButtonText;
                messageBox.ShowButtons = DialogEnums.ButtonShowType.Ok;
                messageBox.MessageText = messageText;
                messageBox.ShowDialog();
                Application.Current.MainWindow.Focus();
                return;
            }

            IView view = statusOfflineViewModel.View;
            view.IsActive = true;
            this.windowManager.Activate(this.GetWindowId(name), newValue1, key, this.ModuleName, () => statusOfflineViewModel.SerializedState, () => view, new Action<Guid>(this.InnerSetView), this.modifiedColor);
        }

        /// <summary>
        /// Single-selection dialog limited to existing zip files; cancel or close returns an empty
        /// string.
        /// </summary>
        private string ShowFileBrowserAndGetPath()
        {
            string empty = string.Empty;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "Zip (*.zip)|*.zip";
            var result =  openFileDialog.ShowDialog();

            if (!(result == true))
                return empty;
            return openFileDialog.FileName;
        }

        private void AddPackageDrives()
        {
            string folderPath = string.Empty;
            // Path.GetTempPath ends with a separator, so this is a "SupportPackage" entry directly
            // under the temp folder.
            folderPath = Path.GetTempPath() + "SupportPackage";
            string filePath = this.ShowFileBrowserAndGetPath();
            if (string.IsNullOrEmpty(filePath))
                return;

            int index = filePath.LastIndexOf("\\");
            if (index < 0)
                return;

            // The substring keeps the leading backslash; for "C:\in\Drive(SupportPackage).zip" it
            // is "\Drive(SupportPackage).zip", becoming "\Drive.zip", so the folder is
            // "...\Temp\SupportPackage\Drive.zip".
            string packageName = filePath.Substring(index);
            packageName = packageName.Replace("(SupportPackage)", "");
            folderPath = folderPath + packageName;

            // Re-selecting an already imported zip does nothing; a different zip with the same
            // name would share the folder, so a random file name is appended to make it unique.
            if (this.driveToPathMapping.ContainsKey(filePath))
                return;
            if (this.driveToPathMapping.ContainsValue(folderPath))
                folderPath = folderPath + this.fileSystem.Path.GetRandomFileName();
            // Recorded before extraction, so the mapping exists when navigation later calls
            // AddDrive to build window titles.
            this.driveToPathMapping.Add(filePath, folderPath);

            string entryPath = string.Empty;
            try
            {
                Directory.CreateDirectory(folderPath);
                using (ZipFile zipFile = ZipFile.Read(filePath))
                {
                    foreach (ZipEntry current in zipFile)
                    {
                        entryPath = current.FileName;
                        // Directory parts of the entry name are dropped and every entry lands
                        // directly in the folder; FileMode.Create overwrites an earlier entry with
                        // the same file name.
                        entryPath = entryPath.Substring(entryPath.LastIndexOfAny(new[] { '/', '\\' }) + 1);
                        entryPath = folderPath + "\\" + entryPath;
                        FileStream fileStream = null;
                        try
                        {
                            // Entries whose resolved path falls outside the package folder are
                            // logged and skipped.
                            if (!IsInsideFolder(folderPath, entryPath))
                            {
                                logger.Error("Couldn't extract the file. " + current.FileName);
                                continue;
                            }
                            fileStream = new FileStream(entryPath, FileMode.Create);
                            current.Extract(fileStream);
                        }
                        catch (Exception ex)
                        {
                            // A single entry's failure is logged and the loop continues; the
                            // finally block closes whatever stream was opened.
                            logger.Error("Couldn't extract the file." + ex.Message);
                        }
                        finally
                        {
                            fileStream?.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Folder creation or zip reading failed: the user is told, the error logged, and
                // the package is not registered with navigation.
                MessageBox.Show("Invalid file. Please select another file.");
                logger.Error("File could not be loaded. " + ex.Message);
                return;
            }

            // Registers the zip as a navigation item for the folder; navigation later calls
            // AddDrive and RemoveDrive with the folder path.
            this.callback.AddItemToFileDrive(filePath, folderPath, new Action<string, int, int>(this.AddDrive), new Action<string, int, int>(this.RemoveDrive), this.ModuleName, this.serializedState);
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // The root gets exactly one trailing separator so that "...\Drive" does not prefix
            // "...\Drive2\x"; paths are compared case-insensitively after full normalization.
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Menu command handler; the command parameter is ignored.
        /// </summary>
        private void OnImportSupportPackage(object obj)
        {
            this.AddPackageDrives();
        }
    }
}
