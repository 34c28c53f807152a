/*
 * Holds the default drive language as an XML element, mirroring the configpkg item but using
 * DriveLanguageMapper and DriveLanguageEnum. Name, DisplayName and LanguageId are written and
 * read, while the numeric enum attribute is only read. The LanguageId and DriveLanguageInt setters
 * each derive the other value through the mapper when that value is still unset.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLangauge;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using System.Globalization;
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    [XmlRootAttribute("DefaultDriveLanguage")]
    [System.ServiceModel.XmlSerializerFormat()]
    public class DriveLanguageSettingsItemDTO : object
    {
        protected string languageId;

        public DriveLanguageSettingsItemDTO()
        {
        }

        /// <summary>
        /// Sets the enum first, so assigning LanguageId afterwards derives the enum only when the
        /// source reports NotSelected.
        /// </summary>
        public DriveLanguageSettingsItemDTO(IDriveLanguageSourceItem driveLangaugeSourceItem)
        {
            Name = driveLangaugeSourceItem.Name;
            DisplayName = driveLangaugeSourceItem.DisplayName;
            DriveLanguageEnum = driveLangaugeSourceItem.DriveLanguageEnum;
            LanguageId = driveLangaugeSourceItem.LanguageId;
        }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("DisplayName")]
        public string DisplayName { get; set; }

        [XmlIgnore]
        public DriveLanguageEnum DriveLanguageEnum { get; set; }

        [XmlAttribute("LanguageId")]
        public string LanguageId
        {
            get => languageId;
            set
            {
                languageId = value;
                if (DriveLanguageEnum == DriveLanguageEnum.NotSelected)
                {
                    DriveLanguageEnum = DriveLanguageMapper.ToEnum(languageId);
                }
            }
        }

        [XmlAttribute("DriveLanguageEnum")]
        public int DriveLanguageInt
        {
            get
            {
                return (int)DriveLanguageEnum;
            }

            set
            {
                DriveLanguageEnum = (DriveLanguageEnum)value;
                CultureInfo cultureInfo = DriveLanguageMapper.ToCultureInfo(DriveLanguageEnum);

                // A LanguageId that is already set, for example one read earlier from the XML,
                // wins over the culture name mapped from the number.
                if (string.IsNullOrWhiteSpace(LanguageId))
                {
                    LanguageId = cultureInfo.Name;
                }
            }
        }

        /// <summary>
        /// Keeps the number out of written XML, though it is still accepted when reading.
        /// </summary>
        public bool ShouldSerializeDriveLanguageInt() { return false; }
    }
}
