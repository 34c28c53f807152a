/*
 * Loads the XML configuration from a fixed relative path into Data through XmlSerializer. Any
 * failure to open or parse the file is replaced by a plain exception carrying localized text. Data
 * stays unset until ReadConfigFile has run.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Core.Utils;

namespace DCTx80_Assistant.Model
{
    public class ConfigFileParser
    {
        private string fileName;
        public DCTx80_Config Data { get; private set; }

        public ConfigFileParser()
        {
            // The path is relative, so it resolves against the process's current working directory
            // rather than the executable's folder.
            fileName = @"Configuration/DCTx80_XMLConfig.xml";
        }

        public void ReadConfigFile()
        {
            FileStream stream;
            XmlSerializer deserializer;

            try
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            }
            catch (Exception)
            {
                throw new Exception(InstanceContainer.Localization.GetTranslation("FILE_DOES_NOT_EXIST"));
            }

            deserializer = new XmlSerializer(typeof(DCTx80_Config));

            try
            {
                // If deserialization throws, Data keeps whatever value it held before.
                Data = deserializer.Deserialize(stream) as DCTx80_Config;
            }
            catch (Exception)
            {
                throw new Exception(InstanceContainer.Localization.GetTranslation("FILE_CANNOT_BE_READ"));
            }

            stream.Close();
        }

    }
}
