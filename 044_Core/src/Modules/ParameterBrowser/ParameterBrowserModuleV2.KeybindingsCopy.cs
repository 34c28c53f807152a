/*
 * Opens parameter files and drive connections in parameter-browser windows and links each window
 * to an item in the drive navigation tree. Every entry point (file dialog, Alt+P command,
 * command-line files, navigation callbacks, saved-state restore) resolves a view model, opens it
 * and activates a window under a Guid built from the module name plus the path or drive name. The
 * id is also the key of OpenedWindowIdToSerializedStates, so the same path always lands on the
 * same window. Navigation items call back into OpenFileFromNavigation and RemoveNavigationItem,
 * and the removal can be vetoed by the window's own CanClose delegate.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using Core.Modules.DriveNavigation;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.ParameterBrowser.Views;
using Core.Services;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Core.Modules.ParameterBrowser
{
    [Module(ModuleName = "ParameterBrowserModuleV2")]
    public partial class ParameterBrowserModuleV2 : Lib.BaseClass.BaseModuleWithWindowActivator, Lib.Interface.IFileParameterDataSource
    {
        #region public methods
        public override bool CanClose()
        {
            // The event starts with CanClose set to true, so the module may close unless some
            // subscriber to the closing event sets it to false during Publish.
            var eventArgs = new ParameterBrowserModuleClosingEventArgs(true);
            eventAggregator.GetEvent<ParameterBrowserModuleClosingEvent>().Publish(eventArgs);
            return eventArgs.CanClose;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or the repository cannot load the chosen file.
        /// Otherwise it returns the loaded source and registers a navigation item for the file
        /// while a progress dialog is shown.
        /// </summary>
        public IDriveParameterSource GetDataSourceAndRegisterNavigation()
        {
            var openParameterFileDialog = new OpenFileDialog
            {
                CheckFileExists = true,
                Multiselect = false,
                Filter = LocalizationProvider.GetTranslation("ParameterFiles") + "|*.*"
            };

            if (openParameterFileDialog.ShowDialog() is not true)
            {
                return null;
            }

            // The loaded object is cast straight to IDriveParameterSource, so a non-null result of
            // another type throws here instead of returning null.
            var dataSource = (IDriveParameterSource)repository.Load(new FileInfo(openParameterFileDialog.FileName));

            // Activating the navigation item reopens the file with the download button visible,
            // and removing it goes through CloseParameterSource, which may veto the removal.
            Action<string, int, int> activateCallback = OpenFileFromNavigation;
            Action<string, int, int> removeCallback = RemoveNavigationItem;

            if (dataSource == null)
            {
                return null;
            }

            // The progress dialog cannot be cancelled (cancel button hidden, worker without
            // cancellation) and is closed only by the worker's completion handler.
            var progressDialog = new ProgressDialog(false, LocalizationProvider as ILocalizationProvider)
            {
                Description = LocalizationProvider.GetTranslation("WaitingForDrive"),
                CancelButtonVisibility = Visibility.Hidden,
                ProgressBarVisibility = Visibility.Visible
            };

            progressDialog.CreateCustomWindow();

            var backgroundWorker = new BackgroundWorker
            {
                WorkerSupportsCancellation = false
            };

            // DoWork does not register the item itself. It posts the registration to the
            // dispatcher with BeginInvoke, because the navigation tree is touched on that thread.
            // The worker can therefore finish, and close the dialog, before the queued
            // registration has run.
            backgroundWorker.DoWork += (a, b) => dispatcher.BeginInvoke(
                () =>
                {
                    driveNavigationRegisterCallback.AddItemToFileDrive(
                        null,
                        openParameterFileDialog.FileName,
                        activateCallback,
                        removeCallback,
                        ModuleName,
                        SerializedState);
                });
            backgroundWorker.RunWorkerCompleted += (a, b) => progressDialog.CloseCustomWindow();
            backgroundWorker.RunWorkerAsync();

            return dataSource;
        }

        public override void Initialize()
        {
            // The module registers itself as the file data source first, so anything resolved
            // later, including the files opened from arguments next, can find it in the container.
            Container.RegisterInstance<IFileParameterDataSource>(this);

            // Command-line files are opened before actionWithProgress is resolved and before the
            // navigation node and key bindings exist. Only OpenParameterSource's own dependencies
            // are needed at this point.
            this.OpenFilesFromArguments();

            actionWithProgress = Container.Resolve<IActionWithProgressProvider>();

            // driveNode is passed by ref so the base class can create and store the node that
            // OnLanguageChanging later renames.
            base.AddDriveNavigationItem(
                "ParameterBrowser",
                ref driveNode,
                OpenDriveParameterSource);

            eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(this.OnBluetoothDeviceAdded);

            this.RegisterKeybindings();
        }

        /// <summary>
        /// Opens a parameter file in a window, reusing the view model of an already active window
        /// for the same path. If the file cannot be opened, nothing is activated and no navigation
        /// item is added.
        /// </summary>
        public void OpenParameterSource(string filePath, bool isDownloadToDriveBtnVisible)
        {
            // Without a window activator or container no window can be shown, so the call is
            // silently ignored.
            if (windowActivator == null || Container == null)
            {
                return;
            }

            var windowId = this.GetWindowIdFromFilePath(filePath);

            // A window counts for reuse only when an entry exists for this id, it has a view, and
            // that view is active. An entry whose view was deactivated gets a fresh view model.
            var isExistingViewActive = this.OpenedWindowIdToSerializedStates.ContainsKey(windowId) &&
                this.OpenedWindowIdToSerializedStates[windowId].View != null &&
                this.OpenedWindowIdToSerializedStates[windowId].View.IsActive;

            FileParameterBrowserViewModel fileParameterBrowserViewModel;
            if (isExistingViewActive)
            {
                // The `as` cast yields null when the stored entry is a drive view model under the
                // same id, which leads to the warning and early return below.
                fileParameterBrowserViewModel = this.OpenedWindowIdToSerializedStates[windowId] as FileParameterBrowserViewModel;
            }
            else
            {
                fileParameterBrowserViewModel = Container.Resolve<FileParameterBrowserViewModel>();
            }

            if (fileParameterBrowserViewModel is null)
            {
                logger.Warn("FileParameterBrowserViewModel is null");
                return;
            }

            // Initialize runs on reused view models as well as new ones, before OpenFromFile
            // reloads the file.
            fileParameterBrowserViewModel.Initialize();

            if (fileParameterBrowserViewModel.OpenFromFile(filePath) is false)
            {
                return;
            }

            this.ActivateFileParameterBrowser(fileParameterBrowserViewModel, filePath, isDownloadToDriveBtnVisible);

            // Each successful open registers a navigation item carrying the view model's
            // serialized state.
            driveNavigationRegisterCallback.AddItemToFileDrive(null, filePath, OpenFileFromNavigation, RemoveNavigationItem, ModuleName, fileParameterBrowserViewModel.SerializedState);
        }

        public override void ShutDown()
        {
            // The Bluetooth flag is reset here and not used further in this method, so shutdown
            // continues to the user-set check either way.
            if (this.bluetoothDrivesAddedToDriveNavigation)
            {
                this.bluetoothDrivesAddedToDriveNavigation = false;
            }

            // The user-sets manager is disposed when the block ends, including on both early
            // returns.
            using (var virtualUserSetsManager = Container.Resolve<IVirtualUserSetsManager>())
            {
                if (actionWithProgress == null)
                {
                    return;
                }

                if (virtualUserSetsManager.IsAnyUserSetRunning is false)
                {
                    return;
                }

                var closingTask = actionWithProgress.ShowProgress<bool>(
                    token => virtualUserSetsManager.CloseAllVirtualUserSets(),
                    LocalizationProvider.GetTranslation("ClosingUserSets"),
                    LocalizationProvider.GetTranslation("ClosingUserSetsDescription"),
                    false,
                    false,
                    false,
                    false);

                // ShutDown blocks until closing finishes: it polls every 10 ms and pumps messages,
                // so the progress window and the closing work can still run on this thread.
                while (closingTask.IsCompleted is false)
                {
                    Thread.Sleep(10);
                    pumpMessage.DoEvents();
                }
            }
        }

        /// <summary>
        /// Rebuilds a window from a serialized ParameterBrowserState. DataSourceType 0 restores a
        /// drive view, 1 a file view, and any other value yields no view.
        /// </summary>
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            ParameterBrowserState parameterBrowserState = null;
            try
            {
                parameterBrowserState = (ParameterBrowserState)ClassSerializer.Deserialize(serializedState, typeof(ParameterBrowserState));
            }
            catch (ClassSerializationException)
            {
                // A state that cannot be deserialized is reported to the user. The state stays
                // null, so the method returns null after assigning serialize.
                messageWindowService.Show(
                    DialogType.Error,
                    new DialogConfiguration(
                        LocalizationProvider.GetTranslation("StateCouldNotBeRestored"),
                        LocalizationProvider.GetTranslation("StateCouldNotBeRestoredDescription"),
                        new Guid("00000000-0000-0000-0000-000000000000"),
                        MessageBoxButton.OK),
                    null,
                    null);
            }

            // serialize is set before any early return, so the caller always gets a working
            // delegate. The branches below replace it with the view model's own state.
            serialize = () => SerializedState;

            if (parameterBrowserState == null)
            {
                return null;
            }

            if (parameterBrowserState.DataSourceType == 0)
            {
                var driveParameterBrowserViewModel = Container.Resolve<DriveParameterBrowserViewModel>();
                driveParameterBrowserViewModel.Initialize();

                try
                {
                    driveParameterBrowserViewModel.OpenFrom(
                        this.GetWindowIdFromFilePath(parameterBrowserState.Identifier),
                        parameterBrowserState.Identifier,
                        parameterBrowserState.Channel,
                        parameterBrowserState.DriveNode);
                }
                catch (Exception)
                {
                    ((ViewControl)driveParameterBrowserViewModel.ParameterBrowserView).IsActive = false;
                }

                var driveParameterBrowserView = (ParameterBrowserView_V2)driveParameterBrowserViewModel.ParameterBrowserView;
                driveParameterBrowserView.ChangeDriveVisibility = Visibility.Collapsed;
                driveParameterBrowserView.VisibleColumns = parameterBrowserState.VisibleColumns;
                driveParameterBrowserView.ReconnectDataSource = () => driveParameterBrowserViewModel.Reload();
                serialize = () => driveParameterBrowserViewModel.SerializedState;
                return driveParameterBrowserView;
            }

            if (parameterBrowserState.DataSourceType != 1)
            {
                return null;
            }

            var fileParameterBrowserViewModel = Container.Resolve<FileParameterBrowserViewModel>();
            fileParameterBrowserViewModel.Initialize();

            var fileParameterBrowserView = (ParameterBrowserView_V2)fileParameterBrowserViewModel.ParameterBrowserView;

            bool isOpened;
            try
            {
                isOpened = fileParameterBrowserViewModel.OpenFromFile(parameterBrowserState.Identifier);
            }
            catch (Exception)
            {
                isOpened = false;
            }

            if (isOpened is false)
            {
                ((ViewControl)fileParameterBrowserViewModel.ParameterBrowserView).IsActive = false;
                return null;
            }

            fileParameterBrowserView.VisibleColumns = parameterBrowserState.VisibleColumns;
            fileParameterBrowserView.ChangeDriveVisibility = Visibility.Collapsed;

            // Only a .txt identifier restores IsViewInvisible and re-registers a navigation item
            // here. The extension is compared after ToLowerInvariant, so ".TXT" matches too.
            if (fileSystem.Path.GetExtension(parameterBrowserState.Identifier).ToLowerInvariant() == ".txt")
            {
                fileParameterBrowserViewModel.IsViewInvisible = parameterBrowserState.IsViewInvisible;
                driveNavigationRegisterCallback.AddItemToFileDrive(null, parameterBrowserState.Identifier, OpenFileFromNavigation, RemoveNavigationItem, ModuleName, fileParameterBrowserViewModel.SerializedState);
            }

            serialize = () => fileParameterBrowserViewModel.SerializedState;
            fileParameterBrowserView.ReconnectDataSource = () => fileParameterBrowserViewModel.Reload();

            // A state saved as invisible keeps its view model, serializer and navigation item, but
            // no view is returned to the caller.
            if (parameterBrowserState.IsViewInvisible)
            {
                return null;
            }

            return fileParameterBrowserView;
        }
        #endregion

        #region protected methods
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);

            // Runs after the base handler so the navigation node's text is rebuilt from the
            // translation for the new language.
            base.UpdateDriveNavigationItemName(
                "ParameterBrowser",
                ref driveNode);
        }
        #endregion

        #region private methods
        private void OnBluetoothDeviceAdded(DriveNotificationEventArgs a)
        {
            // Each Bluetooth notification adds a Bluetooth navigation entry whose activation opens
            // the drive through OpenBluetoothDriveParameterSource.
            base.AddDriveNavigationItemBluetoothDrive(
                "ParameterBrowser",
                ref driveNode,
                OpenBluetoothDriveParameterSource);

            // ShutDown checks this flag and clears it. Running user sets are still closed on
            // shutdown.
            this.bluetoothDrivesAddedToDriveNavigation = true;
        }

        /// <summary>
        /// The window id for a drive is derived from the drive name the same way file paths are, so
        /// reopening the same drive name targets the same window and dictionary entry.
        /// </summary>
        private void OpenDriveParameterSource(string driveName, int channel, int driveNodeId)
        {
            var driveParameterBrowserViewModel = Container.Resolve<DriveParameterBrowserViewModel>();
            driveParameterBrowserViewModel.Initialize();

            var windowId = this.GetWindowIdFromFilePath(driveName);
            driveParameterBrowserViewModel.OpenFrom(windowId, driveName, channel, driveNodeId);

            this.ActivateDriveParameterBrowser(driveName, driveParameterBrowserViewModel, windowId);
        }

        private void OpenBluetoothDriveParameterSource(string driveName, int channel, int driveNodeId, bool isBluetooth = true)
        {
            var driveParameterBrowserViewModel = Container.Resolve<DriveParameterBrowserViewModel>();
            // IsBluetoothDrive is set before Initialize so initialization already sees the
            // Bluetooth mode.
            driveParameterBrowserViewModel.IsBluetoothDrive = true;
            driveParameterBrowserViewModel.Initialize();

            var windowId = this.GetWindowIdFromFilePath(driveName);
            driveParameterBrowserViewModel.OpenFrom(windowId, driveName, channel, driveNodeId);

            this.ActivateDriveParameterBrowser(driveName, driveParameterBrowserViewModel, windowId);
        }

        private void OnFileParameterWindowClosed(System.Guid a)
        {
        }

        /// <summary>
        /// Navigation callbacks pass only the path on. Files reopened from the tree always show the
        /// download-to-drive button.
        /// </summary>
        private void OpenFileFromNavigation(string a, int b, int c)
        {
            OpenParameterSource(a, true);
        }

        private void RemoveNavigationItem(string a, int b, int c)
        {
            CloseParameterSource(a);
        }

        /// <summary>
        /// Generates a windowId
        /// </summary>
        private Guid GetWindowIdFromFilePath(string filePath) => FactoryInstanceContainer.WindowHelper.GetWindowId($"{ModuleName}{filePath}");

        /// <summary>
        /// Throwing AbortRemovingDriveNavigationItemException signals the navigation caller to keep
        /// the item. It happens when the open window's CanClose delegate returns false, for example
        /// on unsaved changes it refuses to discard.
        /// </summary>
        private void CloseParameterSource(string filePath)
        {
            if (windowActivator == null || Container == null)
            {
                return;
            }

            var windowId = this.GetWindowIdFromFilePath(filePath);

            var parameterBrowserViewModel = this.OpenedWindowIdToSerializedStates.ContainsKey(windowId)
                ? this.OpenedWindowIdToSerializedStates[windowId]
                : null;

            // With no stored entry, no closable view, or no CanClose delegate, the window is
            // closed without asking.
            if (parameterBrowserViewModel != null &&
                parameterBrowserViewModel.View is IViewWithClosing viewWithClosing &&
                viewWithClosing.CanClose != null &&
                viewWithClosing.CanClose.Invoke() is false)
            {
                throw new AbortRemovingDriveNavigationItemException();
            }

            windowActivator.CloseWindow(windowId);
        }

        /// <summary>
        /// The window is titled with the drive name, and the view model is disposed through the
        /// callback given to Activate. The entry stored under windowId replaces any earlier view
        /// model for the same drive.
        /// </summary>
        private void ActivateDriveParameterBrowser(string driveName, DriveParameterBrowserViewModel driveParameterBrowserViewModel, Guid windowId)
        {
            var parameterBrowserView = (ParameterBrowserView_V2)driveParameterBrowserViewModel.ParameterBrowserView;

            // ReconnectDataSource lets the view trigger a Reload on its own view model without
            // holding a reference to it.
            parameterBrowserView.ReconnectDataSource = () => driveParameterBrowserViewModel.Reload();

            windowActivator.Activate(
                 windowId,
                 driveName,
                 ModuleName,
                 () => driveParameterBrowserViewModel.SerializedState,
                 () => parameterBrowserView,
                 driveParameterBrowserViewModel.Dispose,
                 null);

            this.OpenedWindowIdToSerializedStates[windowId] = driveParameterBrowserViewModel;
        }

        private void ActivateFileParameterBrowser(FileParameterBrowserViewModel fileParameterBrowserViewModel, string filePath, bool isDownloadToDriveBtnVisible)
        {
            var parameterBrowserView = (ParameterBrowserView_V2)fileParameterBrowserViewModel.ParameterBrowserView;
            parameterBrowserView.ReconnectDataSource = () => fileParameterBrowserViewModel.Reload();

            var fileName = fileSystem.Path.GetFileName(filePath);

            // The file window uses the file name as its title and also receives the full path and
            // the module's colorBrush. On close it calls OnFileParameterWindowClosed instead of
            // disposing the view model.
            windowActivator.Activate(
                this.GetWindowIdFromFilePath(filePath),
                fileName,
                filePath,
                ModuleName,
                () => fileParameterBrowserViewModel.SerializedState,
                () => parameterBrowserView,
                OnFileParameterWindowClosed,
                colorBrush);

            fileParameterBrowserViewModel.IsDownloadToDriveButtonVisible = isDownloadToDriveBtnVisible;

            // Activating always makes the view visible, so a view model restored hidden from state
            // is shown again when opened through OpenParameterSource.
            fileParameterBrowserViewModel.IsViewInvisible = false;

            this.OpenedWindowIdToSerializedStates[this.GetWindowIdFromFilePath(filePath)] = fileParameterBrowserViewModel;
        }

        private void SetColorBrush(Color color)
        {
            // A new brush replaces the previous one. Freezing makes it immutable and usable from
            // threads other than the one that created it.
            colorBrush = new SolidColorBrush(color);

            // Freeze throws on a brush that cannot be frozen, so CanFreeze guards the call.
            if (colorBrush.CanFreeze)
            {
                colorBrush.Freeze();
            }
        }
        #endregion

        private void OpenFilesFromArguments()
        {
            // Get all the files, that we have to open
            var filesToOpen = GlobalInfo.Args.FilesToOpen;
            // No arguments or an empty list means there is nothing to open at startup.
            if ((filesToOpen == null) || (filesToOpen.Length == 0))
            {
                return;
            }

            // Check if they have parameters
            for (var fileNumber = 0; fileNumber < filesToOpen.Length; fileNumber++)
            {
                var currentFile = filesToOpen[fileNumber];

                // File doesnt have ParameterFile Assocociation, so continue
                if (currentFile.AssociatedFile != AssociatedFiles.Parameter)
                {
                    continue;
                }

                try
                {
                    var pathWithExtraInformation = string.Empty;
                    var currentFilePath = currentFile.FilePath;
                    // A trailing space is appended to the path text before searching. Example: for
                    // "D:/ParameterFile", IndexOf gives 3, so start is 2; end is 3 + 13 = 16, and
                    // Substring(2, 14) yields "/ParameterFile".
                    pathWithExtraInformation = pathWithExtraInformation + currentFilePath.ToString() + " ";

                    var indexOfPathStart = -1;
                    var indexOfPathEnd = -1;
                    var filePath = string.Empty;

                    // The start is one character before the first "ParameterFile". A missing
                    // marker (-1 gives -2) or a marker at position 0 (gives -1) skips the file.
                    indexOfPathStart = pathWithExtraInformation.IndexOf("ParameterFile") - 1;
                    if (indexOfPathStart < 0)
                    {
                        continue;
                    }

                    // The end is just past the last "ParameterFile", so text between the first and
                    // last occurrences is kept.
                    indexOfPathEnd = pathWithExtraInformation.LastIndexOf("ParameterFile") + "ParameterFile".Length;

                    if (indexOfPathEnd > 0)
                    {
                        // Cut this string to only contain the path
                        filePath = pathWithExtraInformation.Substring(indexOfPathStart, indexOfPathEnd - indexOfPathStart);
                    }

                    if (string.IsNullOrEmpty(filePath))
                    {
                        continue;
                    }

                    // Open this parameter File
                    this.OpenParameterSource(filePath, true);
                }
                catch (Exception e)
                {
                    // A failure on one file is logged and the loop continues with the next file.
                    this.logger.Error("Error in opening files from args: " + e.Message);
                }
            }
        }

        private void RegisterKeybindings()
        {
            const string globalParameterBrowserCategoryName = "Parameter Browser";

            const string keyBindingParameterBrowserDisplayName = "Open Parameterfile";

            // The command behind Alt+P and the File menu entry shows an open dialog and passes the
            // chosen file to OpenParameterSource.
            this.changeParameterSource = new DelegateCommand<object>((a) =>
            {
                var openParameterFileDialog = new OpenFileDialog
                {
                    CheckFileExists = true,
                    Multiselect = false,
                    Filter = string.Concat(
                        LocalizationProvider.GetTranslation("ParameterFiles"),
                        "|*.*|",
                        LocalizationProvider.GetTranslation("TextParameterFiles"),
                        "|*.*|",
                        LocalizationProvider.GetTranslation("AllFiles"),
                        "|*.*")
                };

                // When started with startup attributes, the dialog opens in the given parameter file location, if it exists.
                if (GlobalInfo.Args.ABStartUpArgs.IsActive)
                {
                    var parameterFileOpenLocation = GlobalInfo.Args.ABStartUpArgs.ParameterFileOpenLocation;
                    // The start-up location is used only if it exists, otherwise the dialog keeps
                    // its default folder.
                    if (this.fileSystem.Directory.Exists(parameterFileOpenLocation))
                    {
                        openParameterFileDialog.InitialDirectory = parameterFileOpenLocation;
                    }
                }

                var dialogResult = openParameterFileDialog.ShowDialog();

                if (dialogResult is not true)
                {
                    return;
                }

                // Text parameter files open with the download-to-drive button visible, and every
                // other extension opens with it hidden. ToLower makes ".TXT" count as text.
                if (new FileInfo(openParameterFileDialog.FileName).Extension.ToLower() == ".txt")
                {
                    this.OpenParameterSource(openParameterFileDialog.FileName, true);
                    return;
                }

                this.OpenParameterSource(openParameterFileDialog.FileName, false);
            })
            {
                IsActive = true
            };

            // The command is bound to Alt+P and added under the File menu category with the
            // "OpenParameterFile" identifier.
            var helpParameterChannel1ModbusKeyBinding = new System.Windows.Input.InputBinding(
                this.changeParameterSource,
                new System.Windows.Input.KeyGesture(Key.P, ModifierKeys.Alt));

            this.menubarActionManager.Add(
                        globalParameterBrowserCategoryName,
                        keyBindingParameterBrowserDisplayName,
                        this.changeParameterSource,
                        helpParameterChannel1ModbusKeyBinding,
                        MenubarCategory.File,
                        null,
                        "OpenParameterFile");
        }
    }
}
