using System;
using System.IO;
using System.Xml.Serialization;
using JetBrains.Annotations;
using Core.Utils;
using DCS880_Assistant.Model;

namespace ConfigLoading
{
	/// <summary>
	/// App Shell Main Class to hold Main Config
	/// </summary>
	internal class ConfigLoader
	{
		private DCS880Config _config;

		/// <summary>
		/// Main Program Configuration
		/// </summary>
		[UsedImplicitly]
		public DCS880Config GetConfig()
		{
			// This stays null until LoadConfig has deserialized the file.
			return _config;
		}

		/// <summary>
		/// Loads the Main Configuration from a XML File
		/// </summary>
        public DCS880Config LoadConfig()
        {
            // The path is built from the working directory, not the executable folder, so the Data
            // folder must sit under the directory the app was started from.
            var file = Path.Combine(Directory.GetCurrentDirectory(), "Data", @"DCS880-Assistant.xml");

            Stream stream;

            try
            {
                stream = new FileStream(file, FileMode.Open, FileAccess.Read);
            }
			catch (Exception e)
            {
                // Wrapping the error puts the file path in the message and keeps the original
                // error as InnerException.
                throw new Exception($"{InstanceContainer.Localization}: {file}", e);
            }

            var serializer = new XmlSerializer(typeof(DCS880Config));

            try
            {
                _config = (DCS880Config) serializer.Deserialize(stream);
            }
			catch (Exception e)
            {
                // Deserialization errors are wrapped the same way, with the file path and the
                // inner exception.
                throw new Exception($"{InstanceContainer.Localization}: {file}", e);
            }

            stream.Close();

            // This returns the field set just above, which is the same object GetConfig hands out
            // later.
            return GetConfig();

        }//LoadConfig


	}//ConfigLoader class

}//end namespace
