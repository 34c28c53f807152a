using System.Xml;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps.XmlParsing
{
    /// <summary>
    /// Xml storage algorithm interface.
    /// </summary>
    public interface IXmlSavingStrategy
    {
        /// <summary>
        /// Saves the specified XML document.
        /// </summary>
        /// <param name="xDocument">XML document to save.</param>
        /// <param name="outFileName">Name of a file to save.</param>
        void Save(XmlDocument xDocument, string outFileName);
    }
}
