/*
 * Writes an XmlDocument to a file with indentation, then passes that same file to
 * SignedXMLLoader.SaveXmlFile with a key from keyProvider, using it as both input and output path.
 */
using DRAVEVIO.DriveStartup.Utils.Encryption;
using System;
using System.Xml;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps.XmlParsing
{
    public class SaveAndSignXmlStrategy : IXmlSavingStrategy
    {
        private readonly Func<string> keyProvider;

        public SaveAndSignXmlStrategy(Func<String> keyProvider)
        {
            this.keyProvider = keyProvider;
        }

        public void Save(XmlDocument xDocument, string outFileName)
        {
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;

                // The writer is disposed before signing, so the file is flushed and closed before
                // SaveXmlFile reads it.
                using (XmlWriter tempWriter = XmlWriter.Create(outFileName, settings))
                    xDocument.WriteTo(tempWriter);

                SignedXMLLoader.SaveXmlFile(keyProvider(), outFileName, outFileName);
            }
        }
    }
}
