/*
 * Describes one language file entry through XML attributes only; none gives a name, so
 * XmlSerializer uses each field name, such as variantRange, unchanged.
 */
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDriveContainer
{
	public class LanguageFile
	{
		[XmlAttribute]
		public string link;

		[XmlAttribute]
		public string linktype;

		[XmlAttribute]
		public string modulePar;

		[XmlAttribute]
		public string moduleValue;

		[XmlAttribute]
		public string variantPar;

		[XmlAttribute]
		public string variantRange;
	}
}
