/*
 * Holds the default configpkg language as an XML element. Name, DisplayName and LanguageId are
 * written and read, while the numeric ConfigpkgLanguageEnum attribute and the CultureInfo
 * attribute are only read. The LanguageId and ConfigpkgLanguageInt setters each fill in the other
 * value through ConfigpkgLanguageMapper when that value is still unset, so either attribute can
 * restore both.
 */
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using System.Globalization;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    [XmlRootAttribute("DefaultConfigpkgLanguage")]
    [System.ServiceModel.XmlSerializerFormat()]
    public class ConfigpkgLanguageSettingsItemDTO : object
    {
        protected string languageId;

        public ConfigpkgLanguageSettingsItemDTO()
        {
        }

        /// <summary>
        /// Assigns the enum before LanguageId, so the LanguageId setter keeps the source's enum and
        /// maps the id only when the source enum is NotSelected.
        /// </summary>
        public ConfigpkgLanguageSettingsItemDTO(IConfigpkgLanguageSourceItem ConfigpkgLanguageSourceItem)
        {
            Name = ConfigpkgLanguageSourceItem.Name;
            DisplayName = ConfigpkgLanguageSourceItem.DisplayName;
            ConfigpkgLanguageEnum = ConfigpkgLanguageSourceItem.ConfigpkgLanguageEnum;
            LanguageId = ConfigpkgLanguageSourceItem.LanguageId;
        }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("DisplayName")]
        public string DisplayName { get; set; }

        [XmlIgnore]
        public ConfigpkgLanguageEnum ConfigpkgLanguageEnum { get; set; }

        [XmlAttribute("LanguageId")]
        public string LanguageId
        {
            get => languageId;
            set
            {
                languageId = value;
                // Only an unset enum is derived from the id; an enum that is already set, by the
                // constructor or the numeric attribute, is kept even if it disagrees with the id.
                if (ConfigpkgLanguageEnum == ConfigpkgLanguageEnum.NotSelected)
                {
                    ConfigpkgLanguageEnum = ConfigpkgLanguageMapper.ToEnum(languageId);
                }
            }
        }

        [XmlAttribute("ConfigpkgLanguageEnum")]
        public int ConfigpkgLanguageInt
        {
            get
            {
                return (int)ConfigpkgLanguageEnum;
            }

            set
            {
                ConfigpkgLanguageEnum = (ConfigpkgLanguageEnum)value;
                CultureInfo cultureInfo = ConfigpkgLanguageMapper.ToCultureInfo(ConfigpkgLanguageEnum, true);

                if (string.IsNullOrWhiteSpace(LanguageId))
                {
                    LanguageId = cultureInfo.Name;
                }
            }
        }

        /// <summary>
        /// Returning false makes XmlSerializer skip this attribute when writing while still reading
        /// it, so the enum is saved through LanguageId alone.
        /// </summary>
        public bool ShouldSerializeConfigpkgLanguageInt()
        {
            return false;
        }

        [XmlAttribute("CultureInfo")]
        public string CultureInfo { get; set; }

        public bool ShouldSerializeCultureInfo()
        {
            return false;
        }
    }
}
