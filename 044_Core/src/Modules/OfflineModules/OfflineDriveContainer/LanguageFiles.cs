/*
 * Groups LanguageFile entries under a category attribute.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class LanguageFiles
	{
		[XmlAttribute]
		public string category;

		/// <summary>
		/// XmlElement makes each item a direct LanguageFile child with no wrapping element.
		/// </summary>
		[XmlElement("LanguageFile")]
		public LanguageFile[] Items;
	}
}
