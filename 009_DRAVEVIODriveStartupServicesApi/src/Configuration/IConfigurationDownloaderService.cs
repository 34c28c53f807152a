using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Services.Api.Configuration
{
    /// <summary>
    /// Writes configuration items to the drive through their parameter mapping.
    /// </summary>
    public interface IConfigurationDownloaderService
    {
        void Download(ParameterAddressMapping mapping, IEnumerable<ConfigurationItem> configuration, DownloadOptions options, IParametersDescriptionProvider provider);
    }
}
