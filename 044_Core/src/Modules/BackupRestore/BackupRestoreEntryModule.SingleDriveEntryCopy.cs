/*
 * Adds a navigation entry for backing up and restoring a single drive, and opens that drive's
 * entry window either when the entry is activated or when a saved state is restored. Both paths
 * end in WindowActivator.ActivateWindow with the drive's name, channel and node plus the module
 * display name. StartUp never returns a view, and the window is opened as a side effect. On a
 * language change, the same navigation item is renamed.
 */
using System;
using Microsoft.Practices.Prism.Modularity;
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using Core.Lib.Interface;
using System.Windows;
using Core.Modules.StatusWindow;
using Core.Modules.BackupRestore.ViewModel;

namespace Core.Modules.BackupRestore
{
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("RepositoryModule")]
    [ModuleDependency("DriveNavigationModule")]
    [Module(ModuleName = "BackupRestoreEntryModule")]
    public partial class BackupRestoreEntryModule : BaseModuleWithWindowActivator
    {
        public override bool CanClose()
        {
            return true;
        }

        public override void Initialize()
        {
            base.Initialize();
            
            // The item field is passed by ref so the helper may assign it, and OnLanguageChanging
            // later renames that same field.
            AddDriveNavigationItem(moduleDisplayName, ref _singleDriveEntryItem,
                new Action<string, int, int>(ActivateSingleDriveEntry));
        }

        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            StatusDriveDTO dto;
            try
            {
                // The serialized state carries only channel and drive node. A serialization
                // failure shows a localized message and returns null rather than throwing.
                dto = (StatusDriveDTO)ClassSerializer.Deserialize(serializedState, typeof(StatusDriveDTO));
            }
            catch (ClassSerializationException)
            {
                MessageBox.Show(LocalizationProvider.GetTranslation("StateDescription_NoInformation"));
                return null;
            }
            // If no drive matches the stored channel and node, nothing opens and null is still
            // returned.
            IUiDrive drive = this._driveService.GetDrive(dto.Channel, dto.DriveNode);
            if (drive != null)
            {
                this.WindowActivator.ActivateWindow<SingleDriveBackupRestoreEntryViewModel>(drive.Name, drive.Channel, drive.DriveNode, moduleDisplayName);
                return null;
            }
            return null;
        }

        #region IDispose Members

        protected override void Dispose(bool disposing)
        {
            _driveService = null;
            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);
            UpdateDriveNavigationItemName(moduleDisplayName, ref _singleDriveEntryItem);
        }
        #endregion

        private void ActivateSingleDriveEntry(string name, int channel, int driveNode)
        {
            this.WindowActivator.ActivateWindow<SingleDriveBackupRestoreEntryViewModel>(name, channel, driveNode, moduleDisplayName);
        }
    }
}
