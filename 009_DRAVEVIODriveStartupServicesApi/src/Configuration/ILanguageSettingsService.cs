namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    /// <summary>
    /// Reads and writes the language settings (application, configuration package and drive languages).
    /// </summary>
    public interface ILanguageSettingsService
    {
        LanguageSettingsDTO LoadLanguageSettings();

        void SaveApplicationLanguageSettings(ApplicationLanguageSettingsItemDTO applicationLanguageSettingsItem);

        void SaveConfigpkgLanguageSettings(ConfigpkgLanguageSettingsItemDTO configpkgLanguageSettingsItem);

        void SaveDriveLanguageSettings(DriveLanguageSettingsItemDTO driveLanguageSettingsItem);

        void SaveLanguageSettings(LanguageSettingsDTO languageSettings);
    }
}
