/*
 * Holds one string key and value pair, both stored as XML attributes.
 */
using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.Packaging
{
    public class KeyValue
    {
        public KeyValue()
        {
        }

        [XmlAttribute("Key")]
        public string Key { get; set; }


        [XmlAttribute("Value")]
        public string Value { get; set; }
    }
}
