/*
 * Maps an element whose text becomes data and whose rule attribute becomes rule.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class SourceDependency
	{
		[XmlText]
		public string data { get; set; }

		[XmlAttribute]
		public string rule { get; set; }
	}
}
