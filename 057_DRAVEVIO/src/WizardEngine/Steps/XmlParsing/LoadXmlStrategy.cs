/*
 * Loads a steps-definition XML document from a file path, a stream or a string, and checks each
 * input against the StepsDefinitionSchema resource before parsing it. Signed input is handed to
 * SignedXMLLoader to load. Any other input is parsed into a new XmlDocument. The other strategies
 * in this folder wrap an IXmlLoadingStrategy such as this one and post-process the document it
 * returns.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using System.IO;
using System.Xml;

namespace DRAVEVIO.WizardEngine.Steps.XmlParsing
{
    public class LoadXmlStrategy : IXmlLoadingStrategy
    {
        private readonly ISchemaUtils _schemaUtils;

        public LoadXmlStrategy(ISchemaUtils schemaUtils)
        {
            _schemaUtils = schemaUtils;
        }

        public XmlDocument LoadXml(string fileName)
        {
            _schemaUtils.ValidateAgainstSchemaString(fileName, DRAVEVIO.DriveStartup.ResourcesLib.Properties.Resources.StepsDefinitionSchema);

            if (SignedXMLLoader.IsSignedDocument(fileName))
            {
                return SignedXMLLoader.LoadXmlFile(fileName);
            }

            XmlDocument ret = new XmlDocument();
            ret.Load(fileName);
            return ret;
        }

        public XmlDocument LoadXml(Stream xml)
        {
            // A null stream or Stream.Null returns null and skips schema validation.
            if (xml == null || xml == Stream.Null)
            {
                return null;
            }

            // Rewinds the stream so validation reads from the start, whatever position the caller
            // left it at.
            xml.Seek(0, SeekOrigin.Begin);
            _schemaUtils.ValidateAgainstSchemaString(xml, DRAVEVIO.DriveStartup.ResourcesLib.Properties.Resources.StepsDefinitionSchema);

            if (SignedXMLLoader.IsSignedDocument(xml))
            {
                return SignedXMLLoader.LoadXmlFile(xml);
            }

            // Schema validation and the signature check may have moved the position, so the stream
            // is rewound again before parsing.
            xml.Seek(0, SeekOrigin.Begin);

            XmlDocument ret = new XmlDocument();
            // Only the stream path keeps whitespace. The file and string paths use the XmlDocument
            // default.
            ret.PreserveWhitespace = true;
            ret.Load(xml);
            return ret;
        }

        public XmlDocument LoadXmlFromContent(string content)
        {
            _schemaUtils.ValidateContentAgainstSchemaString(content, DRAVEVIO.DriveStartup.ResourcesLib.Properties.Resources.StepsDefinitionSchema, true);

            if (SignedXMLLoader.IsSignedDocumentContent(content))
            {
                return SignedXMLLoader.LoadXmlFileContent(content);
            }

            XmlDocument ret = new XmlDocument();
            ret.LoadXml(content);

            return ret;
        }
    }
}
