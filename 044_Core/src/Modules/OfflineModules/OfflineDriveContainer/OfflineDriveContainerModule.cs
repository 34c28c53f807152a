/*
 * Adds a File-menu command that creates an offline drive file and opens it in the parameter
 * browser. The constructor registers the command, builds and freezes a gradient brush, and gives
 * the window manager to the static OfflineDriveHelper. When clicked, the flow shows a dialog for a
 * drive selection and a target path, and adds the drive to the offline drive server. It then loads
 * the drive's parameter source into a view model from the Unity container, applies the drive's
 * backup values, and saves the file. Last, it waits until the file is free and asks the parameter
 * browser to open it. A cancelled dialog or a null selection, drive or parameter source ends the
 * flow without a message.
 */
using ActiproSoftware.Windows.Controls.Docking;
using Core.Backup;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OfflineModules.OfflineDrive;
using Core.Modules.ParameterBrowser;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Microsoft.Win32;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
    public class OfflineDriveContainerModule : IModule
    {
        // Fields...
        private readonly IDriveNavigationRegisterCallback _navigationCallback;
        /// <summary>
        /// Bound to the menu entry; the parameter is ignored and every invocation runs
        /// CreateOfflineDrive.
        /// </summary>
        readonly DelegateCommand<object> CreateOfflineDriveCommand;
        private readonly IWindowManager _iWindowManager;

        IMenuBar _menubar;

        Brush t_brush;

        IUnityContainer _m_container;
        // Constructors...
        public OfflineDriveContainerModule(IUnityContainer unity_container, IMenuBar menu_bar, IDriveNavigationRegisterCallback navigation_callback, IWindowManager window_manager)
        {
            _m_container = unity_container;
            _menubar = menu_bar;
            this._navigationCallback = navigation_callback;
            this._iWindowManager = window_manager;


            CreateOfflineDriveCommand = new DelegateCommand<object>(OnCreateOfflineDrive);
            CreateOfflineDriveCommand.IsActive = true;
            // ModuleName is read here without trouble, because property initializers run before
            // the constructor body.
            _menubar.Add(ModuleName, ResourceKeys.ResourceKey.VIEW, CreateOfflineDriveCommand, null, MenubarCategory.File, null, ResourceKeys.ResourceKey.PARAMETER_COMPARISON);


            // Vertical gradient: relative points (0,0) to (0,1) run top to bottom, going dark
            // orange at 0.0, orange at 0.5 and grey (138,138,138) at 1.0.
            LinearGradientBrush backgroundBrush = new LinearGradientBrush();
            backgroundBrush.StartPoint = new Point(0, 0);
            backgroundBrush.EndPoint = new Point(0, 1);
            backgroundBrush.GradientStops.Add(new GradientStop(Brushes.DarkOrange.Color, 0.0));
            backgroundBrush.GradientStops.Add(new GradientStop(Brushes.Orange.Color, 0.5));
            backgroundBrush.GradientStops.Add(new GradientStop(Color.FromRgb(138, 138, 138), 1.0));
            t_brush = backgroundBrush;
            // A frozen brush is immutable, so WPF skips change tracking and the brush can be used
            // from other threads; CanFreeze guards against a brush that cannot be frozen.
            if (t_brush.CanFreeze)
                t_brush.Freeze();


            // Set at construction, so the helper already has the window manager before any click
            // reaches CreateOfflineDrive.
            OfflineDriveHelper.SetWindowManager(_iWindowManager);
        }

        #region Implementation of IModule
        public string ModuleName { get; private set; } = "OfflineDriveModule";

        public void Initialize()
        {

        }
        #endregion

        #region Methods
        private void SelectDocumentTab(Guid windowId)
        {
        }
        private Guid GetWindowId(string suffix)
        {
            // The id key is the module name plus the suffix; for example, the suffix "_Edit" gives
            // "OfflineDriveModule_Edit".
            return FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + suffix);
        }
        private void CreateOfflineDrive()
        {
            OfflineDriveSelector.Instance.InitalizeContainer();

            CreateOfflineDriveDialog createOfflineDriveDialog = new CreateOfflineDriveDialog();
            // A false result from the dialog ends the flow before anything is added to the server.
            if (!createOfflineDriveDialog.CreateCustomWindow(null, false, true))
                return;

            OfflineDriveItemRef selection = createOfflineDriveDialog.GetSelection();
            string fileLocation = createOfflineDriveDialog.GetFileLocation();
            if (selection == null)
                return;

            string registerName = OfflineDriveHelper.OfflineDriveRegisterName(selection);
            // The `as` cast yields null when AddDrive returns a drive of another type, and that
            // ends the flow the same way as a missing drive.
            OfflineDriveX80 offlineDrive = ((OfflineDriveServer)OfflineDriveSelector.Instance.Server).AddDrive(selection, registerName, false) as OfflineDriveX80;
            if (offlineDrive == null)
                return;
            if (offlineDrive.ParameterSource == null)
                return;

            OfflineParameterBrowserViewModel viewModel = _m_container.Resolve<OfflineParameterBrowserViewModel>();
            if (viewModel != null)
            {
                viewModel.Initialize();
                // The returned view model replaces the resolved one, so it is the one saved and
                // later disposed.
                viewModel = viewModel.LoadOfflineDrive(offlineDrive.ParameterSource);
                _m_container.Resolve<IBackupFileItemsReader>();

                MemoryStream backupContainer = offlineDrive.GetBackupContainer();
                // A failed update is only logged; the file is still saved and opened.
                if (!viewModel.UpdateValues(backupContainer))
                    Logger.Instance.Error("Updating the offline drive values failed.");

                viewModel.SaveOfflineDrive(fileLocation);

                // Polls up to 50 times, one second apart (about 50 s at most), for an exclusive
                // FileShare.None open of the saved file. An IOException means another handle still
                // holds it. After the last try, the file is opened anyway.
                for (int i = 0; i < 50; i++)
                {
                    FileStream fileStream = null;
                    bool fileReady;
                    try
                    {
                        fileStream = File.Open(fileLocation, FileMode.Open, FileAccess.Read, FileShare.None);
                        fileReady = true;
                    }
                    catch (IOException)
                    {
                        fileReady = false;
                    }
                    finally
                    {
                        if (fileStream != null)
                            fileStream.Close();
                    }

                    if (fileReady)
                        break;

                    Thread.Sleep(1000);
                }

                try
                {
                    // Any exception from resolving or opening is caught here, shown to the user
                    // and logged, so it never leaves the menu command.
                    InstanceContainer.UnityContainer.Resolve<Core.Modules.ParameterBrowser.Interface.IParameterBrowserModuleOpenFile>().OpenOfflineFile(fileLocation);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("The offline drive file could not be opened.");
                    Logger.Instance.Error("Opening the offline drive file failed: " + ex.Message);
                }
            }

            // Runs whether opening succeeded or not, releasing the view model that
            // LoadOfflineDrive returned.
            if (viewModel != null)
                viewModel.Dispose();
        }
        #endregion

        #region EventMethods
        private void OnCreateOfflineDrive(object parameter)
        {
            this.CreateOfflineDrive();
        }
        #endregion
    }
}
