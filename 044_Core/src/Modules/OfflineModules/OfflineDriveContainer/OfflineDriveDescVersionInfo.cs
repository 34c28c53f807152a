/*
 * Holds the descriptor's file format, serialized as a fileFormat XML attribute.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class OfflineDriveDescVersionInfo
	{
		[XmlAttribute]
		public string fileFormat { get; set; }
	}
}
