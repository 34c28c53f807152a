/*
 * Loads an XML file from a path either as a LINQ XDocument or as a DOM XmlDocument, reading it
 * whole and letting parse or IO errors propagate to the caller.
 */
using System.Xml;
using System.Xml.Linq;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils.Xml
{
	public class XmlIoManager: IXmlIoManager
	{
        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public XDocument LoadXDocument(string filePath)
        {
            return XDocument.Load(filePath);
        }

        [MethodImpl(methodImplOptions: MethodImplOptions.NoInlining)]
        public XmlDocument LoadXmlDocument(string filePath)
        {
            var doc = new XmlDocument();
            doc.Load(filePath);
            
            return doc;
        }
    }
}
