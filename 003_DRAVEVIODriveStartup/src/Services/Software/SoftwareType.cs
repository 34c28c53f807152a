/*
 * Describes one software type, read from or written to XML by XmlSerializer.
 */
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Services.Software
{
    /// <summary>
    /// The four properties map to XML attributes on this element, not child elements.
    /// </summary>
    [XmlRoot("SoftwareType")]
    public class SoftwareType
    {
        [XmlAttribute("boardPlatform")]
        public string BoardPlatform { get; set; }

        [XmlAttribute("boardType")]
        public string BoardType { get; set; }

        [XmlAttribute("driveType")]
        public string DriveType { get; set; }

        [XmlAttribute("prefix")]
        public string Prefix { get; set; }
    }
}
