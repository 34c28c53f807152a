using System.IO;
using System.Xml;
using DRAVEVIO.DriveStartup.ResourcesLib.Properties;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Encryption;

namespace DRAVEVIO.WizardEngine.Steps.XmlParsing
{

    public class LoadSingedXmlStrategy : IXmlLoadingStrategy
    {
        #region Private Fields

        /// <summary>
        /// Schema validation utilities
        /// </summary>
        ISchemaUtils _schemaUtils;

        #endregion

        public LoadSingedXmlStrategy(ISchemaUtils schemaUtils)
        {
            _schemaUtils = schemaUtils;
        }

        #region Public Methods

        /// <summary>
        /// Loads an xml document from a file
        /// </summary>
        /// <param name="fileName">The physical location of the xml document</param>
        /// <returns>A loaded instance of XmlDocument class</returns>
        public XmlDocument LoadXml(string fileName)
        {
            // The file is checked against the step definition schema before it is loaded as signed
            // XML; an invalid file should stop the load at this point.
            var stepsDefinitionSchema = Resources.StepsDefinitionSchema;

            _schemaUtils.ValidateAgainstSchemaString(fileName, stepsDefinitionSchema);

            return SignedXMLLoader.LoadXmlFile(fileName);
        }

        /// <summary>
        /// Loads an xml document from an stream
        /// </summary>
        /// <param name="xml">Steams tha contains the xml to be loaded</param>
        /// <returns>A loaded instance of XmlDocument class</returns>
        public XmlDocument LoadXml(Stream xml)
        {
            // A null stream or Stream.Null returns null instead of being validated.
            if (xml == Stream.Null || xml == null)
                return null;

            var stepsDefinitionSchema = Resources.StepsDefinitionSchema;
            // The same stream is validated and then loaded. If validation leaves the read position
            // at the end, the loader must rewind it or it will see no data.
            _schemaUtils.ValidateAgainstSchemaString(xml, stepsDefinitionSchema);

            return SignedXMLLoader.LoadXmlFile(xml);
        }

        /// <summary>
        /// Loads an xml document from content string
        /// </summary>
        /// <returns>A loaded instance of XmlDocument class</returns>
        public XmlDocument LoadXmlFromContent(string content)
        {
            var stepsDefinitionSchema = Resources.StepsDefinitionSchema;
            // The true flag is passed on to the content validator; its meaning is defined by
            // ISchemaUtils.
            _schemaUtils.ValidateContentAgainstSchemaString(content, stepsDefinitionSchema, true);

            return SignedXMLLoader.LoadXmlFileContent(content);
        }

        #endregion


    }
}
