/*
 * Describes one source parameter: group and index are integer attributes, type is a string
 * attribute, and handling data and both dependencies are child elements.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class SourceParameter
	{
		[XmlAttribute( "group" )]
		public int group;

		public HandlingDataElement HandlingData;

		/// <summary>
		/// If the index attribute is absent, the field stays 0.
		/// </summary>
		[XmlAttribute( "index" )]
		public int index;

		public SourceDependency PostDependency;

		public SourceDependency PreDependency;

		[XmlAttribute( "type" )]
		public string type;
	}
}
