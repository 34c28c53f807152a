/*
 * Declares conversion of an item into an XElement under a given default XML namespace.
 */
using System.Xml.Linq;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface ICollectionItemXmlSerializer
    {
        XElement Serialize(XNamespace defaultNamespace);
    }
}
