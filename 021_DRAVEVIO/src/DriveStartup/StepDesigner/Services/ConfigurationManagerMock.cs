/*
 * Stands in for the configuration manager and the downloader so that steps can be edited without a
 * drive. The manager builds one ConfigurationMock in its constructor and returns that same
 * instance from every lookup, registration and enumeration. Clear and Dispose do nothing, so the
 * instance lives as long as the manager does. The downloader accepts a download and performs
 * nothing.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.StepDesigner.Services
{
    /// <summary>
    /// The designer edits steps without a drive: every step shares one configuration that ignores
    /// updates (ConfigurationMock).
    /// </summary>
    public class ConfigurationManagerMock : IConfigurationManager
    {
        private readonly ConfigurationMock configuration;

        public ConfigurationManagerMock(IConfigurationItemFactory itemFactory, IDSLoggerManager loggerManager)
        {
            configuration = new ConfigurationMock(itemFactory, loggerManager);
        }

        public void Clear()
        {
        }

        public IEnumerable<IConfiguration> GetAll() => new IConfiguration[] { configuration };

        /// <summary>
        /// The parent is ignored: every caller, whatever it passes, gets the shared configuration.
        /// </summary>
        public IConfiguration GetConfiguration(object parent) => configuration;

        public IConfiguration RegisterForSingleConfiguration(IEnumerable<object> steps) => configuration;

        public void Dispose()
        {
        }
    }

    /// <summary>The designer downloads nothing to a drive.</summary>
    public class ConfigurationDownloaderMock : IConfigurationDownloader
    {
        /// <summary>
        /// The value is only stored; Download never reads it.
        /// </summary>
        public DownloadError SuppressedErrorTypes { get; set; }

        public void Download(ParameterAddressMapping mapping, IEnumerable<ConfigurationItem> configuration, DownloadOptions options, IParametersDescriptionProvider provider)
        {
        }
    }
}
