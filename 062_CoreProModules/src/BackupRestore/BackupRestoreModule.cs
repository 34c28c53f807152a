/*
 * Registers a per-drive backup and restore tab in the drive navigation for both online and offline
 * virtual drives, plus a File menu entry that opens a single network backup window. Both the tab
 * and StartUp open a SingleDriveBackupRestoreProViewModel through WindowActivator, keyed by drive
 * name, channel and drive node. The network backup window is keyed by ViewIdentifier, and its
 * close request is routed back through WindowActivator. Dispose detaches that handler if the
 * window still exists.
 */
using System;
using CorePro.Modules.BackupRestore.ViewModel;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.StatusWindow;
using Microsoft.Practices.Prism.Modularity;

namespace CorePro.Modules.BackupRestore
{
    /// <summary>
    /// Modul des Backup- & Restore-Fensters
    /// </summary>
    [Module(ModuleName = "BackupRestoreModule"), ModuleDependency(
        "RepositoryModule", 
        "DriveNavigationProModule", 
        "WindowManagerModule", 
        "MenubarModule")]
    public partial class BackupRestoreModule : BaseModuleWithWindowActivator
    {
        public override bool CanClose()
        {
            // The module never vetoes closing.
            return true;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Both registrations share the tab name and view factory, so online and offline
            // virtual drives open the same per-drive view.
            AddDriveNavigationItem(CoreProModuleResources.LOWER_RIGHT_FIRST_TAB_NAME, ref _driveNavigationItem, _createSingleBackupRestoreProView);

            AddDriveNavigationItemToOfflineVirtualDrives(CoreProModuleResources.LOWER_RIGHT_FIRST_TAB_NAME, ref _driveNavigationItem, _createSingleBackupRestoreProView);

            Menubar.Add(ModuleName, CoreProModuleResources.MenuItemName, _createNetworkBackupWindowCommand,
                        null, MenubarCategory.File, null);
        }

        /// <summary>
        /// The view is opened through WindowActivator rather than returned, so every path returns
        /// null.
        /// </summary>
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            IUiDrive drive;

            try
            {
                var driveDto = (StatusDriveDTO)ClassSerializer.Deserialize(serializedState, typeof(StatusDriveDTO));

                drive = Repository.GetDrive(driveDto.Channel, driveDto.DriveNode);
            }
            catch (ClassSerializationException)
            {
                // A state string that cannot be deserialized shows a translated message and opens
                // nothing.
                System.Windows.MessageBox.Show(LocalizationProvider.GetTranslation("Not deserializable"));

                return null;
            }

            // If no drive matches the stored channel and drive node, nothing is opened.
            if (drive != null)
            {
                WindowActivator.ActivateWindow<SingleDriveBackupRestoreProViewModel>(drive.Name, drive.Channel, drive.DriveNode, CoreProModuleResources.LOWER_RIGHT_FIRST_TAB_NAME);
            }

            return null;
        }

        protected override void Dispose(bool disposing)
        {
            var viewModel = WindowActivator.GetViewModel<NetworkBackupViewModel>(ViewIdentifier);

            if (viewModel != null)
            {
                viewModel.CloseWindowRequest -= ViewModel_CloseWindowRequest;
            }

            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);

            // Renames the navigation tab so its label follows the new language.
            UpdateDriveNavigationItemName(CoreProModuleResources.LOWER_RIGHT_FIRST_TAB_NAME, ref _driveNavigationItem);
        }

        private void CreateNetworkBackupProWindow(object e)
        {
            NetworkBackupViewModel viewModel;

            viewModel = WindowActivator.ActivateWindow<NetworkBackupViewModel>(ViewIdentifier,
                CoreProModuleResources.STANDARD_WINDOW_TITLE, true, (IViewModel model, ref string translationKey) =>
                {
                    var networkBackupViewModel = model as NetworkBackupViewModel;

                    if (networkBackupViewModel == null)
                    {
                        return false;
                    }

                    networkBackupViewModel.Initialize();

                    return true;
                });

            if (viewModel != null)
            {
                // Removing before adding keeps one subscription even when the menu command is used
                // again on an existing window.
                viewModel.CloseWindowRequest -= ViewModel_CloseWindowRequest;
                viewModel.CloseWindowRequest += ViewModel_CloseWindowRequest;
            }
        }

        private void _createSingleBackupRestoreProView(string name, int channel, int driveNode)
        {
            WindowActivator.ActivateWindow<SingleDriveBackupRestoreProViewModel>(name, channel, driveNode, CoreProModuleResources.LOWER_RIGHT_FIRST_TAB_NAME);
        }

        private void ViewModel_CloseWindowRequest(object sender, EventArgs e)
        {
            // Closes by ViewIdentifier, the same key used when the window was activated.
            WindowActivator.CloseWindow<NetworkBackupViewModel>(ViewIdentifier);
        }
    }
}
