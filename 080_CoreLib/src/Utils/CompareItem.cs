/*
 * Holds one version string, which XmlSerializer writes as an attribute named version instead of a
 * child element.
 */
using Core.Lib.Interface;

namespace Core.Lib.Utils
{
    using System.Xml.Serialization;

    public class CompareItem
    {
        private string _version;

        [XmlAttribute]
        public string version
        {
            get => _version;
            set => _version = value;
        }
    }
}
