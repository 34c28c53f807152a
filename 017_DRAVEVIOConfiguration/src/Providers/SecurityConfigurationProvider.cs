/*
 * Reads the Active Directory forest URI once, during construction. It comes from the security
 * section inside the driveStartup section group, using the module's configuration when one is
 * supplied and otherwise the running executable's configuration file.
 */
using DRAVEVIO.Configuration.Sections;
using System.Configuration;
using DRAVEVIO.DriveStartup.Utils;


namespace DRAVEVIO.Configuration.Providers
{
  public class SecurityConfigurationProvider : ISecurityConfigurationProvider
  {
    public SecurityConfigurationProvider(IModuleConfigurationFileProvider moduleConfigurationFileProvider)
    {
      // The provider must be stored before initialization runs, because
      // InitializeSecurityConfiguration reads it.
      secConfFileProvider = moduleConfigurationFileProvider;

      InitializeSecurityConfiguration();
    }

    public string ActiveDirectoryForestUri { get; private set; }

    private readonly IModuleConfigurationFileProvider secConfFileProvider;


    private void InitializeSecurityConfiguration()
    {
      var configuration = secConfFileProvider.GetConfiguration();
      if (configuration == null)
      {
        // A null module configuration falls back to the executable's own config file, with no
        // per-user overrides applied.
        configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
      }

      var secConfFile = configuration.SectionGroups["driveStartup"] as DriveStartupSectionGroup;
      var config =
        secConfFile.Sections["security"]
        as Sections.Security.SecuritySection;

      ActiveDirectoryForestUri = config.Parameters["ActiveDirectoryForestUri"].Value;
    }
  }
}
