using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using DRAVEVIO.DriveStartup.Resources;

namespace DRAVEVIO.DriveStartup.Services.Configuration
{
	/// <summary>
	/// A class that retrieves and stores application language settings in isolated storage.
	/// </summary>
	public class LanguageSettingsService : ILanguageSettingsService
	{
		/// <summary>
		/// Stores the isolated storage file name
		/// </summary>
		protected readonly string isolatedStorageFileName;


		/// <summary>
		/// Initializes a new instance of the <see cref="LanguageSettingsService"/> class.
		/// </summary>
		public LanguageSettingsService() : base()
		{
			isolatedStorageFileName = StringResources.LanguageSettingsServiceIsolatedStorageFileName;
		}

		#region ILanguageSettingsService Members

        /// <summary>
        /// Loads the language settings from the isolated storage.
        /// </summary>
        /// <returns>
        /// Returns a LanguageSettingsDTO instance describing the loaded language settings. 
        /// If there are no language settings saved at that time, returns null.
        /// </returns>
		public LanguageSettingsDTO LoadLanguageSettings()
		{
			GetStore();
			return LoadInternal(isolatedStorageFileName);
		}

        /// <summary>
        /// Saves the application language settings do isolated storage.
        /// </summary>
        /// <param name="applicationLanguageSettingsItem">The application language settings to be saved.</param>
		public void SaveApplicationLanguageSettings(ApplicationLanguageSettingsItemDTO applicationLanguageSettingsItem)
		{
			LanguageSettingsDTO languageSettings = null;
			GetStore();
			// Each partial save reads the stored settings first, so that the other two default
			// languages already on disk are kept and only this one is replaced.
			languageSettings = LoadInternal(isolatedStorageFileName);

			// A missing, empty or unreadable file all come back as null, so saving starts from a
			// fresh object and the other defaults are then written as unset.
			if (null == languageSettings)
			{
				languageSettings = new LanguageSettingsDTO();
			}

			languageSettings.DefaultApplicationLanguage = applicationLanguageSettingsItem;

			SaveInternal(isolatedStorageFileName, languageSettings);
		}


        /// <summary>
        /// Saves the configpkg language settings do isolated storage.
        /// </summary>
        /// <param name="configpkgLanguageSettingsItem">The configpkg language settings to be saved.</param>
		public void SaveConfigpkgLanguageSettings(ConfigpkgLanguageSettingsItemDTO configpkgLanguageSettingsItem)
		{
			GetStore();
			string fileName = StringResources.LanguageSettingsServiceIsolatedStorageFileName;

			LanguageSettingsDTO languageSettings = LoadInternal(fileName);

			if (null == languageSettings)
			{
				languageSettings = new LanguageSettingsDTO();
			}

			languageSettings.DefaultConfigpkgLanguage = configpkgLanguageSettingsItem;

			SaveInternal(fileName, languageSettings);
		}

        /// <summary>
        /// Saves the drive language settings do isolated storage.
        /// </summary>
        /// <param name="driveLanguageSettingsItem">The drive language settings to be saved.</param>
		public void SaveDriveLanguageSettings(DriveLanguageSettingsItemDTO driveLanguageSettingsItem)
		{
			GetStore();
			LanguageSettingsDTO languageSettings = LoadInternal(isolatedStorageFileName);

			if (null == languageSettings)
			{
				languageSettings = new LanguageSettingsDTO();
			}

			languageSettings.DefaultDriveLanguage = driveLanguageSettingsItem;

			SaveInternal(isolatedStorageFileName, languageSettings);
		}

        /// <summary>
        /// Saves the language settings do isolated storage.
        /// </summary>
        /// <param name="languageSettings">The application language settings to be saved.</param>
		public void SaveLanguageSettings(LanguageSettingsDTO languageSettings)
		{
			GetStore();
			// This overwrites all three defaults at once with the given object, without reading
			// what was stored before.
			SaveInternal(isolatedStorageFileName, languageSettings);
		}

		#endregion

		#region Private methods

        /// <summary>
        /// Gets the default storage for the application.
        /// </summary>
		private IsolatedStorageFile GetStore()
		{
			// User, domain and assembly scope means each user gets a separate store for each
			// application domain identity and assembly; the result is discarded by the public
			// methods.
			return IsolatedStorageFile.GetStore(IsolatedStorageScope.User |
				IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly,
				null, null);
		}

        /// <summary>
        /// Loads language settings from provided fileName.
        /// </summary>
        /// <param name="fileName">The name of the file from which settings are deserialized.</param>
        /// <returns></returns>
        private LanguageSettingsDTO LoadInternal(string fileName)
        {
            XmlSerializer settingsSerializer = new XmlSerializer(typeof(LanguageSettingsDTO));
            XmlReaderSettings readerSettings = new XmlReaderSettings();

            // OpenOrCreate means a first load creates an empty file instead of throwing; that
            // zero-length file is then treated as "no settings".
            using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(fileName, FileMode.OpenOrCreate))
            {
                // Empty file
                if (fileStream.Length <= 0)
                {
                    return null;
                }

                using (XmlReader reader = XmlReader.Create(fileStream, readerSettings))
                {
                    // An XML file that cannot be deserialized raises InvalidOperationException,
                    // which is swallowed here, so a corrupt file loads as null and the next save
                    // overwrites it.
                    try
                    {
                        object retVal = settingsSerializer.Deserialize(reader);

                        LanguageSettingsDTO languageSettings = retVal as LanguageSettingsDTO;

                        if (null != languageSettings)
                        {
                            return languageSettings;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Saves language settings to provided fileName.
        /// </summary>
        /// <param name="fileName">Name of the file to which settings are serialized.</param>
        /// <param name="languageSettings">The language settings.</param>
        private void SaveInternal(string fileName, LanguageSettingsDTO languageSettings)
        {
#pragma warning disable CA2202 // Not a problem because it's protected against multiple Dispose calls
            IsolatedStorageFile isoStore = GetStore();
            // FileMode.Create truncates any existing file, so the whole settings object is
            // rewritten on every save rather than merged on disk.
            StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(fileName, FileMode.Create, isoStore));

            using (writer)
            {
                XmlSerializer settingSerializer = new XmlSerializer(typeof(LanguageSettingsDTO));

                XmlWriterSettings writerSettings = new XmlWriterSettings()
                {
                    OmitXmlDeclaration = true,
                    Indent = true,
                    NewLineOnAttributes = false,
                    Encoding = System.Text.Encoding.UTF8,
                };

                using (XmlWriter xmlWriter = XmlWriter.Create(writer, writerSettings))
                {
                    // The declaration is explicitly omitted in the settings, so this call only
                    // marks the document start for the writer.
                    xmlWriter.WriteStartDocument();
                    settingSerializer.Serialize(xmlWriter, languageSettings);

                    if (!(writer is null))
                    {
                        // Flushing the writer before closing the XML writer pushes the serialized
                        // text to the isolated storage stream before the using blocks dispose it.
                        writer.Flush();
                    }
                    xmlWriter.Close();
                }
            }
        }
        #endregion
    }
}
