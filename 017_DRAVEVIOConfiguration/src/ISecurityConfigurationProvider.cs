/*
 * Supplies the Active Directory forest URI for security settings.
 */
namespace DRAVEVIO.Configuration
{
    public interface ISecurityConfigurationProvider
    {
        #region Properties

        string ActiveDirectoryForestUri { get; }
        #endregion
    }
}
