/*
 * Opens drive parameter files and drive data sets in parameter browser windows, and handles the
 * module's lifecycle: close checks, initialization, restoring windows from saved state, and
 * shutdown. Files come from start arguments, open-file dialogs or drive navigation items. Each
 * opened file is registered as a drive navigation item whose activate and remove callbacks reopen
 * or close its window. The viewModels map is keyed by a window id built from the module name plus
 * the path or identifier, so reopening the same file finds its earlier view model and closing it
 * finds the right window.
 */
namespace Core.Modules.ParameterBrowser
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Core.Lib.BaseClass;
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
    using Core.UserControls.ViewModelData;
    using Core.Utils.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Microsoft.Win32;

    [Module(ModuleName = "ParameterBrowserModuleV2")]
    public partial class ParameterBrowserModuleV2 : BaseModuleWithWindowActivator, IFileParameterDataSource
    {
        public override bool CanClose()
        {
            // The args start at true; any subscriber to the closing event can set CanClose to
            // false, and that veto is what gets returned.
            ParameterBrowserModuleClosingEventArgs args = new ParameterBrowserModuleClosingEventArgs(true);
            this.eventAggregator.GetEvent<ParameterBrowserModuleClosingEvent>().Publish(args);

            return args.CanClose;
        }

        public IDriveParameterSource GetDataSourceAndRegisterNavigation()
        {
            IDriveParameterSource source = null;

            // Only one existing file can be picked; cancelling or closing the dialog gives a
            // result other than true and returns null.
            var dialog = new OpenFileDialog();
            dialog.CheckFileExists = true;
            dialog.Multiselect = false;
            dialog.Filter = this.LocalizationProvider.GetTranslation(ParameterBrowserConstants.OpenDriveParameterFilesFileFilter) + ParameterBrowserConstants.OpenDriveParameterFilesFileExtension;
            bool? result = dialog.ShowDialog();

            if (result != true)
            {
                return null;
            }

            // The cast keeps a null result null, which is checked below; a non-null object of
            // another type would throw here.
            source = (IDriveParameterSource)this.repository.Load(new System.IO.FileInfo(dialog.FileName));
            Action<string, int, int> activateCallback = this.OnFileItemActivated;
            Action<string, int, int> removeCallback = this.OnFileItemRemoved;

            if (source == null)
            {
                return null;
            }

            // The cancel button is hidden and the worker does not support cancellation, so the
            // dialog cannot be cancelled.
            var progressDialog = new ProgressDialog(false, this.LocalizationProvider)
            {
                Description = this.LocalizationProvider.GetTranslation(ParameterBrowserConstants.OpenDriveParameterFilesProcessProgressDescription),
                CancelButtonVisibility = Visibility.Hidden,
                ProgressBarVisibility = Visibility.Visible,
            };
            progressDialog.CreateCustomWindow();

            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerSupportsCancellation = false;

            // DoWork only queues the navigation call with BeginInvoke and ends at once;
            // AddItemToFileDrive then runs later on the dispatcher's thread.
            backgroundWorker.DoWork += delegate (object sender, DoWorkEventArgs args)
            {
                this.dispatcher.BeginInvoke(new Action(delegate
                {
                    this.driveNavigation.AddItemToFileDrive(
                        null,
                        dialog.FileName,
                        activateCallback,
                        removeCallback,
                        this.ModuleName,
                        this.SerializedState);
                }));
            };

            // The progress dialog closes once DoWork returns, and the source is returned without
            // waiting for the worker or the queued call.
            backgroundWorker.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs args)
            {
                progressDialog.CloseCustomWindow();
            };
            backgroundWorker.RunWorkerAsync();

            return source;
        }

        public override void Initialize()
        {
            // The extension is added and this module registered before start-argument files are
            // opened, because OpenParameterSource resolves view models from the same container.
            this.Container.AddNewExtension<ParameterBrowserBootstrapperExtension>();
            this.Container.RegisterInstance<IFileParameterDataSource>(this);
            this.OpenFilesFromStartArguments();

            this.actionWithProgressProvider = this.Container.Resolve<IActionWithProgressProvider>();
            // Registers the set-compare navigation entry, whose callback OpenDataSet opens a drive
            // data set by identifier, channel and drive node.
            this.AddDriveNavigationItem(
                ParameterBrowserConstants.DriveNavigationElementNameForSetCompareWindow,
                ref this.driveNavigationItem,
                this.OpenDataSet);
            this.InitInputBinding();
        }

        public void OpenParameterSource(string filePath, bool isDownloadToDriveBtnVisible)
        {
            // Nothing happens until both the window manager and the container exist.
            if (this.windowManager != null && this.Container != null)
            {
                Guid windowId = this.GetWindowId(filePath);

                // A stored view model is reused only when its view is still active; otherwise a
                // new one is resolved from the container.
                IView existingView = this.viewModels.ContainsKey(windowId) ? this.viewModels[windowId].View as IView : null;

                FileParameterBrowserViewModel viewModel;
                if (existingView != null && existingView.IsActive)
                {
                    // The as-cast gives null when the stored view model is not a file view model,
                    // which reaches the warning below.
                    viewModel = this.viewModels[windowId] as FileParameterBrowserViewModel;
                }
                else
                {
                    viewModel = this.Container.Resolve<FileParameterBrowserViewModel>();
                }

                if (viewModel == null)
                {
                    this.logger.Warn(ParameterBrowserConstants.OpenDriveParameterFileNotFoundAtLocation);
                    return;
                }

                // Initialize runs for reused view models as well as new ones, before the file is
                // read.
                viewModel.Initialize();

                // The window is shown and the navigation item added only when the file opened
                // successfully.
                if (viewModel.OpenFromFile(filePath))
                {
                    this.ShowFileParameterBrowser(viewModel, filePath, isDownloadToDriveBtnVisible);
                    this.driveNavigation.AddItemToFileDrive(
                        null,
                        filePath,
                        this.OnFileItemActivated,
                        this.OnFileItemRemoved,
                        this.ModuleName,
                        viewModel.SerializedState);
                }
            }
        }

        public override void ShutDown()
        {
            // The using block disposes the user-sets manager on every path, including the early
            // return.
            using (IVirtualUserSetsManager virtualUserSetsManager = this.Container.Resolve<IVirtualUserSetsManager>())
            {
                // There is nothing to wait for when no progress provider was resolved or no
                // virtual user set is running.
                if (this.actionWithProgressProvider == null || !virtualUserSetsManager.IsAnyUserSetRunning)
                {
                    return;
                }

                System.Threading.Tasks.Task<bool> closeTask = this.actionWithProgressProvider.ShowProgress(
                    token =>
                    {
                        return virtualUserSetsManager.CloseAllVirtualUserSets();
                    },
                    this.LocalizationProvider.GetTranslation(ParameterBrowserConstants.CloseUserSetsProcessProgressDescription),
                    this.LocalizationProvider.GetTranslation(ParameterBrowserConstants.CloseUserSetsProcessProgressTitle),
                    false,
                    false,
                    false,
                    false);

                // The loop waits on the calling thread, pumping messages every 10 ms so the
                // progress window and queued UI work keep running until the close task ends.
                while (!closeTask.IsCompleted)
                {
                    System.Threading.Thread.Sleep(10);
                    this.pumpMessage.DoEvents();
                }
            }
        }

        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            ParameterBrowserView_V2 paraBrowserView = null;

            ParameterBrowserState state = null;
            try
            {
                // When deserialization throws ClassSerializationException, an error dialog is
                // shown and state stays null.
                state = (ParameterBrowserState)ClassSerializer.Deserialize(serializedState, typeof(ParameterBrowserState));
            }
            catch (ClassSerializationException)
            {
                this.messageWindowService.Show(
                    DialogType.Error,
                    new DialogConfiguration(
                        this.LocalizationProvider.GetTranslation(ParameterBrowserConstants.LoadParameterBrowserErrorCaption),
                        this.LocalizationProvider.GetTranslation(ParameterBrowserConstants.LoadParameterBrowserErrorMessage)));
            }

            // The serializer delegate is set before the null check so the caller holds a valid
            // delegate even when no view is returned.
            serialize = this.GetSerializedState;

            if (state == null)
            {
                return null;
            }

            // A failed OpenFrom for a drive source only marks the view inactive; the view is still
            // returned with its settings applied.
            if (state.DataSourceType == (int)DataSourceType.Drive)
            {
                DriveParameterBrowserViewModel driveViewModel = this.Container.Resolve<DriveParameterBrowserViewModel>();
                driveViewModel.Initialize();
                try
                {
                    driveViewModel.OpenFrom(
                        this.GetWindowId(state.Identifier),
                        state.Identifier,
                        state.Channel,
                        state.DriveNode);
                }
                catch (Exception)
                {
                    ((ViewControl)driveViewModel.ParameterBrowserView).IsActive = false;
                }

                paraBrowserView = (ParameterBrowserView_V2)driveViewModel.ParameterBrowserView;
                paraBrowserView.ChangeDriveVisibility = System.Windows.Visibility.Collapsed;
                paraBrowserView.VisibleColumns = state.VisibleColumns;
                paraBrowserView.ReconnectDataSource = () => driveViewModel.Reload();
                serialize = () => driveViewModel.SerializedState;

                return paraBrowserView;
            }

            // Any data source type other than drive or file returns no view.
            if (state.DataSourceType != (int)DataSourceType.File)
            {
                return null;
            }

            FileParameterBrowserViewModel fileViewModel = this.Container.Resolve<FileParameterBrowserViewModel>();
            fileViewModel.Initialize();
            paraBrowserView = (ParameterBrowserView_V2)fileViewModel.ParameterBrowserView;

            bool isOpened;
            try
            {
                isOpened = fileViewModel.OpenFromFile(state.Identifier);
            }
            catch (Exception)
            {
                isOpened = false;
            }

            // A file that fails to open, or throws while opening, gives an inactive view and a
            // null result.
            if (!isOpened)
            {
                paraBrowserView.IsActive = false;
                return null;
            }

            paraBrowserView.VisibleColumns = state.VisibleColumns;
            paraBrowserView.ChangeDriveVisibility = System.Windows.Visibility.Collapsed;

            // Only files with the drive parameter extension, compared in lower case, get a
            // navigation item and their saved invisibility flag.
            if (this.fileSystem.Path.GetExtension(state.Identifier).ToLowerInvariant() == ParameterBrowserConstants.DriveParameterFileExtension)
            {
                fileViewModel.IsViewInvisible = state.IsViewInvisible;

                this.driveNavigation.AddItemToFileDrive(
                    null,
                    state.Identifier,
                    this.OnFileItemActivated,
                    this.OnFileItemRemoved,
                    this.ModuleName,
                    fileViewModel.SerializedState);
            }

            serialize = () => fileViewModel.SerializedState;
            paraBrowserView.ReconnectDataSource = () => fileViewModel.Reload();

            // An invisible view returns null, but the serializer, reconnect action and navigation
            // item set above stay in place.
            if (state.IsViewInvisible)
            {
                return null;
            }

            return paraBrowserView;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);
            this.UpdateDriveNavigationItemName(ParameterBrowserConstants.DriveNavigationElementNameForSetCompareWindow, ref this.driveNavigationItem);
        }

        /// <summary>
        /// Callback for the set-compare navigation entry; channel and drive node are passed
        /// straight to the view model.
        /// </summary>
        private void OpenDataSet(string identifier, int channel, int driveNode)
        {
            DriveParameterBrowserViewModel viewModel = this.Container.Resolve<DriveParameterBrowserViewModel>();
            viewModel.Initialize();
            Guid windowId = this.GetWindowId(identifier);

            viewModel.OpenFrom(windowId, identifier, channel, driveNode);
            this.ShowDriveParameterBrowser(identifier, viewModel, windowId);
        }

        private void OnWindowClosed(Guid windowId)
        {
        }

        private void OnFileItemActivated(string filePath, int channel, int driveNode)
        {
            // Navigation activation ignores channel and drive node and always shows the
            // download-to-drive button.
            this.OpenParameterSource(filePath, true);
        }

        private void OnFileItemRemoved(string filePath, int channel, int driveNode)
        {
            // CloseFileWindow can throw AbortRemovingDriveNavigationItemException, which
            // propagates to the navigation code that called this callback.
            this.CloseFileWindow(filePath);
        }

        private Guid GetWindowId(string filePath)
        {
            // The id depends only on module name plus path, so the same path always maps to the
            // same window and viewModels entry.
            return Core.Lib.Utils.FactoryInstanceContainer.WindowHelper.GetWindowId(this.ModuleName + filePath);
        }

        private void OpenFilesFromStartArguments()
        {
            if (GlobalInfo.Args.FilesToOpen == null)
            {
                return;
            }

            foreach (FileToOpen file in GlobalInfo.Args.FilesToOpen)
            {
                // Only files associated with drive parameters are handled; the rest are skipped.
                if (file.AssociatedFile != AssociatedFiles.DriveParameters)
                {
                    continue;
                }

                // Each file has its own try block, so one bad path is logged and the loop
                // continues with the next file.
                try
                {
                    string filePath = string.Empty;
                    // A trailing comma is appended so the search below always has one to find.
                    // splitStart is the start of the path whenever the text before the first comma
                    // is not empty.
                    filePath = filePath + file.FilePath.ToString() + ",";

                    int splitStart = 0;
                    int splitEnd = -1;
                    string localFilePath = string.Empty;

                    // A path whose first comma sits at index 0, such as an empty path turned into
                    // ",", gives -1 and opens nothing.
                    splitStart = filePath.IndexOf(",") > 0 ? 0 : -1;
                    if (splitStart >= 0)
                    {
                        // When the folder substring is not found, IndexOf gives -1, so splitEnd
                        // becomes the substring length minus one. Substring can then get a
                        // length past the end and throw, which the catch below logs.
                        splitEnd = filePath.IndexOf(BackupFileOperations.DRIVE_PARAMETERS_FOLDER_SUBSTRING, splitStart);
                        // splitEnd points just past the folder substring; for example, with the
                        // substring found at index 10 and 5 characters long, splitEnd is 15 and
                        // the first 15 characters become localFilePath.
                        splitEnd += BackupFileOperations.DRIVE_PARAMETERS_FOLDER_SUBSTRING.Length;
                    }

                    if (splitEnd > 0)
                    {
                        localFilePath = filePath.Substring(splitStart, splitEnd - splitStart);
                    }

                    if (!string.IsNullOrEmpty(localFilePath))
                    {
                        this.OpenParameterSource(localFilePath, true);
                    }
                }
                catch (Exception exp)
                {
                    this.logger.Error(DriveNavigationConstants.DriveNavigationAddDefaultItemErrorLog + exp.Message);
                }
            }
        }

        private void CloseFileWindow(string filePath)
        {
            // Without a window manager or container, nothing is closed and no exception is thrown.
            if (this.windowManager == null || this.Container == null)
            {
                return;
            }

            Guid windowId = this.GetWindowId(filePath);

            BaseParameterBrowserViewModel viewModel =
                    this.viewModels.ContainsKey(windowId) ? this.viewModels[windowId] : null;
            IViewWithClosing view = viewModel != null ? viewModel.View as IViewWithClosing : null;

            // A view with a CanClose delegate can refuse; refusal throws so the navigation item is
            // not removed.
            if (view != null && view.CanClose != null)
            {
                if (view.CanClose())
                {
                    this.windowManager.CloseWindow(windowId);
                }
                else
                {
                    throw new AbortRemovingDriveNavigationItemException();
                }
            }
            else
            {
                // With no stored view model or no close check, the window is closed
                // unconditionally.
                this.windowManager.CloseWindow(windowId);
            }
        }

        private void InitInputBinding()
        {
            // Alt+P and the View menu entry both run OpenParameterFile through this command.
            this.viewParameterSetUpCommand = new DelegateCommand<object>(this.OpenParameterFile);
            this.viewParameterSetUpCommand.IsActive = true;
            InputBinding viewParaSetUpCmdBinding = new InputBinding(
                this.viewParameterSetUpCommand,
                new KeyGesture(Key.P, ModifierKeys.Alt));

            this.userMenuService.Add(
                ParameterBrowserConstants.UserMenuViewAdvancedParameters,
                ParameterBrowserConstants.UserMenuViewCategoryComponentToolsCategory,
                this.viewParameterSetUpCommand,
                viewParaSetUpCmdBinding,
                MenubarCategory.View,
                null,
                ParameterBrowserConstants.ParameterBrowserInputbindingGroup);
        }

        private void ShowDriveParameterBrowser(string identifier, DriveParameterBrowserViewModel viewModel, Guid windowId)
        {
            ParameterBrowserView_V2 view = (ParameterBrowserView_V2)viewModel.ParameterBrowserView;
            view.ReconnectDataSource = () => viewModel.Reload();
            // The view model is disposed through the callback given to the window manager, and
            // stored under windowId only after activation.
            this.windowManager.Activate(windowId, identifier, this.ModuleName, () => viewModel.SerializedState, () => view, viewModel.Dispose);
            this.viewModels[windowId] = viewModel;
        }

        private void OnAccentColorChanged(Color newAccentColor)
        {
            // The frozen brush is immutable and can be shared across threads; it is passed to
            // every file window activated afterwards.
            this.accentBrush = new System.Windows.Media.SolidColorBrush(newAccentColor);
            if (this.accentBrush.CanFreeze)
            {
                this.accentBrush.Freeze();
            }
        }

        private void ShowFileParameterBrowser(FileParameterBrowserViewModel viewModel, string filePath, bool isDownloadToDriveBtnVisible)
        {
            ParameterBrowserView_V2 view = (ParameterBrowserView_V2)viewModel.ParameterBrowserView;
            view.ReconnectDataSource = () => viewModel.Reload();
            // The window title is the file name without its folder, while the full path is passed
            // for identification.
            string windowTitle = this.fileSystem.Path.GetFileName(filePath);

            this.windowManager.Activate(
                        this.GetWindowId(filePath),
                        windowTitle,
                        filePath,
                        this.ModuleName,
                        () => viewModel.SerializedState,
                        () => view,
                        this.OnWindowClosed,
                        this.accentBrush);

            viewModel.IsDownloadToDriveButtonVisible = isDownloadToDriveBtnVisible;
            viewModel.IsViewInvisible = false;
            // Stored under the same id that OpenParameterSource and CloseFileWindow compute from
            // the path.
            this.viewModels[this.GetWindowId(filePath)] = viewModel;
        }

        private string GetSerializedState()
        {
            return this.SerializedState;
        }

        private void OpenParameterFile(object obj)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.CheckFileExists = true;
            dialog.Multiselect = false;
            // The filter joins localized labels and extension constants into a parameter-files
            // entry followed by an all-files entry.
            dialog.Filter = this.LocalizationProvider.GetTranslation(ParameterBrowserConstants.OpenDriveParameterFilesFileFilter)
                            + ParameterBrowserConstants.OpenDriveParameterFilesFileExtension
                            + this.LocalizationProvider.GetTranslation(ParameterBrowserConstants.OpenDriveParameterFilesFileExtensionSplitSymbol)
                            + ParameterBrowserConstants.OpenDriveParameterFilesFileAnyExtension
                            + this.LocalizationProvider.GetTranslation(ParameterBrowserConstants.OpenAllFilesFileFilter)
                            + ParameterBrowserConstants.OpenAllFilesFileExtension;

            // With the startup arguments active, the dialog starts in their parameter folder only
            // if that folder exists.
            if (GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                string directoryPath = GlobalInfo.Args.ABStartUpArgs.ParameterFileOpenLocation;

                if (this.fileSystem.Directory.Exists(directoryPath))
                {
                    dialog.InitialDirectory = directoryPath;
                }
            }

            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                // The download-to-drive button is shown only for files whose lower-cased extension
                // matches the parameter file extension.
                if (new System.IO.FileInfo(dialog.FileName)
                    .Extension.ToLower() == DriveNavigationConstants.ParameterFileExtension)
                {
                    this.OpenParameterSource(dialog.FileName, true);
                }
                else
                {
                    this.OpenParameterSource(dialog.FileName, false);
                }
            }
        }
    }
}
