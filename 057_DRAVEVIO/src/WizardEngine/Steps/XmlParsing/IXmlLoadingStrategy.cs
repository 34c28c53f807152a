using System.IO;
using System.Xml;

namespace DRAVEVIO.WizardEngine.Steps.XmlParsing
{
    /// <summary>
    /// Xml loading algorithm interface.
    /// </summary>
    public interface IXmlLoadingStrategy
    {
        /// <summary>
        /// Builds the configuration.
        /// </summary>
        /// <param name="fileName">The step file name.</param>
        /// <returns>The XML document.</returns>
        XmlDocument LoadXml(string fileName);

        /// <summary>
        /// Builds the configuration.
        /// </summary>
        /// <param name="xml">The stream containing the XML.</param>
        XmlDocument LoadXml(Stream xml);

        /// <summary>
        /// Builds the configuration from the given content.
        /// </summary>
        /// <param name="content">The XML content.</param>
        XmlDocument LoadXmlFromContent(string content);
    }
}
