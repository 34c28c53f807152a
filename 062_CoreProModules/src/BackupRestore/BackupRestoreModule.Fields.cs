/*
 * Builds the backup/restore module. The constructor hands the shared module services and the
 * module name to the base class, keeps the menu bar and drive service, and creates the command
 * that opens the network backup window. These are read-only once the constructor ends; only the
 * navigation item name stays writable.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.Commands;
using Unity;

namespace CorePro.Modules.BackupRestore
{
    /// <summary>The module's construction: the services its Initialize and handlers use, from the container.</summary>
    public partial class BackupRestoreModule
    {
        /// <summary>Identifier of the network backup window.</summary>
        private const string ViewIdentifier = "NetworkBackup";

        private readonly IMenuBar Menubar;
        private readonly IDriveService Repository;
        private readonly DelegateCommand<object> _createNetworkBackupWindowCommand;
        private string _driveNavigationItem;

        /// <summary>
        /// nameof yields "BackupRestoreModule", so a class rename changes the name the base class
        /// receives.
        /// </summary>
        public BackupRestoreModule(IUnityContainer container, ILocalizationProvider localizationProvider,
            IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
            IIconService iconService, IMenuBar menubar, IDriveService repository)
            : base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator, iconService, nameof(BackupRestoreModule))
        {
            Menubar = menubar;
            Repository = repository;
            // One command instance per module, so every binding to it shares it.
            _createNetworkBackupWindowCommand = new DelegateCommand<object>(CreateNetworkBackupProWindow);
        }
    }
}
