/*
 * Startup task that writes default ApplicationSettings through the settings provider, but only
 * when no file exists at the provider's SettingsFilePath. An existing settings file is left
 * untouched.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DS.DriveStartup.Core.Api.Settings;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.Model.Settings;
using System.IO.Abstractions;

namespace DRAVEVIO.DS.DriveStartup.Core.StartupTasks
{
    [ExecutionOrder(Order = 0)]
    public class CreateAppDataSettingsFile : IStartupTask
    {
        private readonly IAppDataSettingsProvider driveStartupSettingsProvider;

        private readonly IFileSystem fileSystem;

        public CreateAppDataSettingsFile(IFileSystem fileSystem, IAppDataSettingsProvider driveStartupSettingsProvider)
        {
            this.fileSystem = fileSystem;
            this.driveStartupSettingsProvider = driveStartupSettingsProvider;
        }

        public void Execute()
        {
            // The existence check comes before the save, so user-edited settings survive every
            // startup and only a missing file gets defaults.
            if (!fileSystem.File.Exists(driveStartupSettingsProvider.SettingsFilePath))
            {
                driveStartupSettingsProvider.SaveSettings(new ApplicationSettings());
            }
        }
    }
}
