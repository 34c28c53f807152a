using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.Lib.Interface;
using Core.Lib.Xml;
using System.IO.Abstractions;

namespace Core.CustomWizard.Providers
{
    /// <summary>
    /// Implementation of IWizardConfigurationProvider that handles configuration file operations.
    /// Provides functionality for loading, saving, filtering, and managing wizard configurations
    /// from files, ZIP archives, and streams.
    /// </summary>
    public class WizardConfigurationProvider : IWizardConfigurationProvider
    {
        /// <summary>
        /// Indicates whether this instance has been disposed
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// File system abstraction for file operations
        /// </summary>
        private IFileSystem fileSystem;

        /// <summary>
        /// Language converter service for language code operations
        /// </summary>
        private ILanguageConverter languageConverter;

        /// <summary>
        /// Logging service for error tracking and debugging
        /// </summary>
        private ICustomLogger logger;

        /// <summary>
        /// XML data provider for serialization/deserialization operations
        /// </summary>
        private IXmlDataProvider xmlDataProvider;

        /// <summary>
        /// Initializes a new instance of the WizardConfigurationProvider class.
        /// Sets up required dependencies for file system operations, logging, XML handling, and language conversion.
        /// </summary>
        /// <param name="fileSystem">File system service for file operations</param>
        /// <param name="logger">Logging service for error tracking</param>
        /// <param name="xmlDataProvider">XML data provider for serialization</param>
        /// <param name="languageConverter">Language converter for language code operations</param>
        public WizardConfigurationProvider(IFileSystem fileSystem, ICustomLogger logger, IXmlDataProvider xmlDataProvider, ILanguageConverter languageConverter)
        {
            this.fileSystem = fileSystem;
            this.logger = logger;
            this.xmlDataProvider = xmlDataProvider;
            this.languageConverter = languageConverter;
        }

        /// <summary>
        /// Releases all resources used by the WizardConfigurationProvider
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }

        /// <summary>
        /// Filters wizard configurations by language, prioritizing exact language matches over default language,
        /// then over configurations without a language identifier
        /// </summary>
        /// <param name="configurations">List of configurations to filter</param>
        /// <param name="language">Target language for filtering</param>
        /// <returns>Filtered list of configurations or null if input is invalid</returns>
        public List<WizardConfiguration> Filter(List<WizardConfiguration> configurations, string language)
        {
            // A null list gives null, while an empty list gives an empty list.
            if (configurations == null)
                return null;

            // Both codes are compared case-insensitively below, so "DE" and "de" match the same
            // variant.
            var code = languageConverter.GetTwoLettersLanguageCode(language);
            var defaultCode = languageConverter.GetDefaultTwoLettersLanguageCode();

            // Configurations sharing a FileName are variants of one configuration. Each group
            // keeps one entry: the requested language, else the default language, else one with no
            // language. Groups with none of these are dropped, so a configuration present only in
            // another language disappears from the result.
            var filteredConfigurations = configurations
                .GroupBy(x => x.FileName)
                .Select(group =>
                            group.FirstOrDefault(x => string.Equals(x.LangIdentifier, code, StringComparison.OrdinalIgnoreCase))
                            ?? group.FirstOrDefault(x => string.Equals(x.LangIdentifier, defaultCode, StringComparison.OrdinalIgnoreCase))
                            ?? group.FirstOrDefault(x => string.IsNullOrEmpty(x.LangIdentifier)))
                    .Where(x => x != null)
                    .ToList();

            return filteredConfigurations;
        }

        /// <summary>
        /// Loads a single wizard configuration from a file
        /// </summary>
        /// <param name="filePath">Path to the configuration file</param>
        /// <returns>WizardConfiguration instance or empty configuration if load fails</returns>
        public WizardConfiguration LoadFromFile(string filePath)
        {
            var wizardConfiguration = xmlDataProvider.LoadFromFile<WizardConfiguration>(filePath);

            // Callers get Empty rather than null when the file cannot be loaded.
            return wizardConfiguration ?? WizardConfiguration.Empty;
        }

        /// <summary>
        /// Loads multiple wizard configurations from a ZIP file stream
        /// Only entries whose file name contains an underscore are processed
        /// </summary>
        /// <param name="zipFileStream">Stream containing ZIP file data</param>
        /// <returns>List of loaded wizard configurations</returns>
        public List<WizardConfiguration> LoadFromZip(Stream zipFileStream)
        {
            var configurations = new List<WizardConfiguration>();

            // Stream.Null is treated like null; both return an empty list rather than throwing.
            if (zipFileStream == null || zipFileStream == Stream.Null)
            {
                logger.Debug("LoadFromZip: the zip file stream is null or Stream.Null");
                return configurations;
            }

            // Length requires a seekable stream; a non-seekable one throws here instead of
            // returning an empty list.
            if (zipFileStream.Length == 0)
            {
                logger.Debug("LoadFromZip: the stream is empty");
                return configurations;
            }

            using (var zip = ZipFile.Read(zipFileStream))
            {
                if (zip?.Entries == null)
                {
                    return configurations;
                }

                if (zip.Entries.Count == 0)
                    return configurations;

                foreach (var e in zip)
                {
                    // Entries without an underscore are skipped before extraction; such files
                    // cannot carry a name and language pair, though a name with an underscore
                    // elsewhere is still loaded with an empty language.
                    if (e?.FileName != null && !string.IsNullOrEmpty(e?.FileName) && e.FileName.Contains("_"))
                    {
                        try
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                e.Extract(memoryStream);
                                // The stream is passed right after Extract has written to it,
                                // without being rewound; the provider decides how it reads from
                                // it. A null result is folded into Empty so one check covers both
                                // cases.
                                var configuration = xmlDataProvider.LoadFromStream<WizardConfiguration>(memoryStream) ?? WizardConfiguration.Empty;

                                // Unreadable entries are skipped rather than added, so the result
                                // only holds configurations that loaded.
                                if (configuration == WizardConfiguration.Empty)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The entry name is parsed after loading, which is what gives
                                    // each zip configuration its grouping key for Filter.
                                    SetConfigurationFileNameAndLangFromFile(configuration, e.FileName);
                                    configurations.Add(configuration);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            logger.Error(ex.ToString());
                        }
                    }
                }
            }

            return configurations;
        }

        /// <summary>
        /// Saves a wizard configuration to the specified file path
        /// </summary>
        /// <param name="filePath">Target file path for saving</param>
        /// <param name="configuration">Configuration to save</param>
        /// <returns>True if save successful, false otherwise</returns>
        public bool Save(string filePath, WizardConfiguration configuration)
        {
            return xmlDataProvider.Save(filePath, configuration);
        }

        /// <summary>
        /// Parses a filename to extract the base configuration name and language identifier
        /// Expected format: ConfigName_XX.ext where XX is the language code
        /// </summary>
        /// <param name="configuration">Configuration to update</param>
        /// <param name="filePath">File path to parse for configuration name and language</param>
        protected internal void SetConfigurationFileNameAndLangFromFile(WizardConfiguration configuration, string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            if (configuration == null)
                return;

            // A FileName already set is kept unchanged, and LangIdentifier is then left as it was
            // too, so the name and language are only ever derived together.
            if (string.IsNullOrEmpty(configuration.FileName))
            {
                // The directory part and extension are removed first, so a zip entry such as
                // "folder/Setup_de.xml" yields "Setup_de".
                string fileName = fileSystem.Path.GetFileNameWithoutExtension(filePath);
                if (string.IsNullOrEmpty(fileName))
                    return;

                int index = fileName.LastIndexOf('_');

                // Handle standard format: Name_XX where XX is 2-letter language code
                if (index != -1 && (fileName.Length - 3) == index)
                {
                    configuration.FileName = fileName.Substring(0, index);
                    configuration.LangIdentifier = fileName.Substring(index + 1);
                    return;
                }

                // Otherwise use whole filename as configuration name
                configuration.FileName = fileName;
                configuration.LangIdentifier = string.Empty;
            }
        }

        /// <summary>
        /// Protected implementation of Dispose pattern with resource cleanup
        /// </summary>
        /// <param name="disposing">True if disposing managed resources, false if finalizing</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The provider disposes the injected xmlDataProvider, so one instance must not
                    // be shared with other users that outlive this provider.
                    if (xmlDataProvider != null)
                    {
                        xmlDataProvider.Dispose();
                        xmlDataProvider = null;
                    }

                    // The references are cleared, so any call after Dispose fails on a null field
                    // rather than acting on released services.
                    fileSystem = null;
                    logger = null;
                    languageConverter = null;
                }

                // Set even when disposing is false, so repeated Dispose calls do nothing.
                disposedValue = true;
            }
        }
    }
}
