using DRAVEVIO.DS.DriveStartup.Core.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Services.Configuration
{
    /// <summary>
    ///  A service to download the defined configuration into the drive.
    /// </summary>
    public class ConfigurationDownloaderService : IConfigurationDownloaderService
    {
        private readonly IConfigurationDownloader configurationDownloader;

        /// <summary>
        /// The service does no work of its own and hands every call to the injected downloader.
        /// </summary>
        public ConfigurationDownloaderService(IConfigurationDownloader configurationDownloader)
        {
            this.configurationDownloader = configurationDownloader;
        }

        /// <summary>
        /// Downloads the configuration into the drive.
        /// </summary>
        /// <param name="mapping">The parameter address mapping.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="options">The download options.</param>
        /// <param name="provider">Parameter description provider.</param>
        public void Download(ParameterAddressMapping mapping, IEnumerable<ConfigurationItem> configuration, DownloadOptions options, IParametersDescriptionProvider provider)
        {
            // All four arguments are passed through unchanged. Null handling and failures depend
            // entirely on the downloader.
            configurationDownloader.Download(mapping, configuration, options, provider);
        }
    }
}
