/*
 * Groups the three default language items (application, configpkg and drive) under one
 * LanguageSettings root, each serialized as a child element named after its property.
 */
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    [XmlRootAttribute("LanguageSettings")]
    [System.ServiceModel.XmlSerializerFormat()]
    public class LanguageSettingsDTO
    {
        public ApplicationLanguageSettingsItemDTO DefaultApplicationLanguage { get; set; }
        public ConfigpkgLanguageSettingsItemDTO DefaultConfigpkgLanguage { get; set; }
        public DriveLanguageSettingsItemDTO DefaultDriveLanguage { get; set; }
    }
}
