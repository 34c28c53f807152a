/*
 * Holds fault-fixing settings: a backup file path, and toggles for automatic backup and for
 * loading a fixing package, each with an enabled flag. Two commands set the backup location and
 * handle the settings button. Initialize takes an IBackupFileNameProvider.
 */
using Microsoft.Practices.Prism.Commands;

using FirmwareManager.Common.Providers;

namespace FirmwareManager.FaultFixingUserInterface.ViewModels
{
    public interface IFaultFixingSettingsViewModel
    {
        string PathBackupFile { get; }

        bool AutomaticBackup { get; set; }

        bool AutomaticBackupEnabled { get; set; }

        bool LoadFixingPackage { get; set; }

        bool LoadFixingPackageEnabled { get; set; }

        DelegateCommand SetLocalizationBackupFileCommand { get; set; }

        DelegateCommand SettingsButton { get; set; }

        void Initialize(IBackupFileNameProvider backupParameterFileNameProvider);
    }
}
