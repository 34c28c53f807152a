/*
 * Identifies one option module by category, type and version, each taken from an XML attribute of
 * the same name.
 */
using Core.Utils;
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class OptionModule
	{
		[XmlAttribute]
		public string category;

		[XmlAttribute]
		public string type;

		[XmlAttribute]
		public string version;
	}
}
