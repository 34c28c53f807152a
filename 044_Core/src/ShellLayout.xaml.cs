/*
 * The main WPF shell window. The constructor stores the injected services and then prepares, in
 * order, the notification box, localization, event subscriptions, the F1 manual command, the menu,
 * the window size and the localized tooltips. Closing runs through CloseApplication from two
 * places, CloseWindow and the Closing event, and its result is recorded in the shared
 * InstanceContainer.IsClosing flag. Aggregator events swap skin resource dictionaries or resize
 * the navigation column, and dropped files are routed to workspace or parameter modules by
 * extension. Dispose unhooks the localization, Closing and Application.Exit handlers.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.NotificationBoxServices;
using Core.Lib.Utils;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.Common;
using Core.Events;
using Core.Modules.CustomParameterBrowser;
using Core.Modules.ParameterBrowser;
using Core.Modules.WorkSpace;
using Core.Services;

namespace Core
{
    /// <summary>
    /// Interaction logic for ShellLayout.xaml
    /// </summary>
    public partial class ShellLayout : Window, IShell, IDisposable
    {
        /// <summary>
        /// Read by ShowView to set the application mode and to ask which connection to use.
        /// </summary>
        private readonly IConnectionTypeSelector ShellLayout_connectionTypeSelector;
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICustomLogger _logger;
        private readonly IPdfManual _pdfManual;
        private readonly IUserPreferencesManager _userPreferencesManager;
        /// <summary>
        /// Set at the end of Dispose(bool), so a second Dispose call returns immediately.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Resolved again from the container on each close attempt that gets past the dialog and
        /// module checks.
        /// </summary>
        private IDriveFinalizer _driveFinalizer;
        private ILocalizationProvider _localizationProvider;
        /// <summary>
        /// Title without the workspace suffix, so SetWorkspaceTitle can rebuild the full title
        /// instead of appending to it: Title "App" then SetWorkspaceTitle("A") gives "App - A", and
        /// a later "B" gives "App - B", not "App - A - B".
        /// </summary>
        private string _applicationTitle;

        public ShellLayout(IEventAggregator eventAggregator, IUnityContainer container, IPdfManual pdfManual, ICustomLogger logger, ILocalizationProvider localizationProvider, IUserPreferencesManager userPreferencesManager, IConnectionTypeSelector connectionTypeSelector)
        {
            ShellLayout_connectionTypeSelector = connectionTypeSelector;
            _logger = logger;
            _localizationProvider = localizationProvider;
            _pdfManual = pdfManual;
            _eventAggregator = eventAggregator;
            _container = container;
            _userPreferencesManager = userPreferencesManager;

            // Must run first, because the following steps use named XAML elements such as
            // notificationBox, MenuArea and MinimizeControl. LocalizeTexts comes last because it
            // needs the localization provider initialized.
            InitializeComponent();
            InitializeViewForRule2();
            InitializeLocalization();
            SubscribeEvents();
            InitializeCommandBindings();
            MenuArea.Initialize();
            InitializeSize();
            LocalizeTexts();
        }

        #region IShell Implementation

        System.Windows.Threading.Dispatcher IShell.Dispatcher
        {
            get { return Dispatcher; }
        }

        /// <summary>
        /// Mirrors the visibility of the blocker label: true shows it, false collapses it.
        /// </summary>
        public bool MainWindowBlocked
        {
            get { return lblContentBlocker.Visibility == Visibility.Visible; }
            set { this.lblContentBlocker.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Hides Window.Title with new, so only assignments through a ShellLayout or IShell
        /// reference record _applicationTitle. An assignment through a Window reference sets the
        /// base title only.
        /// </summary>
        public new string Title
        {
            get { return base.Title; }
            set
            {
                _applicationTitle = value;
                base.Title = value;
            }
        }

        public void CloseWindow()
        {
            // Both the result and the flag depend on the full CloseApplication sequence: firmware
            // check, confirmation, module vetoes and drive finalization.
            InstanceContainer.IsClosing = CloseApplication();

            if (InstanceContainer.IsClosing)
            {
                // ForceCloseView detaches Window_Closing first, so Close does not run
                // CloseApplication a second time. On this path the window size is therefore not
                // saved.
                ForceCloseView();
                Application.Current.Shutdown(0);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void ForceCloseView()
        {
            // Set before Close so anything reacting to the close already sees the application as
            // closing.
            InstanceContainer.IsClosing = true;

            Closing -= Window_Closing;
            Close();
        }

        public void RegisterKeyCommand(InputBinding inputBinding)
        {
            // A class-level binding, so it applies to every ShellLayout instance and not only to
            // this one.
            CommandManager.RegisterClassInputBinding(typeof (ShellLayout), inputBinding);
        }

        public void SetPollingInterval(int interval)
        {
            // Stored globally without any range check.
            InstanceContainer.PollingInterval = interval;
        }

        public void SetWorkspaceTitle(string title)
        {
            // If Title was never set, _applicationTitle is null, and C# concatenation treats null
            // as empty, which gives " - title".
            base.Title = _applicationTitle + " - " + title;
        }

        public bool ShowView()
        {
            // The window is shown before the selector runs, because SelectConnection receives this
            // window.
            Show();
            FactoryInstanceContainer.ApplicationMode = ShellLayout_connectionTypeSelector.Version;
            InstanceContainer.ConnectionOptions = ShellLayout_connectionTypeSelector.SelectConnection(this);

            if (InstanceContainer.ConnectionOptions == ConnectionEnum.Close)
            {
                return false;
            }

            // Returns false for Close and for the enum's default value, and true for any other
            // selection.
            return InstanceContainer.ConnectionOptions != default(ConnectionEnum);
        }

        #endregion

        /// <summary>
        /// Only managed cleanup (event unhooking) happens, and only when disposing is true. The
        /// flag is set in both cases.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_localizationProvider != null)
                {
                    _localizationProvider.LanguageChanging -= Language_LanguageChanging;
                    _localizationProvider.FlowDirectionChanging -= _localizationProvider_FlowDirectionChanging;
                    _localizationProvider = null;
                }

                Closing -= Window_Closing;

                // Checked so that Dispose does not throw when no Application instance exists.
                if (Application.Current != null)
                {
                    Application.Current.Exit -= Application_Exit;
                }
            }

            _disposed = true;
        }

        #region private Methods

        /// <summary>
        /// Asks for confirmation, finalizes the drive and shuts down all modules
        /// </summary>
        /// <returns></returns>
        private bool CloseApplication()
        {
            // An update in progress vetoes closing without showing any dialog.
            if (InstanceContainer.IsFirmwareUpdateInProgress)
            {
                return false;
            }

            if (!InstanceContainer.SupressClosingDialog)
            {
                var closeApplicationDialog = new CloseApplicationDialog();
                // A false result aborts the close, and nothing has been finalized or shut down at
                // this point.
                if (!closeApplicationDialog.CreateCustomWindow(null, true, true))
                {
                    return false;
                }
            }

            // Checked after the confirmation, so the user may confirm and the close can still be
            // refused by a module.
            if (AnyModuleBlocksClosing())
            {
                return false;
            }

            try
            {
                _driveFinalizer = _container.Resolve<IDriveFinalizer>();
                // A false result cancels the close. An exception instead is only logged, and
                // execution falls through to shutting the modules down.
                if (!_driveFinalizer.Finalize())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.ToString());
            }

            // Reached only after every veto above has passed.
            ShutDownModules();
            return true;
        }

        private bool AnyModuleBlocksClosing()
        {
            // The loop does not stop at the first refusal, so CanClose is called on every module
            // even after one has returned false. Null entries are skipped.
            bool result = false;
            foreach (IModulePresentation view in _container.Resolve<IModuleInstanceCatalog>().GetModulesOfType<IModulePresentation>())
            {
                if (view != null && !view.CanClose())
                {
                    result = true;
                }
            }

            return result;
        }

        private void ShutDownModules()
        {
            foreach (IModulePresentation view in _container.Resolve<IModuleInstanceCatalog>().GetModulesOfType<IModulePresentation>())
            {
                if (view != null)
                {
                    // Each module has its own try, so one failing ShutDown does not keep the
                    // remaining modules from shutting down.
                    try
                    {
                        view.ShutDown();
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e.ToString());
                    }
                }
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // On application exit, closing is marked and shutdown proceeds without the
            // confirmation or module checks of CloseApplication.
            InstanceContainer.IsClosing = true;
            Application.Current.Shutdown();
        }

        private void CloseExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // Used as the CanExecute handler of the F1 command, so the manual command is always
            // enabled.
            e.CanExecute = true;
        }

        private void InitializeCommandBindings()
        {
            // A new RoutedCommand bound only on this window. F1 with no modifiers invokes
            // CallManual.
            var applicationCommand = new RoutedCommand();

            var hotKeyCommandBinding = new CommandBinding(applicationCommand, this.CallManual, this.CloseExecuted);
            this.CommandBindings.Add(hotKeyCommandBinding);
            var hotKeyGesture = new KeyGesture(Key.F1, ModifierKeys.None);
            var shortCutBinding = new InputBinding(applicationCommand, hotKeyGesture);
            InputBindings.Add(shortCutBinding);
        }

        private void CallManual(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var path = Common.Resources.Resources.UserManual;
                // Failures when opening the manual are logged and never shown to the user.
                _pdfManual.OpenUserManual(path);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message + @"\r\n" + ex.StackTrace);
            }
        }

        void Grid_LostMouseCapture(object sender, MouseButtonEventArgs e)
        {
            // Publishes 0.0 whenever the grid loses mouse capture.
            _eventAggregator.GetEvent<NavigationAreaResetFixedSizeChanged>().Publish(0.0);
        }

        private void Language_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            LocalizeTexts();
        }

        private void InitializeLocalization()
        {
            // Subscribed before Initialize, so a direction change raised during initialization
            // already reaches this window. LanguageChanging is hooked afterwards, and the
            // constructor calls LocalizeTexts itself.
            _localizationProvider.FlowDirectionChanging += _localizationProvider_FlowDirectionChanging;
            _localizationProvider.Initialize(_eventAggregator, this);
            _localizationProvider.LanguageChanging += Language_LanguageChanging;
        }

        private void _localizationProvider_FlowDirectionChanging(object sender, FlowDirectionEventArgs e)
        {
            this.FlowDirection = e.Direction;
        }

        private void SubscribeEvents()
        {
            Closing += Window_Closing;
            Application.Current.Exit += Application_Exit;
            // The final false argument is Prism's keepSubscriberReferenceAlive, so the aggregator
            // holds only weak references to these handlers. ThreadOption.UIThread delivers them on
            // the UI thread.
            _eventAggregator.GetEvent<Core.Lib.Events.WindowSkinNormal>().Subscribe(WindowSkinNormal, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<Core.Lib.Events.WindowSkinOverSize>().Subscribe(WindowSkinOverSize, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<Core.Lib.Events.WindowSkinMediumSize>().Subscribe(WindowSkinMediumSize, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<NavigationAreaSizeChanged>().Subscribe(NavigationArea_SizeChanged, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// Resize Main Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="routedEventArgs"></param>
        private void title_bar_MaximizeControl_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // The header row sizes to its content here, whereas the minimize click below fixes it
            // at 25 device-independent units.
            header_bar.Height = new GridLength(25, GridUnitType.Auto);
        }

        private void title_bar_MinimizeControl_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            header_bar.Height = new GridLength(25);
        }

        private void Window_DragEnter(object sender, DragEventArgs e)
        {
            // Copy is offered only when the data holds no payload of type DataObject. Otherwise
            // the effect is left unchanged.
            if (!e.Data.GetDataPresent(typeof(DataObject)))
            {
                e.Effects = DragDropEffects.Copy;
            }
        }

        void ShellLayout_Drop(object sender, DragEventArgs e)
        {
            // Only file-drop lists are handled, and each file is dispatched by its lower-cased
            // extension, so "Set.PBR" counts as ".pbr". Files with other extensions are ignored.
            if (e.Data is DataObject && ((DataObject)e.Data).ContainsFileDropList())
            {
                StringCollection fileDropList = ((DataObject)e.Data).GetFileDropList();
                foreach (string sourceFileName in fileDropList)
                {
                    var fileInfo = new FileInfo(sourceFileName);
                    if (fileInfo.Extension.ToLower() == ".wsp")
                    {
                        // Open navigator on the workspace
                        var workSpace = _container.Resolve(typeof(IWorkSpaceLoader)) as IWorkSpaceLoader;
                        // The as-cast yields null when the container returns an unexpected type,
                        // and the file is then skipped.
                        if (workSpace != null)
                        {
                            workSpace.Restore(sourceFileName);
                        }
                    }

                    if (fileInfo.Extension.ToLower() == ".pbr")
                    {
                        var modParameterBrowser =
                            _container.Resolve(typeof(ParameterBrowserModuleV2)) as ParameterBrowserModuleV2;
                        if (modParameterBrowser != null)
                        {
                            // ".pbr" opens with the download-to-drive button visible, while ".pbj"
                            // below opens the same browser with it hidden.
                            modParameterBrowser.OpenParameterSource(fileInfo.FullName, isDownloadToDriveBtnVisible: true);
                        }
                    }

                    if (fileInfo.Extension.ToLower() == ".pbj")
                    {
                        var modParameterBrowser =
                            _container.Resolve(typeof(ParameterBrowserModuleV2)) as ParameterBrowserModuleV2;
                        if (modParameterBrowser != null)
                        {
                            modParameterBrowser.OpenParameterSource(fileInfo.FullName, isDownloadToDriveBtnVisible: false);
                        }
                    }

                    if (fileInfo.Extension.ToLower() == ".cps")
                    {
                        var customParameterBrowser =
                            _container.Resolve(typeof(CustomParameterBrowserModule)) as CustomParameterBrowserModule;
                        if (customParameterBrowser != null)
                        {
                            // The custom parameter module is resolved again for each dropped
                            // ".cps" file.
                            customParameterBrowser.OpenCustomParameterWindow(fileInfo.FullName);
                        }
                    }
                }
            }
        }

        private void NavigationArea_SizeChanged(double area_size)
        {
            // double.Equals returns true for NaN against NaN, unlike ==, so NaN selects Auto
            // width. Any other value, such as 250, becomes a fixed 250-unit column.
            NaviColumn.Width = area_size.Equals(double.NaN) ? new GridLength(195, GridUnitType.Auto) : new GridLength(area_size);
            _logger.Debug($@"NavigationArea_SizeChanged area_size = {area_size}");
        }

        private void WindowSkinNormal(string resource)
        {
            // Each skin handler shows the wait cursor while dictionaries are swapped, then resets
            // Cursor to null to restore the default.
            Cursor = Cursors.Wait;

            ApplyWindowSkin("STD", "Complex", "STAD");

            Cursor = null;
        }

        private void WindowSkinMediumSize(string resource)
        {
            Cursor = Cursors.Wait;

            ApplyWindowSkin("STAD", "STD", "Complex");

            Cursor = null;
        }

        private void WindowSkinOverSize(string resource)
        {
            Cursor = Cursors.Wait;

            ApplyWindowSkin("Complex", "STD", "STAD");

            Cursor = null;
        }

        private void ApplyWindowSkin(string resource, string firstContains, string secondContains)
        {
            // Resolves the ResourceDictionary registered under the skin name. The other two names
            // are the skins whose dictionaries get removed.
            var appResourceDictionary = _container.Resolve<ResourceDictionary>(resource);
            var mergedDictionaries = Application.Current.Resources.MergedDictionaries;

            if (mergedDictionaries.Count > 0)
            {
                // Iterating from the end keeps RemoveAt from shifting entries that have not been
                // visited yet.
                for (int index = mergedDictionaries.Count - 1; index >= 0; index--)
                {
                    ResourceDictionary resourceDictionary = mergedDictionaries[index];

                    // Remove old merged dictionaries of the other skins
                    if (resourceDictionary.Source != null &&
                        resourceDictionary.Source.ToString().Contains(firstContains))
                    {
                        mergedDictionaries.RemoveAt(index);
                    }

                    else if (resourceDictionary.Source != null &&
                        resourceDictionary.Source.ToString().Contains(secondContains))
                    {
                        mergedDictionaries.RemoveAt(index);
                    }
                }
            }

            // Appended last so that, as the latest merged dictionary, its keys win lookups.
            // Normal, for example, removes "Complex" and "STAD" sources and adds "STD".
            mergedDictionaries.Add(appResourceDictionary);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The same sequence as CloseWindow, but on success this path also saves the window
            // size before shutting down.
            InstanceContainer.IsClosing = CloseApplication();

            if (InstanceContainer.IsClosing)
            {
                _userPreferencesManager.SaveWindowSize(this);
                Application.Current.Shutdown();
            }
            else
            {
                // Cancelling keeps the window open when any check in CloseApplication refused.
                e.Cancel = true;
            }
        }

        private void InitializeViewForRule2()
        {
            // Two-way wiring: the view's remove request goes to the model, and the model's two
            // timeout events start and end the view's fade-out.
            INotificationBoxViewModel model = _container.Resolve<INotificationBoxViewModel>();
            notificationBox.DataContext = model;
            notificationBox.RemoveNotification += model.RemoveCurrentMessage;
            model.CurrentMessageMainTimeTimeout += notificationBox.StartFadingOutNotificationAfterTimeout;
            model.CurrentMessageExtraTimeTimeout += notificationBox.EndFadingOutNotificationAfterTimeout;
        }

        private void InitializeSize()
        {
            // The saved size is applied first, but small screens override it below.
            _userPreferencesManager.LoadWindowSize(this);

            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;

            // Both dimensions must be within the limit: 1024×600 maximizes, and 1280×600 keeps the
            // saved size.
            if (width <= 1024 && height <= 600)
            {
                this.WindowState = System.Windows.WindowState.Maximized;
            }
        }

        #endregion

        #region Localizable Texts

        private void LocalizeTexts()
        {
            // Called at startup and again on every LanguageChanging, so the tooltips follow the
            // current language.
            this.MinimizeControl.ToolTip = _localizationProvider.GetTranslation("ShellLayout_4");
            this.RestoreControl.ToolTip = _localizationProvider.GetTranslation("ShellLayout_6");
        }

        #endregion
    }
}
