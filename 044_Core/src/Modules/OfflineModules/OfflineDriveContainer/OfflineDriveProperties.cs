/*
 * Holds two drive properties as strings, serialized as child elements named after each field.
 */
namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class OfflineDriveProperties
	{
		public string FixedMacroIndexes;
		public string UserMacroLimit;
	}
}
