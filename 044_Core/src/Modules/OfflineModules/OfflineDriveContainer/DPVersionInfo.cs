/*
 * Holds two XML attribute strings, fileFormat and parameterFormat, that XmlSerializer reads and
 * writes.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
    public class DPVersionInfo
    {
        [XmlAttribute( "fileFormat" )]
        public string fileFormat;

        [XmlAttribute( "parameterFormat" )]
        public string parameterFormat;
    }
}
