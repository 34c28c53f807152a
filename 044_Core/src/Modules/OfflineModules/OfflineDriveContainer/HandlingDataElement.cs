/*
 * Maps an XML element whose text content becomes data and whose type attribute becomes type.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class HandlingDataElement
	{
		[XmlText]
		public string data { get; set; }

		[XmlAttribute]
		public string type { get; set; }
	}
}
