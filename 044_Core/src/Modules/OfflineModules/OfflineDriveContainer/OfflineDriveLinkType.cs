/*
 * Refers to a linked item through link, linktype and version XML attributes.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class OfflineDriveLinkType
	{
		[XmlAttribute]
		public string link;

		[XmlAttribute]
		public string linktype;

		[XmlAttribute]
		public string version;
	}
}
