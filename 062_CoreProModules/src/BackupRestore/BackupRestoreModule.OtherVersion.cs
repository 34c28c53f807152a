/*
 * Adds backup and restore entry points to the application: a per-drive navigation item that opens
 * a single-drive window, and a menubar command that opens the network backup window. StartUp
 * reopens the single-drive window for the drive named in saved state, if that drive still exists.
 * While the network backup window is open, its close request is routed to CloseWindow, which asks
 * WindowActivator to close it.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Microsoft.Practices.Prism.Mvvm;
using Unity;
using Core.Lib.BaseClass;
using CorePro.Modules.BackupRestore.ViewModel;
using Core.Lib.Events;
using Core.Modules.StatusWindow;

namespace CorePro.Modules.BackupRestore
{
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("RepositoryModule")]
    [ModuleDependency("DriveNavigationProModule")]
    [ModuleDependency("MenubarModule")]
    [Module(ModuleName = "BackupRestoreModule")]
    public partial class BackupRestoreModule : BaseModuleWithWindowActivator
    {
        /// <summary>
        /// Always returns true, so this module never holds up closing.
        /// </summary>
        public override bool CanClose()
        {
            return true;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Selecting this navigation item calls ActivateSingleDriveBackupRestoreProViewModel
            // with the chosen drive's name, channel and node.
            AddDriveNavigationItem("BackupRestorePro", ref DriveNavigationProItem, ActivateSingleDriveBackupRestoreProViewModel);

            MenubarService.Add(ModuleName, "Backup Restore Pro", ShowNetworkBackupWindowCommand, null, MenubarCategory.BackupRestore, null, "CoreProLogo.png");
        }

        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            StatusDriveDTO statusDriveDTO = null;
            try
            {
                statusDriveDTO = (StatusDriveDTO)ClassSerializer.Deserialize(serializedState, typeof(StatusDriveDTO));
            }
            catch (ClassSerializationException)
            {
                // Unreadable saved state shows a localized message and opens nothing.
                System.Windows.MessageBox.Show(LocalizationProvider.GetTranslation("RestoreConfigSettingsUnavailableText"));
                return null;
            }
            IDrive lastDrive = DriveService.GetDrive(statusDriveDTO.Channel, statusDriveDTO.DriveNode);
            // Reopens the window only if the saved channel and node still resolve to a drive.
            if (lastDrive != null)
                WindowActivator.ActivateWindow<SingleDriveBackupRestoreProViewModel>(lastDrive.Name, lastDrive.Channel, lastDrive.DriveNode, "BackupRestorePro");

            // Always returns null, even after reopening the drive window.
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the close handler so the view model no longer calls back into a disposed
            // module.
            NetworkBackupViewModel viewModel = WindowActivator.GetViewModel<NetworkBackupViewModel>(NetworkBackupViewName);
            if (viewModel != null)
                viewModel.CloseWindowRequest -= CloseWindow;

            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);
            // Refreshes the navigation item's text in the new language after base handling.
            UpdateDriveNavigationItemName("BackupRestorePro", ref DriveNavigationProItem);
        }

        #region Module Navigation

        /// <summary>
        /// Activation filter: a NetworkBackupViewModel is initialized and allowed, while any other
        /// model is refused; translationKey is left unchanged.
        /// </summary>
        private bool PermissionFilter(IViewModel model, ref string translationKey)
        {
            NetworkBackupViewModel backupModel = model as NetworkBackupViewModel;
            if (backupModel == null)
                return false;

            backupModel.Initialize();
            return true;
        }

        private void ShowNetworkBackupWindow(object o)
        {
            NetworkBackupViewModel viewModel = WindowActivator.ActivateWindow<NetworkBackupViewModel>(NetworkBackupViewName, "BackupRestore", true, PermissionFilter);
            if (viewModel != null)
            {
                // Removing the handler before adding it keeps a single subscription when the
                // window is activated again, so one request closes it once.
                viewModel.CloseWindowRequest -= CloseWindow;
                viewModel.CloseWindowRequest += CloseWindow;
            }
        }

        private void ActivateSingleDriveBackupRestoreProViewModel(string driveName, int channel, int driveNode)
        {
            WindowActivator.ActivateWindow<SingleDriveBackupRestoreProViewModel>(driveName, channel, driveNode, "BackupRestorePro");
        }
        #endregion

        #region Window Navigation

        private void CloseWindow(object sender, EventArgs e)
        {
            WindowActivator.CloseWindow<NetworkBackupViewModel>(NetworkBackupViewName);
        }
        #endregion
    }
}
