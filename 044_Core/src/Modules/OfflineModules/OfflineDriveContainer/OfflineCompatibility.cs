/*
 * Holds family, software and variant CompareItems, which XmlSerializer maps to child elements with
 * those field names.
 */
using Core.Utils;
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class OfflineCompatibility
	{
		public Core.Utils.CompareItem Family;

		public Core.Utils.CompareItem Software;

		public Core.Utils.CompareItem Variant;
	}
}
