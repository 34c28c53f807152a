/*
 * Loads an XML file as either a LINQ XDocument or a DOM XmlDocument.
 */
using System.Xml;
using System.Xml.Linq;

namespace DRAVEVIO.DriveStartup.Utils.Xml;

public interface IXmlIoManager
{
	XDocument LoadXDocument(string filePath);

	XmlDocument LoadXmlDocument(string filePath);
}
