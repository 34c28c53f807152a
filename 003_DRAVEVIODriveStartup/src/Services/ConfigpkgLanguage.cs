/*
 * Holds one selectable language: its enum value, culture name, display text, package-default flag
 * and id. One constructor derives these from the culture that ConfigpkgLanguageMapper gives for
 * the enum, while the other stores the caller's values unchanged.
 */
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;

namespace DRAVEVIO.DriveStartup.Services
{
    public class ConfigpkgLanguage : IConfigpkgLanguage
    {
        
        public ConfigpkgLanguage()
        {
        }

        public ConfigpkgLanguage(ConfigpkgLanguageEnum configpkgLanguageEnum, bool isConfigpkgDefault)
        {
            ConfigpkgLanguageEnum = configpkgLanguageEnum;
            var cultureInfo = ConfigpkgLanguageMapper.ToCultureInfo(ConfigpkgLanguageEnum, true);
            Name = cultureInfo.Name;
            // NotSelected shows the localized not-specified text instead of a culture's native
            // name.
            var language = configpkgLanguageEnum != ConfigpkgLanguageEnum.NotSelected
                ? cultureInfo.NativeName
                : Resources.StringResources.NOTSPECIFIED;
            // For the default language the text is built from the Configpkg_Language_Default
            // format with the language text and the default tag.
            DisplayName = isConfigpkgDefault ? string.Format(Resources.StringResources.Configpkg_Language_Default, language, Resources.StringResources.Configpkg_Language_DefaultTag) : language;
            this.IsConfigpkgDefault = isConfigpkgDefault;
            // Name and LanguageId both get the culture name here, whereas the other constructor
            // lets them differ.
            LanguageId = cultureInfo.Name;
        }

        public ConfigpkgLanguage(ConfigpkgLanguageEnum configpkgLanguageEnum, string name, string displayName, bool isConfigpkgDefault, string languageId)
        {
            ConfigpkgLanguageEnum = configpkgLanguageEnum;
            Name = name;
            DisplayName = displayName;
            IsConfigpkgDefault = isConfigpkgDefault;
            LanguageId = languageId;
        }

        public ConfigpkgLanguageEnum ConfigpkgLanguageEnum { get; set; }

        public string DisplayName { get; set; }

        public bool IsConfigpkgDefault { get; set; }

        public string LanguageId { get; set; }

        public string Name { get; set; }
    }
}
