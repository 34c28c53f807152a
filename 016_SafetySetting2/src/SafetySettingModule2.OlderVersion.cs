/*
 * Opens one safety-settings window per drive, either from a navigation tile added to every drive
 * or by restoring serialized state at startup. Each window's view model is kept in the shared
 * driveWindow dictionary under a Guid built from the module name, drive name, channel, node and
 * view model type. Opening a window always runs TryAddTileAndModel for the key and then
 * EnsureViewModelCreated, and the window manager calls OnDisposeView back to drop the entry. A
 * menubar handler runs an offline print flow in which a template is chosen, parameters are read
 * and a print wizard calls back into Print. Backup requests are served by a view model that shows
 * no windows, and Dispose, run from ShutDown, releases every stored view and view model and
 * detaches the language and backup handlers.
 */
using ActiproSoftware.Windows.Controls.WizardPane;
using Core;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Threading;
using Core.Lib.Utils;
using Core.Modules.StatusWindow;
using Core.Safety;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Resolution;
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;
using SafetySetting2.View;
using SafetySetting2.ViewModel;
using SafetySetting2.ViewModel.Factories;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SafetySetting2
{
    [ModuleDependency("DriveNavigationProModule")]
    [ModuleDependency("RepositoryModule")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [Module(ModuleName = "SafetySettingModule2")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("MenubarModule")]
    public sealed partial class SafetySettingModule2 : ModuleBase, IDisposable
    {
        /// <summary>
        /// Pairs a view model with the untranslated title key and the drive name used for the
        /// window title; the setters are private, so an entry does not change after construction.
        /// </summary>
        private class DriveViewModelEntry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public DriveViewModelEntry(ISafetySettingsViewModel value, string title, string name)
            {
                this.Name = name;
                this.ViewModel = value;
                this.Title = title;
            }

            public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
            public string Title { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
            public ISafetySettingsViewModel ViewModel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

            /// <summary>
            /// Only the title key is translated, never the drive name; for example, Title "T" and
            /// Name "Drive1" with no localizer give "T - Drive1".
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetTitle(LocalizationProvider localizator = null)
            {
                return localizator == null ? this.Title + " - " + this.Name : localizator.GetTranslation(this.Title) + " - " + this.Name;
            }
        }

        /// <summary>
        /// Returns null, so no window opens, when the state cannot be deserialized, the drive is
        /// unknown, DriveSupportsFso rejects it, or a window with a view already exists for the
        /// same channel and node; otherwise it returns the stored view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            StatusDriveDTO driveinfo;

            try
            {
                // Any deserialization exception is swallowed and treated as having no state to
                // restore.
                driveinfo = (StatusDriveDTO)ClassSerializer.Deserialize(serializedState, typeof(StatusDriveDTO));
            }
            catch
            {
                return null;
            }

            if (driveinfo == null)
            {
                return null;
            }

            IDrive activeDrive = this.driveService.GetDrive(driveinfo.Channel, driveinfo.DriveNode);
            if (activeDrive == null)
            {
                return null;
            }

            if (!this.DriveSupportsFso(activeDrive))
            {
                return null;
            }

            // Matches on channel and node rather than on the key, so an open entry of any view
            // model type for this drive blocks the restore.
            if (driveWindow.Any(x => x.Value?.ViewModel?.View != null && x.Value.ViewModel.Channel == driveinfo.Channel && x.Value.ViewModel.Node == driveinfo.DriveNode))
            {
                return null;
            }

            // The restore key is built the same way as for a window opened from the navigation
            // tile, so each drive keeps its own window.
            Guid driveKey = this.TryAddTileAndModel(activeDrive.Name, driveinfo.Channel, driveinfo.DriveNode, typeof(MainViewModel).ToString());

            // An entry already stored under this key is reused; null is returned if that entry has
            // no view.
            if (!this.EnsureViewModelCreated<MainViewModel>(driveKey, activeDrive.Name, driveinfo.Channel, driveinfo.DriveNode, TILE_TITLE_KEY))
            {
                return null;
            }

            return driveWindow[driveKey].ViewModel.View;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShutDown()
        {
            // The base shutdown runs before this module releases its view models and handlers.
            base.ShutDown();
            this.Dispose();
        }

        /// <summary>
        /// Builds the key, ensures the view model exists, and only then activates the window;
        /// nothing is activated when the view model has no view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateAndRegisterDriveViewModel<TViewModel>(string name, int channel, int drivenode, string title) where TViewModel : ISafetySettingsViewModel
        {
            Guid guid = this.TryAddTileAndModel(name, channel, drivenode, typeof(TViewModel).ToString());

            if (!this.EnsureViewModelCreated<TViewModel>(guid, name, channel, drivenode, title))
            {
                return;
            }

            // The state and view callbacks look the entry up in driveWindow when they are invoked,
            // not when Activate is called, and OnDisposeView lets the window manager trigger
            // removal.
            this.windowManager.Activate(guid, driveWindow[guid].GetTitle(this.language), base.ModuleName, () => driveWindow[guid].ViewModel.SerializedState, () => driveWindow[guid].ViewModel.View, this.OnDisposeView);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAddItem(string name, int channel, int drivenode)
        {
            this.CreateAndRegisterDriveViewModel<MainViewModel>(name, channel, drivenode, TILE_TITLE_KEY);
        }

        /// <summary>
        /// Creates at most one view model per key. It resolves the view model from the container
        /// and attaches it to the channel and node before storing it. It returns true only when the
        /// stored entry has a view; a false result still leaves the entry in the dictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EnsureViewModelCreated<TViewModel>(Guid key, string driveName, int channel, int drivenode, string title) where TViewModel : ISafetySettingsViewModel
        {
            if (!driveWindow.ContainsKey(key))
            {
                TViewModel safety = this.container.Resolve<TViewModel>();
                safety.AttachToDrive(channel, drivenode);
                driveWindow[key] = new DriveViewModelEntry(safety, title, driveName);
            }

            return driveWindow[key]?.ViewModel?.View != null;
        }

        /// <summary>
        /// The same inputs always give the same string; for example, name "D1", channel 2 and node
        /// 5 give "SafetySettingModule2D1|2|5|" followed by the view model type name, which
        /// GetWindowId then prefixes with ModuleName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Guid TryAddTileAndModel(string name, int channel, int drivenode, string modelType)
        {
            return this.GetWindowId(nameof(SafetySettingModule2) + $"{name}|{channel}|{drivenode}|{modelType}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Guid GetWindowId(string name)
        {
            return FactoryInstanceContainer.WindowHelper.GetWindowId(this.ModuleName + name);
        }

        /// <summary>
        /// Disposes the view before its view model and then removes the entry; Guids that are not
        /// in the dictionary are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDisposeView(Guid guid)
        {
            if (driveWindow.ContainsKey(guid))
            {
                driveWindow[guid]?.ViewModel?.View?.Dispose();
                driveWindow[guid]?.ViewModel?.Dispose();
                driveWindow.Remove(guid);
            }
        }

        /// <summary>
        /// The drive must expose at least one of the two property items. Offline template
        /// connections are accepted on that check alone, while other connections must also pass the
        /// support verifier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DriveSupportsFso(IDrive drive)
        {
            if (drive == null)
            {
                return false;
            }

            bool hasFsoProperties = this.driveManager.ItemExist(drive.DriveProperties, (uint?)null, "2B240048");
            bool hasSetsOmc21 = this.driveManager.ItemExist(drive.DriveProperties, (uint?)null, "2B3C0030");

            if (!hasFsoProperties && !hasSetsOmc21)
            {
                return false;
            }

            if (InstanceContainer.ConnectionOptions == ConnectionEnum.OFFLINE_TEMPLATE)
            {
                return true;
            }
            else
            {
                return this.fsoSupportVerifier.IsFsoSupported(drive);
            }
        }

        /// <summary>
        /// Does nothing while the active drive prevents long operations. It collects the names of
        /// resource files containing "SE.2" with ".xml" removed, and shows nothing when no such
        /// file exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrepareSerializerTemplates()
        {
            if (InstanceContainer.ActiveDriveService?.ActiveDrive?.LongOperationPrevented() == true)
            {
                return;
            }

            List<string> templates = new List<string>();

            SafetyPrintWizardSelector selector;
            // The resources directory is derived from the executing assembly's path by plain text
            // replacement.
            var dirInfo = new DirectoryInfo(System.Reflection.Assembly.GetExecutingAssembly().Location.Replace("Core.Modules", @"\OfflineResources\Safety\"));

            string offlineExtension = string.Empty;
            var files = dirInfo.GetFiles();
            foreach (var file in files)
            {
                if (file.Name.Contains("SE.2"))
                {
                    templates.Add(file.Name.Replace(".xml", ""));
                }
            }

            if (templates.Count > 0)
            {
                selector = new SafetyPrintWizardSelector(templates, true);
                // Cancelling the selector returns before the parameters field is replaced.
                if (!selector.ShowDialog())
                {
                    return;
                }

                parameters = new SafetyWizardParameters();
                parameters.ReadOfflineFile(selector.OfflineFilePath);

                try
                {
                    // If no file is named TemplateName plus ".xml", FirstOrDefault yields null and
                    // reading FullName throws; the catch logs the message and returns before any
                    // wizard or print manager is created.
                    offlineExtension = files.FirstOrDefault(file => file.Name == selector.TemplateName + ".xml").FullName;
                }
                catch (Exception ex)
                {
                    offlineExtension = string.Empty;
                    Logger.Instance.Error(nameof(PrepareSerializerTemplates) + " " + ex.Message);
                    return;
                }

                // A fresh view model that is not attached to a drive serves as the printable;
                // Print uses it while the wizard is open, and it is disposed after the wizard
                // closes.
                printManager = this.container.Resolve<MainViewModel>();

                // The wizard fills printContainer through the out parameter and receives Print as
                // its print callback.
                SafetyPrintWizard wiz = new SafetyPrintWizard(Logger.Instance,
                                                                        offlineExtension,
                                                                        this.parameters.VisibleParameters,
                                                                        printManager.GetDeviceInfoAsString,
                                                                        out printContainer,
                                                                        Print);
                wiz.Owner = Helpers.MainWindow;
                wiz.ShowDialog();

                if (printManager != null)
                {
                    printManager.Dispose();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnInvokedMenubar(object parameter)
        {
            this.PrepareSerializerTemplates();
        }

        /// <summary>
        /// Retitles every window whose entry has a view model, then renames the navigation tile and
        /// refreshes the layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Language_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            foreach (KeyValuePair<Guid, DriveViewModelEntry> windowIdviewModel in driveWindow)
            {
                var key = windowIdviewModel.Value?.ViewModel;
                if (key != null)
                {
                    this.windowManager.SetTitle(windowIdviewModel.Value.GetTitle(this.language), windowIdviewModel.Key, ModuleName);
                }
            }

            // The old title is passed before the field is overwritten, so the tile is found by its
            // previous text and given the new translation.
            driveNavigation.ChangeLanguage(title, (string)this.language.GetTranslation(TILE_TITLE_KEY));
            title = (string)this.language.GetTranslation(TILE_TITLE_KEY);
            this.windowManager.UpdateLayout();
        }

        /// <summary>
        /// Runs on the dispatcher and swaps the progress, file selection and message windows for
        /// replacements, so no dialog appears and the export goes to request.FilePath. Result is
        /// true only if the read and the export both succeed, and the export is skipped when the
        /// read fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBackupRequestEvent(SafetyBackupRequestEventArgs request)
        {
            MainViewModel backupRequestViewModel = null;
            this.container.Resolve<IDispatcherProxy>().Invoke(() =>
            {
                backupRequestViewModel = this.container.Resolve<MainViewModel>(new ResolverOverride[]
                {
                    new ParameterOverride(nameof(MainViewModel.ProgressWindow), new InvisibleProgressWindow()),
                    new ParameterOverride(nameof(MainViewModel.FileSelectionWindow), new FixedSaveFilePath(request.FilePath)),
                    new ParameterOverride(nameof(MainViewModel.MessageWindow), new InvisibleMessageWindow())
                });

                backupRequestViewModel.AttachToDrive(request.Drive.Channel, request.Drive.DriveNode);
                request.Result = backupRequestViewModel.ReadSettingsFromDriveWithoutLogging(null) && backupRequestViewModel.ExportToFile();
            });
        }

        /// <summary>
        /// Does nothing without a print manager. It points the manager at the current parameters
        /// and print container in offline mode and opens printing with template selection and free
        /// comment hidden. Afterwards it clears both references, while printOffline stays set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Print()
        {
            if (printManager == null)
            {
                return;
            }

            string printTitle = (string)this.language.GetTranslation(PRINT_TITLE_KEY);

            printManager.printData = this.parameters;
            printManager.printContainer = this.printContainer;
            printManager.printOffline = true;

            PrintingInvokeArgs args = new PrintingInvokeArgs();
            args.HideTemplateSelection = true;
            args.HideFreeComment = true;
            args.Printable = printManager;
            args.PrintWindowTitle = printTitle;
            PrintHelper.LaunchPrint(args);

            printManager.printContainer = null;
            printManager.printData = null;
        }

        /// <summary>
        /// Each view is disposed before its view model, and the dictionary is cleared only after
        /// all entries have been released.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            foreach (DriveViewModelEntry value in driveWindow.Values)
            {
                value?.ViewModel?.View?.Dispose();
                value?.ViewModel?.Dispose();
            }

            this.menubarCommand = null;
            driveWindow.Clear();

            if (this.language != null)
            {
                this.language.LanguageChanging -= this.Language_LanguageChanging;
            }

            this.parameters?.Dispose();

            this.language = null;
            this.driveManager = null;
            this.driveService = null;
            // Unsubscribes the backup handler so backup requests no longer reach this module after
            // disposal.
            this.eventAggregator.GetEvent<SafetyBackupRequestEvent>().Unsubscribe(this.OnBackupRequestEvent);
        }

        /// <summary>
        /// The title is read first because the tile text uses it. The types are registered before
        /// the tile action is added, so they are in the container by the time a tile click runs
        /// OnAddItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialize()
        {
            this.title = (string)this.language.GetTranslation(TILE_TITLE_KEY);

            this.container.RegisterType<IWelcomeWindowProvider, WelcomeWindowProvider>();
            this.container.RegisterType<IFilterViewModelFactory, FilterViewModelFactory>();
            this.container.RegisterType<ITileViewModelFactory, TileViewModelFactory>();
            this.container.RegisterType<ICurveFactory, CurveFactory>();
            this.container.RegisterType<IGeometryHelper, GeometryHelper>();
            this.container.RegisterType<ILimitedValueModelManager, LimitedValueModelManager>();
            this.container.RegisterType<ICollectionModelManager, CollectionModelManager>();
            this.driveNavigation.AddItemAndRegisterActionToAllDrives(this.title, this.OnAddItem);
        }
    }
}
