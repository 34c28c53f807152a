/*
 * Declares writing a translation entry into an XElement under a parent in a document, using a type
 * description provider.
 */
using System.Xml.Linq;
using DRAVEVIO.WizardEngine.Api;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface ITranslationEntrySerializer
    {
        XElement Serialize(ITranslationEntry component, XElement parent,
            XDocument document, ITypeDescriptionProvider typeDescriptionProvider);
    }
}
