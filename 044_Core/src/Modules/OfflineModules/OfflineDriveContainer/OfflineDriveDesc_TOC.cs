/*
 * Lists the link entries for the dynamic parameter description and parameter table, a language
 * parsing priority string, and groups of language files.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class OfflineDriveDesc_TOC
	{
		public OfflineDriveLinkType DynamicParameterDesc;

		public string LanguageParsingPrio;

		public LanguageFiles[] LanguagesSystem;

		public OfflineDriveLinkType ParTable;
	}
}
