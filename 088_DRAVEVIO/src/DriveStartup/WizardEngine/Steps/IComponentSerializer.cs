/*
 * Declares writing a component into an XElement under a parent in a document, using a type
 * description provider.
 */
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IComponentSerializer
    {
        XElement Serialize(IWizardComponent component, XElement parent, XDocument document, ITypeDescriptionProvider typeDescriptionProvider);
    }
}
