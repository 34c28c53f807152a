/*
 * Manages per-drive safety-settings windows. Initialize registers a navigation entry on every
 * drive, and that entry's action (ActivateWindow → ShowWindow) and StartUp, which restores a
 * window from saved state, both go through EnsureViewModel. EnsureViewModel fills the shared
 * viewModels map, keyed by a window Guid derived from drive, channel, node and view-model type.
 * OnWindowClosed and Dispose tear entries down, disposing each view before its view model.
 * OnLanguageChanging retitles open windows and the navigation entry. OnSafetyBackupRequest builds
 * a separate view model outside the map to read settings from a drive and export them to a file.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.Utils;
using Core.Modules.StatusWindow;
using Core.Safety;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;
using SafetySetting2.ViewModel;
using SafetySetting2.ViewModel.Printing;

namespace SafetySetting2
{
    [Module(ModuleName = "SafetySettingModule2")]
    [ModuleDependency("DriveNavigationProModule")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("RepositoryModule")]
    [ModuleDependency("MenubarModule")]
    public sealed partial class SafetySettingModule2 : ModuleBase, IDisposable
    {
        #region Public Methods

        /// <inheritdoc />
        public override bool CanClose()
        {
            // Closing is allowed when each tracked view either lacks IViewWithClosing or agrees to
            // close; with no tracked view models, All returns true.
            var viewModels = GetViewModels();

            return viewModels == null || viewModels.All(q =>
            {
                var vwclosing = q?.View as IViewWithClosing;

                return vwclosing == null || vwclosing.CanClose();
            });
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Views are disposed before their view models, the same order OnWindowClosed uses.
            foreach (var viewModel in viewModels)
            {
                viewModel.Value?.ViewModel?.View?.Dispose();
                viewModel.Value?.ViewModel?.Dispose();
            }

            printCommand = null;
            viewModels.Clear();

            if (languageService != null)
            {
                languageService.LanguageChanging -= OnLanguageChanging;
            }

            languageService = null;
            safetySettingsMenu = null;
            driveService = null;

            if (mainViewModel != null)
            {
                mainViewModel.Dispose();
                mainViewModel = null;
            }

            backupEventAggregator.GetEvent<SafetyBackupRequestEvent>().Unsubscribe(OnSafetyBackupRequest);
        }

        /// <inheritdoc />
        public override void Initialize()
        {
            // The translated title is cached because OnLanguageChanging must pass the previous
            // text to find the registered navigation item.
            this.driveName = languageService.GetTranslation(Resources.StringResources.DriveWindowTitle);
            this.driveNavigationRegisterService.AddItemAndRegisterActionToAllDrives(
                driveName,
                ActivateWindow);
        }

        /// <inheritdoc />
        public override void ShutDown()
        {
            base.ShutDown();
            Dispose();
        }

        /// <inheritdoc />
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {

            // A missing or unreadable serialized state yields null, so no window is restored
            // instead of an exception escaping.
            StatusDriveDTO driveinfo;
            try
            {
                driveinfo = (StatusDriveDTO)ClassSerializer.Deserialize(serializedState, typeof(StatusDriveDTO));
                if (driveinfo == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

            var drive = (IUiDrive)driveService.GetDrive(driveinfo.Channel, driveinfo.DriveNode);

            if (drive == null)
            {
                return null;
            }

            if (!IsFsoSupported(drive))
            {
                return null;
            }

            // This matches on channel and node only, not on view-model type, so any existing view
            // for the drive blocks a restore.
            if (this.viewModels.Any(x => x.Value?.ViewModel?.View != null &&
                                          x.Value.ViewModel.Channel == driveinfo.Channel &&
                                          x.Value.ViewModel.Node == driveinfo.DriveNode))
            {
                return null;
            }

            // The id here is built like ShowWindow's, keyed on drive, channel, node and
            // view-model type.
            var windowId = GetDriveWindowId(drive.Name, driveinfo.Channel, driveinfo.DriveNode, typeof(MainViewModel).ToString());

            // EnsureViewModel reuses an existing entry for this id; a view is returned only when
            // the view model actually has one.
            if (EnsureViewModel<MainViewModel>(windowId, drive.Name, driveinfo.Channel, driveinfo.DriveNode, Resources.StringResources.DriveWindowTitle))
            {
                return (IView)this.viewModels[windowId].ViewModel.View;
            }

            return null;
        }
        
        #endregion
        
        #region Private Methods

        #region Methods

        /// <summary>
        /// Registered in Initialize as the navigation action, so it runs with the drive name,
        /// channel and node of the drive the user picked.
        /// </summary>
        internal void ActivateWindow(string drive, int channel, int drivenode)
        {
            ShowWindow<MainViewModel>(drive, channel, drivenode, Resources.StringResources.DriveWindowTitle);
        }

        /// <summary>
        /// Entries with no view model are skipped; the result is an empty list, not null, when
        /// nothing is tracked.
        /// </summary>
        internal IList<ISafetySettingsViewModel> GetViewModels()
        {
            List<ISafetySettingsViewModel> ret = new List<ISafetySettingsViewModel>();

            foreach (var viewModel in this.viewModels)
            {
                var safetyViewModel = viewModel.Value?.ViewModel;

                if (safetyViewModel != null)
                {
                    ret.Add(safetyViewModel);
                }
            }

            return ret;
        }

        /// <summary>
        /// If EnsureViewModel reports no view, the window manager is never asked to activate
        /// anything.
        /// </summary>
        private void ShowWindow<TViewModel>(string drive, int channel, int node, string title) where TViewModel : ISafetySettingsViewModel
        {
            eventAggregator.PublishFormData(ModuleName);
            var id = GetDriveWindowId(drive, channel, node, typeof(TViewModel).ToString());
            
            if (!EnsureViewModel<TViewModel>(id, drive, channel, node, title))
            {
                return;
            }

            // The state and view callbacks look up viewModels[id] when the window manager calls
            // them, not when Activate is called.
            windowManager.Activate(
                id,
                viewModels[id].GetTitle(languageService),
                ModuleName,
                () => this.viewModels[id].ViewModel.SerializedState,
                () => this.viewModels[id].ViewModel.View,
                OnWindowClosed,
                (string)null);
        }

        /// <summary>
        /// An existing entry is reused, so repeated calls for one id do not resolve a second view
        /// model. A new entry stays in the map even when its view is null.
        /// </summary>
        private bool EnsureViewModel<TViewModel>(Guid id, string drive, int channel, int node, string title) where TViewModel : ISafetySettingsViewModel
        {
            if (!this.viewModels.ContainsKey(id))
            {
                var safetyViewModel = this.container.Resolve<TViewModel>();
                safetyViewModel.AttachToDrive(channel, node);
                safetyViewModel.CurrentActiveWindowId = id;
                this.viewModels[id] = new ViewModelWindowModel(safetyViewModel, title, drive);
            }

            return this.viewModels[id]?.ViewModel?.View != null;
        }

        /// <summary>
        /// Equal drive, channel, node and type give the same formatted text, for example drive
        /// "D1", channel 1, node 2 and MainViewModel, so StartUp and ShowWindow reach the same
        /// entry.
        /// </summary>
        private Guid GetDriveWindowId(string drive, int channel, int node, string type)
        {
            return GetWindowId(string.Format(Resources.StringResources.SafetySettingsWindowID.ToString(), drive, channel, node, type));
        }

        /// <summary>
        /// Removing the entry means the next ShowWindow for this drive resolves a fresh view model.
        /// Ids that are not tracked are ignored.
        /// </summary>
        private void OnWindowClosed(Guid windowId)
        {
            if (this.viewModels.ContainsKey(windowId))
            {
                var windowModel = this.viewModels[windowId];

                if (windowModel.ViewModel?.View != null)
                {
                    windowModel.ViewModel.View.Dispose();
                }

                windowModel?.ViewModel?.Dispose();

                this.viewModels.Remove(windowId);
            }
        }

        /// <summary>
        /// Prefixing the module name keeps these ids apart from other modules' ids in the shared
        /// collector.
        /// </summary>
        private Guid GetWindowId(string windowId)
        {
            return this.windowMetadataCollector.GetWindowId(this.ModuleName + windowId);
        }
        
        /// <summary>
        /// There are three outcomes: undefined support gives false, a serial connection gives true
        /// without the second check, and otherwise the verifier's IsFsoSupported decides.
        /// </summary>
        private bool IsFsoSupported(IUiDrive drive)
        {
            if (!fsoSupportVerifier.IsFsoSupportDefined(drive))
            {
                return false;
            }

            if (InstanceContainer.ConnectionOptions == ConnectionEnum.Serial)
            {
                return true;
            }

            return fsoSupportVerifier.IsFsoSupported(drive);
        }

        private void Print()
        {
            // Published before the guards, so the print request is recorded even when it is
            // refused below.
            eventAggregator.PublishFormData($"{ModuleName}_{Resources.StringResources.Print}");

            // Printing is skipped while the active drive reports that long operations are
            // prevented.
            if (InstanceContainer.ActiveDriveService?.ActiveDrive != null
                && InstanceContainer.ActiveDriveService.ActiveDrive.LongOperationPrevented())
            {
                return;
            }

            var printer = container.Resolve<ISafetyPrinter>();

            if (printer == null)
            {
                return;
            }

            // The report runs on the thread pool and is not awaited, so Print returns at once.
            Task.Run(() => printer.PrintReportOfflineAsync(Core.Lib.Utils.Helpers.MainWindow));
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Every tracked window with a view model gets its title retranslated through
        /// ViewModelWindowModel.GetTitle.
        /// </summary>
        private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            foreach (var viewModel in this.viewModels)
            {
                if (viewModel.Value?.ViewModel != null)
                {
                    this.windowManager.SetTitle(viewModel.Value.GetTitle(languageService), viewModel.Key, ModuleName);
                }
            }

            // Order matters here: driveName still holds the old text that identifies the
            // navigation item, and it is updated only afterwards.
            this.driveNavigationRegisterService.ChangeLanguage(this.driveName, languageService.GetTranslation(Resources.StringResources.DriveWindowTitle));
            this.driveName = languageService.GetTranslation(Resources.StringResources.DriveWindowTitle);
            this.windowManager.UpdateLayout();
        }

        private void OnSafetyBackupRequest(SafetyBackupRequestEventArgs request)
        {
            ISafetySettingsViewModel backupRequestViewModel = null;
            // Only creation goes through the dispatcher proxy. The code needs Invoke to have run
            // the delegate before returning, because the variable is used right after it.
            container.Resolve<IDispatcherProxy>().Invoke(() =>
            {
                var factory = container.Resolve<ISafetySettingsViewModelFactory>();
                backupRequestViewModel = factory.CreateViewModelWithoutMessages(request.FilePath);
            });

            backupRequestViewModel.AttachToDrive(
                request.Drive.Channel,
                request.Drive.DriveNode);

            // Because && short-circuits, no export happens when reading fails. Result is true only
            // if both steps succeed.
            request.Result = backupRequestViewModel.ReadSettingsFromDriveWithoutLogging(null)
                             && backupRequestViewModel.ExportToFile();
        }

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        private void OnPrint(object obj)
        {
            Print();
        }

        #endregion
        
        #endregion

        #region Nested Types

        /// <summary>
        /// Stores the untranslated title key with the drive name so the title can be rebuilt in any
        /// language.
        /// </summary>
        private class ViewModelWindowModel
        {
            public ViewModelWindowModel(ISafetySettingsViewModel viewModel, string title, string drive)
            {
                ViewModel = viewModel;
                Title = title;
                Drive = drive;
            }

            public string Drive { get; private set; }

            public ISafetySettingsViewModel ViewModel { get; private set; }

            public string Title { get; private set; }

            /// <summary>
            /// With a provider, the title is translated first. Without one, the raw key is used,
            /// giving key + separator + drive name.
            /// </summary>
            public string GetTitle(ILocalizationProvider localizationProvider)
            {
                if (localizationProvider == null)
                {
                    return Title + Resources.StringResources.WindowTitleSeparator + Drive;
                }

                return localizationProvider.GetTranslation(Title) + Resources.StringResources.WindowTitleSeparator + Drive;
            }
        }

        #endregion
    }
}
