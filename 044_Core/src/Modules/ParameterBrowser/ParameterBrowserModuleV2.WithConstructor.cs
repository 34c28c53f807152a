/*
 * Opens parameter files, offline drive packages (.osp) and live drives as parameter browser
 * windows, and restores those windows from saved state. Requests arrive from command-line
 * arguments during Initialize, from the Alt+P open command, from drive navigation callbacks, or
 * through the interfaces this instance registers for itself. Each request resolves a view model
 * from the container, initializes and loads it, then activates a window through the window
 * manager. The window id comes from GetWindowId, and _viewModels maps each id to its view model so
 * later reopen and close requests can find it. Macro fetching reads files from a live drive on a
 * background worker, then parses them into an offline drive on the dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.DriveNavigation;
using Core.Modules.ParameterBrowser.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.ParameterBrowser.Views;
using Core.Services;
using Core.Utils;
using Core.Interfaces;
using Core.Lib.Utils;
using System.ComponentModel;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.DriveNavigation.ViewModel;
using Core.Utils.Interfaces;
using Core.Lib.UserControls.MessageWindowServices;
using System.IO.Abstractions;
using Core.Lib.Threading;
using Microsoft.Win32;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Modules.OfflineModules.OfflineDrive;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using Core.Backup;
using Core.Modules.OfflineModules;
using Core.Modules.ParameterBrowser.UserSets;
using System.Threading.Tasks;
using Core.UserControls.Dialogs;

namespace Core.Modules.ParameterBrowser
{
    /// <summary>
    /// ParameterBrowserModule is used for browsing parameters of a drive connection.
    /// </summary>
    [Module(ModuleName = "ParameterBrowserModuleV2")]
    public partial class ParameterBrowserModuleV2 : BaseModuleWithWindowActivator, IFileParameterDataSource, IOnlineDriveInterface, IParameterBrowserModuleOpenFile
    {
        /// <summary>
        /// Keyed by ids from GetWindowId. Each activation writes its view model here, replacing any
        /// entry with the same id. OpenParameterSource and CloseFileWindow read it.
        /// </summary>
        private readonly Dictionary<Guid, BaseParameterBrowserViewModel> _viewModels = new Dictionary<Guid, BaseParameterBrowserViewModel>();
        private readonly ICustomLogger _logger;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDispatcherProxy _dispatcher;
        private readonly IFileSystem _fileSystem;
        private readonly IRepository _repository;
        private readonly IMessageWindowService _messageWindowService;
        private readonly IPumpMessage _messagePump;
        /// <summary>
        /// Resolved in Initialize. While it is null, ShutDown returns without closing virtual user
        /// sets.
        /// </summary>
        private IActionWithProgressProvider _progressProvider;
        /// <summary>
        /// Command behind the open-parameter-file menu item and its Alt+P gesture; assigned in
        /// RegisterOpenFileMenuItem.
        /// </summary>
        private DelegateCommand<object> _openFileCommand;
        /// <summary>
        /// Tab brush that ActivateFileView passes to the window manager for file windows.
        /// SetTabBrush assigns it; until then it is null.
        /// </summary>
        private SolidColorBrush _tabBrush;
        /// <summary>
        /// Passed by ref to the base helpers that add and rename the navigation entry, so a
        /// language change can update that same entry.
        /// </summary>
        private string _driveNavigationItem;

        /// <summary>
        /// Keeps the injected services in fields. The base class gets the container, localization,
        /// navigation callback, window activator, icon service and the module name.
        /// </summary>
        public ParameterBrowserModuleV2(IUnityContainer container, ILocalizationProvider localizationProvider,
            IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
            IIconService iconService, ICustomLogger logger, IEventAggregator eventAggregator, IDispatcherProxy dispatcher,
            IFileSystem fileSystem, IRepository repository, IMessageWindowService messageWindowService, IPumpMessage messagePump)
            : base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator, iconService, "ParameterBrowserModuleV2")
        {
            _logger = logger;
            _eventAggregator = eventAggregator;
            _dispatcher = dispatcher;
            _fileSystem = fileSystem;
            _repository = repository;
            _messageWindowService = messageWindowService;
            _messagePump = messagePump;
        }

        // The window manager, the menu bar and the OPC server are registered by their modules when
        // those are initialized, so they are looked up when used.
        private IWindowManager _windowManager => Container.Resolve<IWindowManager>();

        private IMenuBar _menubar => Container.Resolve<IMenuBar>();

        private IServer _server => Container.Resolve<IServer>();

        #region Public Functions

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanClose()
        {
            // The args start out allowing the close. Subscribers can veto it on this shared object
            // during Publish, and its value after Publish is returned.
            var closingEventArgs = new ParameterBrowserModuleClosingEventArgs(true);

            _eventAggregator.GetEvent<ParameterBrowserModuleClosingEvent>().Publish(closingEventArgs);

            return closingEventArgs.CanClose;
        }

        /// <summary>
        /// Lets the user pick a single .xml, .dsp or .osp file and returns its parameter source, or
        /// null when the dialog is cancelled or no source is produced. Supported offline packages
        /// become an offline drive on the shared offline drive server; all other files load through
        /// the repository. In both cases the file is added to the drive navigation's file drive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDriveParameterSource GetDataSourceAndRegisterNavigation()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = LocalizationProvider.GetTranslation(Translation.ParameterBrowserOpenFileModuleDialogFilter) + " (*.xml;*.dsp;*.osp" + "|*.xml;*.dsp;*.osp";

            if (openFileDialog.ShowDialog() != true)
            {
                return null;
            }

            IDriveParameterSource dataSource = null;
            Action<string, int, int> activateCallback;
            Action<string, int, int> removeCallback;

            OfflineDriveItemRef offlineRef = new OfflineDriveItemRef();

            MemoryStream langFile;
            MemoryStream paraFile;

            // For a supported package, this fills offlineRef and hands out the package's language
            // and parameter streams, which CreateOfflineDrive then uses.
            if (OfflineDriveHelper.IsOfflineDriveSupported(openFileDialog.FileName, ref offlineRef, out langFile, out paraFile))
            {
                OfflineDriveServer server = (OfflineDriveServer)OfflineDriveSelector.Instance.Server;
                IOpcDrive offlineDrive = server.CreateOfflineDrive(openFileDialog.FileName, openFileDialog.FileName, offlineRef, langFile, paraFile);

                if (offlineDrive != null)
                {
                    dataSource = offlineDrive.GetParameterSource();
                }

                // Activating a snapshot item rebuilds its offline drive through
                // OnSnapshotItemActivated. Both kinds of file share OnFileItemRemoved.
                activateCallback = new Action<string, int, int>(OnSnapshotItemActivated);
                removeCallback = new Action<string, int, int>(OnFileItemRemoved);
            }
            else
            {
                // The direct cast throws InvalidCastException if the repository returns an object
                // that is not an IDriveParameterSource.
                dataSource = (IDriveParameterSource)_repository.Load(new FileInfo(openFileDialog.FileName));

                activateCallback = new Action<string, int, int>(OnFileItemActivated);
                removeCallback = new Action<string, int, int>(OnFileItemRemoved);
            }

            // A package whose offline drive could not be created also ends here, before any
            // navigation item or progress dialog exists.
            if (dataSource == null)
            {
                return null;
            }

            ProgressDialog progressDialog = new ProgressDialog(false, LocalizationProvider);

            progressDialog.Description = LocalizationProvider.GetTranslation(Translation.LoadingSnapshotFileMessage);
            progressDialog.CancelButtonVisibility = Visibility.Hidden; // Remove Cancel button
            progressDialog.ProgressBarVisibility = Visibility.Visible; // Enable Progress Bar

            progressDialog.CreateCustomWindow();

            // DoWork only queues the navigation registration onto the dispatcher with BeginInvoke,
            // because the navigation tree belongs to the UI thread. The worker completes once the
            // call is queued, and the completion handler then closes the dialog.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = false;
            worker.DoWork += (sender, args) =>
            {
                _dispatcher.BeginInvoke(new Action(() =>
                {
                    driveNavigationRegisterCallback.AddItemToFileDrive(openFileDialog.FileName, openFileDialog.FileName, activateCallback, removeCallback, ModuleName, SerializedState);
                }), new object[0]);
            };
            worker.RunWorkerCompleted += (sender, args) =>
            {
                progressDialog.CloseCustomWindow();
            };
            worker.RunWorkerAsync();

            // The source is returned at once; the navigation item is added later, when the
            // dispatcher runs the queued call.
            return dataSource;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialize()
        {
            // The extension is added and this instance is registered under its three interfaces
            // before anything resolves them. After that, files named in the command-line arguments
            // are opened. This happens before _progressProvider, the navigation entry and the menu
            // command are set up.
            Container.AddNewExtension<ParameterBrowserBootstrapperExtension>();

            Container.RegisterInstance<IFileParameterDataSource>(this);
            Container.RegisterInstance<IOnlineDriveInterface>(this);
            Container.RegisterInstance<IParameterBrowserModuleOpenFile>(this);

            OpenFilesFromArguments();

            _progressProvider = Container.Resolve<IActionWithProgressProvider>();

            // Selecting this navigation entry calls OpenDriveParameterBrowser with the chosen
            // drive's name, channel and node.
            AddDriveNavigationItem(Translation.DriveNavigationBrowser, ref _driveNavigationItem, new Action<string, int, int>(OpenDriveParameterBrowser));

            RegisterOpenFileMenuItem();
        }

        /// <summary>
        /// Open a new offline file as the parameter source of a new parameter browser view
        /// </summary>
        /// <param name="filePath">The path to the file to open</param>
        /// <param name="isDownloadToDriveBtnVisible">If the Download to drive button should be visible or not</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenParameterSource(string filePath, bool isDownloadToDriveBtnVisible)
        {
            // _windowManager is resolved from the container on each access, so this checks that
            // the window manager's module has registered it.
            if (_windowManager == null || Container == null)
            {
                return;
            }

            // The same path always produces the same id, so reopening a file targets its existing
            // window.
            Guid windowId = GetWindowId(filePath);

            bool isActive = false;

            // The stored view model is reused only while its view is active; otherwise a fresh one
            // is resolved, and ActivateFileView replaces the entry. If the stored model is not a
            // FileParameterBrowserViewModel, the as-cast yields null and the method logs a warning
            // and stops.
            if (_viewModels.ContainsKey(windowId))
            {
                IView existingView = _viewModels[windowId].View as IView;
                isActive = existingView != null && existingView.IsActive;
            }

            FileParameterBrowserViewModel fileParameterBrowserViewModel = isActive
                ? _viewModels[windowId] as FileParameterBrowserViewModel
                : Container.Resolve<FileParameterBrowserViewModel>();

            if (fileParameterBrowserViewModel == null)
            {
                _logger.Warn(Core.Properties.Resources.LogModuleParameterBrowser_FileViewModelNotAvailable);
                return;
            }

            // A reused view model is also initialized again before the file is reloaded into it.
            fileParameterBrowserViewModel.Initialize();

            // When the file fails to open, no window is activated and no navigation item is added.
            if (!fileParameterBrowserViewModel.OpenFromFile(filePath))
            {
                return;
            }

            ActivateFileView(fileParameterBrowserViewModel, filePath, isDownloadToDriveBtnVisible);

            // The navigation item stores the view model's serialized state. Activating it reopens
            // the file through OnFileItemActivated with the download button shown; removing it
            // goes through CloseFileWindow.
            driveNavigationRegisterCallback.AddItemToFileDrive(filePath, filePath, new Action<string, int, int>(OnFileItemActivated), new Action<string, int, int>(OnFileItemRemoved), ModuleName, fileParameterBrowserViewModel.SerializedState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShutDown()
        {
            // The manager is resolved before the try, so a failed resolve skips the finally block.
            // Once it is resolved, it is disposed on every path, including both early returns.
            var virtualUserSetsManager = Container.Resolve<IVirtualUserSetsManager>();

            try
            {
                if (_progressProvider == null)
                {
                    return;
                }

                if (!virtualUserSetsManager.IsAnyUserSetRunning)
                {
                    return;
                }

                Task<bool> closingTask = _progressProvider.ShowProgress<bool>(
                    token => virtualUserSetsManager.CloseAllVirtualUserSets(),
                    LocalizationProvider.GetTranslation(Translation.ClosingVirtualUserSetsInProgress),
                    LocalizationProvider.GetTranslation(Translation.ClosingVirtualUserSetsInProgressDescription),
                    false, false, false, false);

                // The shutdown thread waits here. Each 10 ms sleep is followed by a message pump,
                // so queued window messages such as those of the progress dialog are processed
                // until the closing task completes.
                while (!closingTask.IsCompleted)
                {
                    Thread.Sleep(10);

                    _messagePump.DoEvents();
                }
            }
            finally
            {
                if (virtualUserSetsManager != null)
                {
                    virtualUserSetsManager.Dispose();
                }
            }
        }

        /// <summary>
        /// Rebuilds a window from a serialized ParameterBrowserState. DataSourceType 0 takes the
        /// drive path and 1 the file path. Any other value, or state that fails to deserialize,
        /// returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            ParameterBrowserState state = null;

            try
            {
                state = (ParameterBrowserState)ClassSerializer.Deserialize(serializedState, typeof(ParameterBrowserState));
            }
            catch (ClassSerializationException)
            {
                // A deserialization failure shows an error dialog and leaves state null, so the
                // method returns null once serialize has been set.
                _messageWindowService.Show(DialogType.Failed, new DialogConfiguration(LocalizationProvider.GetTranslation(Translation.Error), LocalizationProvider.GetTranslation(Translation.ErrorLoadParameterbrowser), new Guid("19d604c3-e936-59ef-8b9f-c933bc69f6a8"), MessageBoxButton.OK, null, null, ContentDisplayMethod.TaskResults), (System.Collections.Generic.IList<TaskResult>)null, null);
            }

            // serialize is set before the null check, so the caller always gets a serializer even
            // when no view comes back. The drive and file paths later point it at their view
            // model.
            serialize = new Func<string>(GetSerializedState);

            if (state == null)
            {
                return null;
            }

            if (state.DataSourceType == 0)
            {
                DriveParameterBrowserViewModel driveViewModel = null;

                // A drive that has a matching offline file gets the macro-capable view model. The
                // null check below also covers a resolve that returns null.
                if (HasOfflineFileForDrive(state.Channel, state.DriveNode))
                {
                    driveViewModel = Container.Resolve<DriveWithMacrosParameterBrowserViewModel>();
                }

                if (driveViewModel == null)
                {
                    driveViewModel = Container.Resolve<DriveParameterBrowserViewModel>();
                }

                driveViewModel.Initialize();

                // If reconnecting to the drive throws, the view is marked inactive but still
                // returned, so the window is restored without a live connection.
                try
                {
                    driveViewModel.OpenFrom(GetWindowId(state.Identifier), state.Identifier, state.Channel, state.DriveNode);
                }
                catch (Exception)
                {
                    ((ParameterBrowserView_V2)driveViewModel.ParameterBrowserView).IsActive = false;
                }

                var driveView = (ParameterBrowserView_V2)driveViewModel.ParameterBrowserView;
                driveView.ChangeDriveVisibility = Visibility.Collapsed;
                driveView.VisibleColumns = state.VisibleColumns;
                driveView.ReconnectDataSource = () => driveViewModel.Reload();

                // From here on, saving captures the drive view model's current state rather than
                // the module's state.
                serialize = () => driveViewModel.SerializedState;

                return driveView;
            }

            if (state.DataSourceType != 1)
            {
                return null;
            }

            var fileViewModel = Container.Resolve<FileParameterBrowserViewModel>();
            fileViewModel.Initialize();

            var fileView = (ParameterBrowserView_V2)fileViewModel.ParameterBrowserView;

            bool fileOpened;

            // Any exception while reopening the file counts as a failure. The view is then marked
            // inactive and no window is restored.
            try
            {
                fileOpened = fileViewModel.OpenFromFile(state.Identifier);
            }
            catch (Exception)
            {
                fileOpened = false;
            }

            if (!fileOpened)
            {
                fileView.IsActive = false;
                return null;
            }

            fileView.VisibleColumns = state.VisibleColumns;
            fileView.ChangeDriveVisibility = Visibility.Collapsed;

            // Only .dsp files, compared case-insensitively, copy the invisible flag into the view
            // model and are registered again in the drive navigation.
            if (_fileSystem.Path.GetExtension(state.Identifier).ToLowerInvariant() == ".dsp")
            {
                fileViewModel.IsViewInvisible = state.IsViewInvisible;

                driveNavigationRegisterCallback.AddItemToFileDrive(state.Identifier, state.Identifier, new Action<string, int, int>(OnFileItemActivated), new Action<string, int, int>(OnFileItemRemoved), ModuleName, fileViewModel.SerializedState);
            }

            serialize = () => fileViewModel.SerializedState;

            fileView.ReconnectDataSource = () => fileViewModel.Reload();

            // When saved as invisible, the view model and serializer are still set up but no view
            // is returned. A .dsp file saved this way therefore appears only as a navigation item.
            if (state.IsViewInvisible)
            {
                return null;
            }

            return fileView;
        }

        #region MacroIntegration

        /// <summary>
        /// Parses the source's address into a channel and node, looks up the live drive at that
        /// address on the server, and asks the offline drive server for the matching offline drive
        /// name. Throws DriveNotAvailableException when no drive is found there. Returns an empty
        /// string when no offline server is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetOfflineDriveNameForDrive(IDriveParameterSource drive)
        {
            OpcAddress address = new OpcAddress(drive.DriveProperties.Address);
            IOpcDrive real = _server.GetDrive(address.Channel, address.Node) as IOpcDrive;
            String driveName = String.Empty;

            if (real == null)
            {
                throw new DriveNotAvailableException(address.Channel, address.Node, Core.Properties.Resources.LogModuleParameterBrowser_DriveNotAvailable);
            }

            OfflineDriveServer server = (OfflineDriveServer)OfflineDriveSelector.Instance.Server;

            if (server != null)
            {
                driveName = server.GetOfflineDriveName(real);
            }

            return driveName;
        }

        /// <summary>
        /// Rejects file sources with an error box. For a drive or offline drive, a background
        /// worker finds the offline file matching the drive's family, software and loading package
        /// versions. It then loads every parameter group and reads the macro and language files
        /// from the drive. The completion handler, on the dispatcher, gets or creates an offline
        /// drive named after WindowName. It parses the macro into that drive and passes the drive's
        /// parameter sets to OnMacroFetchCallback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitiateMacroFetch(DriveMacroInitiationParams macroinitparam)
        {
            IDriveParameterSource drivesource = macroinitparam.DriveSource;
            List<IUserParameterSet> macros = null;
            OpcAddress address = new OpcAddress(drivesource.DriveProperties.Address);

            if (drivesource.DriveProperties.SourceType != DataSourceType.Drive && drivesource.DriveProperties.SourceType != DataSourceType.OfflineDrive)
            {
                MessageBox.Show(LocalizationProvider.GetTranslation(Translation.FileSourceMacroFetch), LocalizationProvider.GetTranslation(Translation.Error), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            DriveProperties driveProperties = drivesource.DriveProperties;
            // These locals are captured by both lambdas. DoWork writes them, and
            // RunWorkerCompleted, which runs after DoWork finishes, reads them.
            MemoryStream msMacro = null;
            OfflineDriveItemRef driveRef = null;
            byte[] langFile = null;

            ProgressDialog progressDialog = new ProgressDialog(false, LocalizationProvider);

            progressDialog.Description = Environment.NewLine + LocalizationProvider.GetTranslation(Translation.ProgressDialogFetchingMacros);
            progressDialog.CancelButtonVisibility = Visibility.Hidden; // Remove Cancel button
            progressDialog.ProgressBarVisibility = Visibility.Visible; // Enable Progress Bar

            progressDialog.CreateCustomWindow();

            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = false;

            worker.DoWork += (sender, args) =>
            {
                try
                {
                    OfflineDriveItemRef itemRef = new OfflineDriveItemRef();
                    itemRef.Family = new Core.Utils.CompareItem() { version = driveProperties.ProductFamily };
                    itemRef.Software = new Core.Utils.CompareItem() { version = driveProperties.SystemSoftwareVersion };
                    itemRef.Variant = new Core.Utils.CompareItem() { version = driveProperties.LoadingPackageVersion };
                    // driveRef is assigned before the lookup below. So when the lookup returns
                    // early, the completion handler still runs its drive step, with FileRef unset
                    // and no macro or language data.
                    driveRef = itemRef;

                    // The selector container is initialized before searching it;
                    // HasOfflineFileForDrive does the same.
                    OfflineDriveSelector.Instance.InitalizeContainer();

                    string offlineFile = OfflineDriveSelector.Instance.FindOfflineFileRef(driveRef.Family.version, driveRef.Software.version, driveRef.Variant.version);

                    if (string.IsNullOrEmpty(offlineFile))
                    {
                        MessageBox.Show(Core.Properties.Resources.MessageNoOfflineFileForDrive);
                        return;
                    }

                    driveRef.FileRef = offlineFile;

                    // Every group's parameters are loaded before the files are read. The cancel
                    // result is not used, since this worker has cancellation turned off.
                    LoadAllGroups(worker, drivesource);

                    msMacro = ReadMacroFile(address.Channel, address.Node);
                    langFile = ReadFieldBusLanguageFile(address.Channel, address.Node);
                }
                catch (Exception ex)
                {
                    // A failure is only logged; the completion handler still runs with whatever
                    // was read before the exception.
                    _logger.Error(Core.Properties.Resources.LogModuleParameterBrowser_FetchMacrosCausesError + ex.Message);
                }
            };

            worker.RunWorkerCompleted += (sender, args) =>
            {
                // Invoke runs the completion on the dispatcher thread, where the message boxes,
                // the offline drive server calls and the dialog close take place.
                _dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        OfflineDriveServer server = (OfflineDriveServer)OfflineDriveSelector.Instance.Server;

                        if (server != null && driveRef != null)
                        {
                            string driveName = macroinitparam.WindowName;

                            // An offline drive already registered under the window name is reused;
                            // one is created from driveRef only when none exists.
                            IOpcDrive onlineDrive = server.GetDrive(driveName);

                            if (onlineDrive == null)
                            {
                                onlineDrive = server.CreateOfflineDrive(driveName, driveRef);
                            }

                            if (onlineDrive == null)
                            {
                                MessageBox.Show(LocalizationProvider.GetTranslation(Translation.FetchMacrosNoDriveName), LocalizationProvider.GetTranslation(Translation.Error), MessageBoxButton.OK, MessageBoxImage.Hand);
                                progressDialog.CloseCustomWindow();
                                return;
                            }

                            // Only an OfflineDriveX80 whose parameter source is an
                            // OfflineDriveParameterSourceX80 is parsed. For any other drive the
                            // callback is not called, and the dialog simply closes.
                            OfflineDriveX80 offlinedrive = onlineDrive as OfflineDriveX80;

                            if (offlinedrive != null)
                            {
                                OfflineDriveParameterSourceX80 offlinedrivepsrc = onlineDrive.GetParameterSource() as OfflineDriveParameterSourceX80;

                                if (offlinedrivepsrc != null)
                                {
                                    server.ParseMacro(msMacro, langFile, offlinedrive, drivesource);

                                    macros = offlinedrivepsrc.GetAllParameterSets();

                                    var callback = macroinitparam.OnMacroFetchCallback;

                                    if (callback != null)
                                    {
                                        callback(macroinitparam, macros);
                                    }
                                }
                            }
                        }

                        // Every path through this handler closes the dialog, whether the server or
                        // driveRef is missing, no drive is found, parsing succeeds, or an
                        // exception is caught.
                        progressDialog.CloseCustomWindow();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(LocalizationProvider.GetTranslation(Translation.FetchMacrosInvalidMacroText), LocalizationProvider.GetTranslation(Translation.Error), MessageBoxButton.OK, MessageBoxImage.Hand);
                        _logger.Error(Core.Properties.Resources.LogModuleParameterBrowser_ParseMacrosCausesError + ex.Message);
                        progressDialog.CloseCustomWindow();
                    }
                }));
            };

            worker.RunWorkerAsync();
        }
        #endregion

        /// <summary>
        /// Only paths ending in ".osp", compared case-sensitively, are tried. Returns true once a
        /// supported package has been handed to OpenFromOfflineDrivePath, even if that method then
        /// returns without opening a window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OpenOfflineFile(string filepath)
        {
            bool retValue = false;

            if (filepath.EndsWith(".osp"))
            {
                OfflineDriveItemRef offlineRef = new OfflineDriveItemRef();

                MemoryStream langFile;
                MemoryStream paraFile;

                if (OfflineDriveHelper.IsOfflineDriveSupported(filepath, ref offlineRef, out langFile, out paraFile))
                {
                    this.OpenFromOfflineDrivePath(filepath, offlineRef, true, langFile, paraFile);
                    retValue = true;
                }
            }

            return retValue;
        }

        #endregion

        #region Protected Functions

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// After the base class handles the change, the navigation entry kept in
        /// _driveNavigationItem is renamed with the translation for the new language.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);

            UpdateDriveNavigationItemName(Translation.DriveNavigationBrowser, ref _driveNavigationItem);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Navigation callback for a live drive. It picks the view model the same way StartUp does.
        /// Unlike StartUp, it does not catch an exception thrown by OpenFrom.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenDriveParameterBrowser(string name, int channel, int node)
        {
            DriveParameterBrowserViewModel viewModel = null;

            if (HasOfflineFileForDrive(channel, node))
            {
                viewModel = Container.Resolve<DriveWithMacrosParameterBrowserViewModel>();
            }

            if (viewModel == null)
            {
                viewModel = Container.Resolve<DriveParameterBrowserViewModel>();
            }

            viewModel.Initialize();

            Guid windowId = GetWindowId(name);

            viewModel.OpenFrom(windowId, name, channel, node);

            ActivateDriveView(name, viewModel, windowId);
        }

        /// <summary>
        /// Close callback for file and offline windows. It is empty, so closing such a window does
        /// not remove its _viewModels entry through this callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindowClosed(Guid windowId)
        {
        }

        /// <summary>
        /// Reopens a file chosen in the navigation with the download button shown; channel and node
        /// play no part for files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFileItemActivated(String filePath, Int32 channel, Int32 node)
        {
            this.OpenParameterSource(filePath, true);
        }

        /// <summary>
        /// CloseFileWindow may throw AbortRemovingDriveNavigationItemException when the view
        /// refuses to close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFileItemRemoved(String filePath, Int32 channel, Int32 node)
        {
            this.CloseFileWindow(filePath);
        }

        /// <summary>
        /// The key is the module name followed by the path or drive name. With module name M and
        /// path C:\a.xml, the key is "MC:\a.xml", so the id depends on both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Guid GetWindowId(String name)
        {
            return FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + name);
        }

        /// <summary>
        /// Called from Initialize. Only arguments marked as parameter files are opened. Supported
        /// offline packages become offline drive windows; any other file goes through
        /// OpenParameterSource with the download button shown. A failure on one file is logged, and
        /// the loop moves on to the next.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenFilesFromArguments()
        {
            if (GlobalInfo.Args.FilesToOpen == null)
            {
                return;
            }

            FileToOpen[] files = GlobalInfo.Args.FilesToOpen;

            for (var i = 0; i < files.Length; i++)
            {
                var file = files[i];

                if (file.AssociatedFile != AssociatedFiles.ParameterFile)
                {
                    continue;
                }

                try
                {
                    // Concatenating with the empty string turns a null FilePath into "", which is
                    // skipped below.
                    var text = string.Empty + file.FilePath;

                    // The argument parser hands over the path of an existing file, so the whole
                    // argument is the path, whether it is an offline drive package or not.
                    var filepath = text;

                    if (string.IsNullOrEmpty(filepath))
                    {
                        continue;
                    }

                    OfflineDriveItemRef offlineRef = new OfflineDriveItemRef();

                    MemoryStream langFile;
                    MemoryStream paraFile;

                    if (OfflineDriveHelper.IsOfflineDriveSupported(filepath, ref offlineRef, out langFile, out paraFile))
                    {
                        this.OpenFromOfflineDrivePath(filepath, offlineRef, true, langFile, paraFile);
                    }
                    else
                    {
                        this.OpenParameterSource(filepath, true);
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(Core.Properties.Resources.LogModuleParameterBrowser_OpenFromArgumentsCausesError + e.Message);
                }
            }
        }

        /// <summary>
        /// When a view model is known for the path, its view's CanClose delegate is asked first. A
        /// refusal throws AbortRemovingDriveNavigationItemException before the window is closed.
        /// With no known view model, the window is closed unconditionally.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseFileWindow(string filePath)
        {
            if (_windowManager == null || Container == null)
            {
                return;
            }

            Guid windowId = GetWindowId(filePath);

            BaseParameterBrowserViewModel viewModel = _viewModels.ContainsKey(windowId) ? _viewModels[windowId] : null;

            if (viewModel != null)
            {
                IViewWithClosing view = viewModel.View as IViewWithClosing;

                if (view != null && view.CanClose != null && !view.CanClose())
                {
                    throw new AbortRemovingDriveNavigationItemException();
                }
            }

            _windowManager.CloseWindow(windowId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterOpenFileMenuItem()
        {
            // The command is created active and stored in _openFileCommand before the menu bar
            // adds it to the File category, bound to Alt+P.
            var command = new DelegateCommand<object>(new Action<object>(OnOpenFile));
            command.IsActive = true;
            _openFileCommand = command;

            var inputBinding = new InputBinding(_openFileCommand, new KeyGesture(Key.P, ModifierKeys.Alt));

            _menubar.Add(MenubarItemIds.OpenParameterFile, Translation.MenubarOpenParameterFile, _openFileCommand, inputBinding, MenubarCategory.File, null, Translation.MenubarOpenParameterFileToolTip);
        }

        /// <summary>
        /// The drive name becomes the window title, and viewModel.Dispose is the close callback,
        /// whereas file windows pass OnWindowClosed. The reconnect delegate reloads this same view
        /// model.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateDriveView(string name, DriveParameterBrowserViewModel viewModel, Guid windowId)
        {
            var view = (ParameterBrowserView_V2)viewModel.ParameterBrowserView;
            view.ReconnectDataSource = () => viewModel.Reload();

            _windowManager.Activate(windowId, name, ModuleName, new Func<string>(() => viewModel.SerializedState), new Func<IView>(() => view), new Action<Guid>(viewModel.Dispose));

            _viewModels[windowId] = viewModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTabBrush(Color color)
        {
            // A frozen brush cannot be changed afterwards and, as a WPF Freezable, can be used
            // from threads other than the one that created it.
            this._tabBrush = new SolidColorBrush(color);

            if (this._tabBrush.CanFreeze)
            {
                this._tabBrush.Freeze();
            }
        }

        /// <summary>
        /// The window title is the file name without its directory, and the full path is passed
        /// alongside it. Button visibility comes from the caller: the open command hides it for
        /// .xml and .dsp files, while the navigation and argument paths show it. The view model
        /// replaces any earlier entry stored under the same id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateFileView(FileParameterBrowserViewModel viewModel, string filePath, bool isDownloadToDriveBtnVisible)
        {
            var view = (ParameterBrowserView_V2)viewModel.ParameterBrowserView;
            view.ReconnectDataSource = () => viewModel.Reload();

            string name = _fileSystem.Path.GetFileName(filePath);

            _windowManager.Activate(GetWindowId(filePath), name, filePath, ModuleName, new Func<string>(() => viewModel.SerializedState), new Func<IView>(() => view), new Action<Guid>(OnWindowClosed), _tabBrush);

            viewModel.IsDownloadToDriveButtonVisible = isDownloadToDriveBtnVisible;
            viewModel.IsViewInvisible = false;

            _viewModels[GetWindowId(filePath)] = viewModel;
        }

        /// <summary>
        /// Returns a stream over the file only when ReadFile reports 0. Any other status gives
        /// null, which the macro fetch later passes to ParseMacro.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MemoryStream ReadMacroFile(int channel, int node)
        {
            MemoryStream fileStream = null;
            byte[] file;

            if (_server.ReadFile(channel, node, "", DefaultPaths.MacroFileFieldBusLanguage, out file) == 0)
            {
                fileStream = new MemoryStream(file);
            }

            return fileStream;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] ReadFieldBusLanguageFile(int channel, int node)
        {
            byte[] file;

            // The status is not checked; the result is whatever ReadFile placed in the out
            // parameter.
            _server.ReadFile(channel, node, "", DefaultPaths.FieldBusLanguageFile, out file);

            return file;
        }

        /// <summary>
        /// True when a live drive with properties exists at the channel and node, and the offline
        /// container holds a file matching its family, software and loading package versions. With
        /// no drive, or no properties, the result is false and the container is not touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasOfflineFileForDrive(int channel, int node)
        {
            bool retVal = false;

            IOpcDrive onlineDrive = _server.GetDrive(channel, node) as IOpcDrive;

            if (onlineDrive == null || onlineDrive.Properties == null)
            {
                return retVal;
            }

            OfflineDriveItemRef offlineRef = new OfflineDriveItemRef();

            offlineRef.Family = new Core.Utils.CompareItem() { version = onlineDrive.Properties.ProductFamily };
            offlineRef.Software = new Core.Utils.CompareItem() { version = onlineDrive.Properties.SystemSoftwareVersion };
            offlineRef.Variant = new Core.Utils.CompareItem() { version = onlineDrive.Properties.LoadingPackageVersion };

            OfflineDriveSelector.Instance.InitalizeContainer();

            string validOfflineFile = OfflineDriveSelector.Instance.FindOfflineFileRef(offlineRef.Family.version, offlineRef.Software.version, offlineRef.Variant.version);

            if (!String.IsNullOrEmpty(validOfflineFile))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Loads each group's parameters in list order, passing false, and checks for cancellation
        /// after each group. Returns true when cancelled, and false once all groups are loaded or
        /// when the list is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean LoadAllGroups(BackgroundWorker worker, IDriveParameterSource source)
        {
            _logger.Debug(Core.Properties.Resources.LogModuleParameterBrowser_LoadingAllGroups);
            foreach (IDriveParameterGroup group in source.GroupList)
            {
                group.LoadParameters(false);
                if (worker.CancellationPending)
                {
                    return true;
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSnapshotItemActivated(String filePath, Int32 channel, Int32 node)
        {
            // Add snapshot file into drive navigation with offline drive.
            // filePath: Full path name of the selected snapshot file.

            string description = LocalizationProvider.GetTranslation(Translation.LoadingSnapshotFileMessage);

            // The package is opened on this thread between showing and closing the dialog. The
            // dialog is closed through the dispatcher, and it also closes when the file is not a
            // supported package.
            ProgressDialog progressDialog = new ProgressDialog(true, LocalizationProvider);

            progressDialog.Description = description;
            progressDialog.CancelButtonVisibility = Visibility.Hidden; // Remove Cancel button
            progressDialog.ProgressBarVisibility = Visibility.Visible; // Enable Progress Bar

            progressDialog.CreateCustomWindow();

            OfflineDriveItemRef offlineRef = new OfflineDriveItemRef();

            MemoryStream langFile;
            MemoryStream paraFile;

            if (OfflineDriveHelper.IsOfflineDriveSupported(filePath, ref offlineRef, out langFile, out paraFile))
            {
                this.OpenFromOfflineDrivePath(filePath, offlineRef, true, langFile, paraFile);
            }

            if (progressDialog != null)
            {
                _dispatcher.Invoke(new Action(() =>
                {
                    progressDialog.Close();
                }));
            }
        }

        /// <summary>
        /// Registers an offline drive under a name built from offlineRef and loads its parameter
        /// source into a new offline view model. Values and macros from paraFile and langFile are
        /// applied, then a dark green tab keyed by the drive's original file name is opened. It
        /// returns without a window when the drive, its parameter source or the view model is
        /// missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenFromOfflineDrivePath(String filePath, OfflineDriveItemRef offlineRef, bool isDownloadToDriveBtnVisible, MemoryStream langFile, MemoryStream paraFile)
        {
            String name = OfflineDriveHelper.OfflineDriveRegisterName(offlineRef);

            OfflineDriveX80 offlineDrive = ((OfflineDriveServer)OfflineDriveSelector.Instance.Server).AddDrive(offlineRef, name, false) as OfflineDriveX80;

            if (offlineDrive == null || offlineDrive.ParameterSource == null)
            {
                return;
            }

            OfflineParameterBrowserViewModel offlineParamBrowser = Container.Resolve<OfflineParameterBrowserViewModel>();

            if (offlineParamBrowser == null)
            {
                return;
            }

            offlineParamBrowser.Initialize();
            // LoadOfflineDrive returns the view model used from here on, and the cast throws if it
            // is not an OfflineParameterBrowserViewModel.
            offlineParamBrowser = (OfflineParameterBrowserViewModel)offlineParamBrowser.LoadOfflineDrive(offlineDrive.ParameterSource);

            List<BackupFileItem> backupItems = Container.Resolve<IBackupFileItemsReader>().ReadFromBinaryStream(paraFile);
            byte[] macroText = null;

            // The first backup item with group id 4 and command id 4 supplies the macro text. When
            // none matches, macroText stays null and is passed on as null.
            foreach (BackupFileItem item in backupItems)
            {
                if (item.GroupId == 4 && item.CommandId == 4)
                {
                    macroText = item.Content;
                    break;
                }
            }

            // A failed value update is logged, but the window is still opened.
            if (!offlineParamBrowser.UpdateValues(paraFile))
            {
                _logger.Error(Core.Properties.Resources.LogModuleParameterBrowser_UpdateOfflineValuesFailed);
            }

            offlineParamBrowser.ParseMacroUFF(langFile, macroText);
            offlineParamBrowser.OpenedFileRef = filePath;

            IDriveParameterSource parameterSource = offlineDrive.GetParameterSource();

            // The flag is set only when the drive's source is an OfflineDriveParameterSourceX80.
            if (parameterSource is OfflineDriveParameterSourceX80 offlineParameterSource)
            {
                offlineParameterSource.IsMacroChangesDownloaded = true;
            }

            offlineDrive.updateFieldBusLang();
            offlineDrive.updateMacroText(macroText);

            IView view = (IView)offlineParamBrowser.View;

            SolidColorBrush brush = new SolidColorBrush(Brushes.DarkGreen.Color);

            if (brush.CanFreeze)
            {
                brush.Freeze();
            }

            String driveName = offlineDrive.Properties.OrginalFileName;
            String displayName = String.Empty;

            // The display name is the text after the last backslash: "C:\data\drive.osp" gives
            // "drive.osp". A path without a backslash, one ending in a backslash, or one whose
            // only backslash is at index 0 shows the whole path.
            int num = filePath.LastIndexOf('\\');

            if (num > 0 && num < filePath.Length - 1)
            {
                displayName = filePath.Substring(num + 1);
            }
            else
            {
                displayName = filePath;
            }

            // The window id comes from the drive's original file name, not from filePath.
            Guid windowId = GetWindowId(driveName);

            _windowManager.Activate(windowId, displayName, filePath, ModuleName, new Func<string>(() => offlineParamBrowser.SerializedState), new Func<IView>(() => view), new Action<Guid>(OnWindowClosed), brush);

            offlineParamBrowser.IsDownloadToDriveButtonVisible = true;
            offlineParamBrowser.IsViewInvisible = false;

            // Activating this navigation item rebuilds the offline drive from the file through
            // OnSnapshotItemActivated.
            driveNavigationRegisterCallback.AddItemToFileDrive(filePath, filePath, new Action<string, int, int>(OnSnapshotItemActivated), new Action<string, int, int>(OnFileItemRemoved), ModuleName, offlineParamBrowser.SerializedState);

            _viewModels[windowId] = offlineParamBrowser;
        }

        /// <summary>
        /// The module-level state from the base class, which StartUp hands out as its default
        /// serializer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSerializedState()
        {
            return base.SerializedState;
        }

        /// <summary>
        /// Handler for the open command. The dialog offers three filters: all supported files,
        /// parameter files (.xml, .dsp) and offline files (.osp). When the AB start-up arguments
        /// are active and their folder exists, the dialog starts there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenFile(object parameter)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = string.Concat(new string[]
            {
                LocalizationProvider.GetTranslation(Translation.OpenFileDialogFilterSupportedFiles),
                " (*.xml;*.dsp;*.osp)|*.xml;*.dsp;*.osp|",
                LocalizationProvider.GetTranslation(Translation.OpenFileDialogFilterParameterFiles),
                " (*.xml;*.dsp)|*.xml;*.dsp|",
                LocalizationProvider.GetTranslation(Translation.OpenFileDialogFilterOfflineFiles),
                " (*.osp)|*.osp"
            });

            if (GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                string openLocation = GlobalInfo.Args.ABStartUpArgs.ParameterFileOpenLocation;

                if (_fileSystem.Directory.Exists(openLocation))
                {
                    openFileDialog.InitialDirectory = openLocation;
                }
            }

            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }

            // The extension is lower-cased, so ".OSP" also takes the offline path.
            string fileExtension = new FileInfo(openFileDialog.FileName).Extension.ToLower();

            if (fileExtension != ".osp")
            {
                this.OpenParameterSource(openFileDialog.FileName, false);
                return;
            }

            OfflineDriveItemRef offlineRef = new OfflineDriveItemRef();

            MemoryStream langFile;
            MemoryStream paraFile;

            // A .osp file that is not a supported package falls back to OpenParameterSource with
            // the download button shown.
            if (OfflineDriveHelper.IsOfflineDriveSupported(openFileDialog.FileName, ref offlineRef, out langFile, out paraFile))
            {
                this.OpenFromOfflineDrivePath(openFileDialog.FileName, offlineRef, true, langFile, paraFile);
            }
            else
            {
                this.OpenParameterSource(openFileDialog.FileName, true);
            }
        }

        #endregion
    }
}
