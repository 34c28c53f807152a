/*
 * Fault-fixing settings: toggles for automatic backup and for loading a fixing package, each with
 * an enabled flag, a read-only backup file path and two Prism commands. Initialize takes the
 * backup file name provider.
 */
using FirmwareManager.Common.Providers;
using Microsoft.Practices.Prism.Commands;

namespace FirmwareManager.FaultFixingUserInterface.ViewModels
{
    public interface IFaultFixingSettingsViewModel
    {
        bool AutomaticBackup { get; set; }

        bool AutomaticBackupEnabled { get; set; }

        bool LoadFixingPackage { get; set; }

        bool LoadFixingPackageEnabled { get; set; }

        string PathBackupFile { get; }

        DelegateCommand SetLocalizationBackupFileCommand { get; set; }
        DelegateCommand SettingsButton { get; set; }

        void Initialize(IBackupFileNameProvider backupParameterFileNameProvider);
    }
}
