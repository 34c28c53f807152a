/*
 * Download state of one configuration item: not downloaded, downloaded, or error.
 */
namespace DRAVEVIO.WizardEngine.Api.Configuration
{
    public enum ConfigurationItemStatus
    {
        NotDownloaded,
        Downloaded,
        Error
    }
}
