/*
 * Checks an XML string against one XSD schema by reading it to the end through a validating
 * reader. Schema errors surface as exceptions rethrown from the validation handler, so the method
 * returns true on success and never returns false.
 */
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal;
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace DRAVEVIO.DS.DriveStartup.Core.Packages.Validation.Formal
{
    public class XsdSchemaValidator : IXsdSchemaValidator
    {
        public bool Validate(string xmlContent, XmlSchema xsdSchema)
        {
            if (xmlContent == null)
            {
                throw new ArgumentNullException("xmlContent");
            }
            else if (xsdSchema == null)
            {
                throw new ArgumentNullException("xsdSchema");
            }

            // Identity constraints such as key and unique are enforced, and xml: attributes are
            // allowed without being declared in the schema.
            var settings = new XmlReaderSettings()
            {
                ValidationType = ValidationType.Schema,
                ValidationFlags = XmlSchemaValidationFlags.ProcessIdentityConstraints |
                                  XmlSchemaValidationFlags.AllowXmlAttributes
            };

            settings.ValidationEventHandler += (a, c) =>
            {
                // Warnings are ignored; an error is rethrown, which ends the read loop at the
                // first failure.
                if (c.Severity == XmlSeverityType.Error)
                {
                    throw c.Exception;
                }
            };
            settings.Schemas.Add(xsdSchema);

            StringReader stringReader = null;
            XmlReader reader = null;
            try
            {
                stringReader = new StringReader(xmlContent);
                reader = XmlReader.Create(stringReader, settings);

                while (reader.Read()) ;
            }
            finally
            {
                // Both readers are closed even when validation throws partway through.
                if (stringReader != null)
                {
                    stringReader.Close();
                }
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return true;
        }
    }
}
