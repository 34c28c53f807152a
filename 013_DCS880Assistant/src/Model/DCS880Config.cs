/*
 * Top of the configuration; the XmlType attribute makes XmlSerializer call this type Config in
 * XML.
 */
using System.Xml.Serialization;

namespace DCS880_Assistant.Model
{
	[XmlType(TypeName = "Config")]
	public struct DCS880Config
	{
        public DCS880Parameters Parameters;
	}
}
