using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// Checks XML files and texts against XML schemas; a document that breaks the schema throws
    /// <see cref="XmlSchemaValidationException"/>.
    /// </summary>
    public class SchemaUtils : ISchemaUtils
    {
        /// <summary>
        /// Checks the file against every schema (*.xsd) of the folder.
        /// </summary>
        public void Validate(string fileToValidation, string schemaDir)
        {
            var schemas = new XmlSchemaSet();
            foreach (string schemaFile in Directory.GetFiles(schemaDir, "*.xsd"))
            {
                schemas.Add(null, schemaFile);
            }

            using (var reader = XmlReader.Create(fileToValidation, CreateSettings(schemas, true)))
            {
                while (reader.Read())
                {
                }
            }
        }

        public void ValidateAgainstSchemaString(string fileToValidation, string schema)
        {
            using (var stream = File.OpenRead(fileToValidation))
            {
                ValidateAgainstSchemaString(stream, schema);
            }
        }

        /// <summary>
        /// Errors fail the file; warnings (elements the schema leaves open) do not.
        /// </summary>
        public void ValidateAgainstSchemaString(Stream fileToValidation, string schema)
        {
            Read(XmlReader.Create(fileToValidation, CreateSettings(LoadSchema(schema), false)));
        }

        /// <summary>
        /// Checks the text; with <paramref name="shouldValidateWarnings"/> a warning (such as an
        /// element the schema does not declare) fails it as an error does.
        /// </summary>
        public void ValidateContentAgainstSchemaString(string content, string schema, bool shouldValidateWarnings = true)
        {
            Read(XmlReader.Create(new StringReader(content), CreateSettings(LoadSchema(schema), shouldValidateWarnings)));
        }

        private static XmlSchemaSet LoadSchema(string schema)
        {
            var schemas = new XmlSchemaSet();
            using (var reader = XmlReader.Create(new StringReader(schema)))
            {
                schemas.Add(null, reader);
            }

            return schemas;
        }

        private static XmlReaderSettings CreateSettings(XmlSchemaSet schemas, bool reportWarnings)
        {
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema, Schemas = schemas };
            if (reportWarnings)
            {
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.ValidationEventHandler += (sender, e) => throw e.Exception;
            }

            return settings;
        }

        private static void Read(XmlReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                {
                }
            }
        }
    }
}
