namespace DRAVEVIO.DS.DriveStartup.Core.Settings
{
    public partial class DriveStartupAppDataSettingsProvider
    {
        /// <summary>The settings file in the versioned settings folder.</summary>
        private const string AppDataSettingsFileName = "DriveStartupSettings.xml";
    }
}

namespace DRAVEVIO.DS.DriveStartup.Core.Settings.Storage
{
    public partial class MajorVersionedDsAppDataSettingsStorageProvider
    {
        /// <summary>The settings folder of a major version ({0}).</summary>
        private const string AppDataSettingsStorageFolderName = "V{0}";
    }

    /// <summary>
    /// The assemblies whose version and company name place the settings.
    /// </summary>
    internal static class AssemblyNames
    {
        public const string DriveStartupWork = "DRAVEVIO.DriveStartup";
    }

    internal static class DriveStartupAssemblyNames
    {
        public const string DriveStartupUi = "DRAVEVIO.DriveStartup";
    }

    internal static class ErrorMessages
    {
        public const string AssemblyNotFound = "The assembly {0} is not loaded.";
    }
}

namespace DRAVEVIO.DS.DriveStartup.Core.Validation.Configuration
{
    /// <summary>
    /// The configuration items the configuration validator compares.
    /// </summary>
    internal static class ConfigurationSettings
    {
        public const string BUILD_NUMBER = DRAVEVIO.Model.Project.ConfigurationItems.SoftwareVersion;

        public const string DONGLE_ID = DRAVEVIO.Model.Project.ConfigurationItems.DongleIdsKey;
    }
}
