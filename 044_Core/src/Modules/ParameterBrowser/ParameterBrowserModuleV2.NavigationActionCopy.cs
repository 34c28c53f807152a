/*
 * Registers the parameter browser view models and view in the Unity container, adds a parameter
 * browser entry to every drive in the navigation region, and adds a Tab menu item bound to Alt+P.
 * Drive and file sources both lead to a view model that yields a ParameterBrowserView_V2; its
 * ReconnectDataSource and Dispose callbacks are set before the window is activated through
 * WindowHelper. Window ids are looked up from the module name joined with the drive name or file
 * path. StartUp rebuilds a window from a serialized ParameterBrowserState, choosing the drive or
 * file path by DataSourceType. _oldWindowTitle keeps the last translated title so a language
 * change can rename the navigation entries.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Microsoft.Win32;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Modules.ParameterBrowser.Views;

using Core.Lib.Utils;
using Core.Services;
using Core.Utils;


namespace Core.Modules.ParameterBrowser
{
    [Module(ModuleName = "ParameterBrowserModuleV2")]
    public class ParameterBrowserModuleV2 : ModuleBase, IFileParameterDataSource
    {
        /// <summary>
        /// Shared by the menu item and the Alt+P input binding; both run OpenParameter.
        /// </summary>
        private DelegateCommand<object> OpenParameterCmd;
        /// <summary>
        /// Translated title the navigation entries currently carry; ChangeLanguage needs it to find
        /// them under their old text.
        /// </summary>
        private string _oldWindowTitle;

        private string Drive { get; set; }

        /// <summary>
        /// Translated again on every read, so the value follows the current language.
        /// </summary>
        private string WindowTitle
        {
            get { return InstanceContainer.Localization.GetTranslation("TabPrmDB"); }
        }


        public override void Initialize()
        {
            ModuleController.Container.RegisterType<DriveParameterBrowserViewModel_V2>();
            ModuleController.Container.RegisterType<ParameterBrowserViewModel_V2>();
            ModuleController.Container.RegisterType<IView, ParameterBrowserView_V2>("ParameterBrowserView_V2");
            // Any later resolve of IFileParameterDataSource from the container returns this module
            // instance.
            ModuleController.Container.RegisterInstance<IFileParameterDataSource>(this);

            ModuleController.NavigationRegion.AddItemToAllDrives(WindowTitle);
            ModuleController.NavigationRegion.AddItemAndRegisterActionToAllDrives(WindowTitle, NavigationAction);
            // Captured after the entries are added with the same title, so the first language
            // change renames the right items.
            _oldWindowTitle = WindowTitle;
            InstanceContainer.Localization.LanguageChanging += ChangeLanguage;

            OpenParameterCmd = new DelegateCommand<object>(s => OpenParameter());
            OpenParameterCmd.IsActive = true;

            // Alt+P runs the same command as the menu entry.
            var inputBinding = new InputBinding(OpenParameterCmd, new KeyGesture(Key.P, ModifierKeys.Alt));
            ModuleController.Menubar.Add("Tab", WindowTitle, OpenParameterCmd, inputBinding, MenubarCategory.Tab, null);
        }


        /// <summary>
        /// Resolves a new file view model on every call. If OpenFromFile returns null, no window or
        /// navigation item is created. Otherwise the window is activated with the file name as
        /// title, then a file-drive navigation item is added whose click calls ActionParameter.
        /// </summary>
        public void OpenParameterSource(string filepath, bool isDownloadToDriveBtnVisible)
        {
            //For a FileDrive, always create a new FileViewModel since the underlaying file could have changed
            var viewModel = ModuleController.Container.Resolve<FileParameterBrowserViewModel>();
            var openedViewModel = viewModel.OpenFromFile(GetWindowId(filepath), filepath);
            if (openedViewModel == null)
            {
                return;
            }

            ParameterBrowserView_V2 view = openedViewModel.View;
            view.ReconnectDataSource = () => viewModel.Reload();
            view.Dispose = () =>
            {
                view.CleanUp();
                return null;
            };

            var filename = Path.GetFileName(filepath);
            ModuleController.WindowHelper.Activate(GetWindowId(filepath), filename, filepath, ModuleName, () => viewModel.SerializedState, () => view, OnFileWindowClosed);

            // Applied after Activate; the view model's serialized state at that point is what the
            // navigation item stores.
            viewModel.IsDownloadToDriveButtonVisible = isDownloadToDriveBtnVisible;
            viewModel.IsViewInvisible = false;

            ModuleController.NavigationRegion.AddItemToFileDrive(filepath, ActionParameter, ModuleName, viewModel.SerializedState);
        }


        /// <summary>
        /// The serialize out parameter is first set to the module's own state, so the caller has a
        /// delegate even when deserialization fails. A valid drive or file state replaces it with
        /// the view model's state. DataSourceType 0 is a drive, 1 is a file, and any other value
        /// returns null.
        /// </summary>
        public override IView StartUp(string serializedState, ref Func <string> serialize )
        {

            // Restore ViewModel from serialized state
            ParameterBrowserState state = null;
            try
            {
                state = ClassSerializer.Deserialize(serializedState, typeof(ParameterBrowserState)) as ParameterBrowserState;
            } catch (ClassSerializationException)  {
                MessageBox.Show(InstanceContainer.Localization.GetTranslation("LoadParameterBrowserFail"));

            }
            serialize = GetSerializedState;

            // Reached after a ClassSerializationException (message already shown) or when the text
            // does not deserialize to a ParameterBrowserState.
            if (state == null)
            {
                return null;
            }

            if (state.DataSourceType == 0)
            {
                var viewModel = ModuleController.Container.Resolve<DriveParameterBrowserViewModel_V2>();
                ParameterBrowserView_V2 view = null;

                try
                {
                    view = viewModel.OpenFrom(GetWindowId(state.Identifier), state.Identifier, state.Channel, state.DriveNode).View;
                    view.ChangeDriveVisibility = Visibility.Collapsed;
                    view.VisibleColumns = state.VisibleColumns;
                }
                catch (Exception)
                {
                    view = viewModel.View;
                    view.IsActive = false; // Window Id is invalid, the view will not be visible
                }
                view.ReconnectDataSource = () => viewModel.Reload();
                view.Dispose = () =>
                {
                    // The drive view drops its reconnect callback before cleanup, unlike the file
                    // views.
                    view.ReconnectDataSource = null;
                    view.CleanUp();
                    return null;
                };
                serialize = () => viewModel.SerializedState;

                return view;
            }
            
            if (state.DataSourceType == 1)
            {
                var viewModel = ModuleController.Container.Resolve<FileParameterBrowserViewModel>();
                ParameterBrowserView_V2 view = null;
                try
                {
                    view = viewModel.OpenFromFile(GetWindowId(state.Identifier), state.Identifier).View;
                    view.VisibleColumns = state.VisibleColumns;
                    view.ChangeDriveVisibility = Visibility.Collapsed;

                    // Lower-cased first, so "A.IDX" also matches; only index files restore the
                    // invisible flag and re-add their navigation item.
                    if (Path.GetExtension(state.Identifier).ToLowerInvariant() == ".idx")
                    {
                        viewModel.IsViewInvisible = state.IsViewInvisible;
                        ModuleController.NavigationRegion.AddItemToFileDrive(state.Identifier, ActionParameter, ModuleName, viewModel.SerializedState);
                    }
                }
                catch (Exception)
                {
                    view = viewModel.View;
                    view.IsActive = false; // Window Id is invalid, the view will not be visible
                }
                serialize = () => viewModel.SerializedState;
                view.ReconnectDataSource = () => viewModel.Reload();
                view.Dispose = () =>
                {
                    view.CleanUp();
                    return null;
                };

                // An invisible index view gets its state and navigation item back but no visible
                // window.
                if (state.IsViewInvisible)
                {
                    return null;
                }
                return view;
            }

            return null;
        }


        /// <summary>
        /// Returns null when the dialog is cancelled or closed. Otherwise the chosen file is loaded
        /// through the repository and registered in the navigation region with this module's
        /// serialized state.
        /// </summary>
        public IDriveParameterSource GetDataSourceAndRegisterNavigation()
        {
            var fileBrowser = new OpenFileDialog();
            fileBrowser.CheckFileExists = true;
            fileBrowser.Multiselect = false;
            fileBrowser.Filter = InstanceContainer.Localization.GetTranslation("B2000 Parameter Files") + " (*.prx; *.prm;*.idx)|*.prx;*.prm;*.idx|.* (*.*)|*.*";

            bool? dialogOk = fileBrowser.ShowDialog();
            if (dialogOk.HasValue && dialogOk.Value)
            {
                IDriveParameterSource driveDataSource = ModuleController.Repository.Load(new FileInfo(fileBrowser.FileName));
                ModuleController.NavigationRegion.AddItemToFileDrive(fileBrowser.FileName, ActionParameter, ModuleName, GetSerializedState());
                return driveDataSource;
            } else return null;
        }

        #region private Methods

        /// <summary>
        /// Called by the navigation region with the drive name and the x and y values, which are
        /// passed straight to OpenFrom. Closing the window calls the view model's Dispose.
        /// </summary>
        private void NavigationAction(string driveName, int x, int y)
        {
            var viewModel = ModuleController.Container.Resolve<DriveParameterBrowserViewModel_V2>();
            var windowId = GetWindowId(driveName);
            var view = viewModel.OpenFrom(windowId, driveName, x, y).View;
            Drive = driveName;
            view.ReconnectDataSource = () => viewModel.Reload();


            view.Dispose = () =>
            {
                view.CleanUp();
                return null;
            };

            ModuleController.WindowHelper.Activate(windowId, driveName, ModuleName, () => viewModel.SerializedState, () => view, viewModel.Dispose);
        }

        


        /// <summary>
        /// Ignores x and y; reopening from the navigation item always shows the download-to-drive
        /// button.
        /// </summary>
        private void ActionParameter(string fileName, int x, int y)
        {
            OpenParameterSource(fileName, true);
        }


        private void OnFileWindowClosed(Guid windowId)
        {
        }


        // Default NavigationAction: click on Tab/ParameterBrowser
        private void OpenParameter()
        {
            var fileBrowser = new OpenFileDialog();
            fileBrowser.CheckFileExists = true;
            fileBrowser.Multiselect = false;
            // Three filter entries: parameter files (.prx, .prm), index files (.idx) and all
            // files.
            fileBrowser.Filter = string.Concat(new string[]
            {
                InstanceContainer.Localization.GetTranslation("B2000 Parameter Files"),
                " (*.prx; *.prm)|*.prx;*.prm|",
                InstanceContainer.Localization.GetTranslation("Index Files"),
                " (*.idx)|*.idx|",
                InstanceContainer.Localization.GetTranslation("All Files"),
                " (*.*)|*.*"
            });

            // The saved start location is used only when start-up arguments are active and the
            // directory still exists; otherwise the dialog picks its own folder.
            if (FactoryInstanceContainer.ABStartUpArgs.IsActive)
            {
                string savedDir = FactoryInstanceContainer.ABStartUpArgs.ParameterFileOpenLocation;
                if (Directory.Exists(savedDir))
                {
                    fileBrowser.InitialDirectory = savedDir;
                }
            }

            bool? dialogOk = fileBrowser.ShowDialog();
            if (dialogOk.HasValue && dialogOk.Value)
            {
                var fileInfo = new FileInfo(fileBrowser.FileName);
                // Example: "plant.idx" opens with the download button visible, "plant.prm" opens
                // with it hidden.
                if (fileInfo.Extension.ToLower() == ".idx")
                {
                    OpenParameterSource(fileBrowser.FileName, true);
                }
                else
                {
                    OpenParameterSource(fileBrowser.FileName, false);
                }
            }

        }

        /// <summary>
        /// Key is the module name joined with the path, e.g. "ParameterBrowserModuleV2" +
        /// "C:\\p\\a.prm", so drive and file windows share one id space per module.
        /// </summary>
        private Guid GetWindowId(string fileName)
        {
            return FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + fileName);
        }

        private void ChangeLanguage(object sender, LanguageChangedEventArgs e)
        {
            // Renames entries from the stored title to the freshly translated one, then stores the
            // new title for the next change.
            ModuleController.NavigationRegion.ChangeLanguage(_oldWindowTitle, WindowTitle);
            _oldWindowTitle = WindowTitle;
        }

        /// <summary>
        /// Delegates to the base class SerializedState; used as the fallback serializer in StartUp
        /// and as navigation state in GetDataSourceAndRegisterNavigation.
        /// </summary>
        private string GetSerializedState()
        {
            return this.SerializedState;
        }

        #endregion
    }
}
