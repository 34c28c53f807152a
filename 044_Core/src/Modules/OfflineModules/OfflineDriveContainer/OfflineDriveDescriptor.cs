/*
 * Combines compatibility, drive properties, option modules, the table of contents and version
 * info, each serialized as a child element named after its field.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class OfflineDriveDescriptor
	{
		public OfflineCompatibility Compatibility;
		public OfflineDriveProperties DriveProperties;
		public OptionModule[] OptionModules;
		public OfflineDriveDesc_TOC TOC;
		public OfflineDriveDescVersionInfo VersionInfo;
	}
}
