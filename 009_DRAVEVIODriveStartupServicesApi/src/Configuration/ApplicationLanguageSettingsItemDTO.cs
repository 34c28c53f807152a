/*
 * Serializes one application language as a DefaultApplicationLanguage XML element with its name,
 * display name and culture identifier as attributes, filled either by the serializer or from a
 * language source item.
 */
using System.Globalization;
using System.ServiceModel;
using System.Xml.Serialization;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    [XmlSerializerFormat]
    [XmlRoot("DefaultApplicationLanguage")]
    public class ApplicationLanguageSettingsItemDTO
    {
        public ApplicationLanguageSettingsItemDTO()
        {
        }

        public ApplicationLanguageSettingsItemDTO(IApplicationLanguageSourceItem driveLangaugeSourceItem)
        {
            Name = driveLangaugeSourceItem.Name;
            DisplayName = driveLangaugeSourceItem.DisplayName;
            // Only the numeric culture identifier is kept, not the CultureInfo object itself.
            LCID = driveLangaugeSourceItem.CultureInfo.LCID;
        }

        [XmlAttribute("DisplayName")]
        public string DisplayName { get; set; }

        [XmlAttribute("LCID")]
        public int LCID { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }
    }
}
