/*
 * Gathers a dynamic parameter description; with no XML attributes, XmlSerializer maps each public
 * field to a child element of the same name.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using Core.Utils;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class DynamicParameterContainer
	{
		public string AlwaysLockedParameters;

		public string AlwaysShownParameters;

		public string BlockedFromMacro;

		public CompareItem Family;

		public CompareItem Software;

		/// <summary>
		/// Without XmlElement, the array gets a SourceParameters wrapper element with one
		/// SourceParameter child per item.
		/// </summary>
		public SourceParameter[] SourceParameters;

		public CompareItem Variant;

		public DPVersionInfo VersionInfo;
	}
}
