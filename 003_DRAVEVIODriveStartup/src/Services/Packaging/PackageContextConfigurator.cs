/*
 * Fills in each stored configuration from the package whose version matches that configuration's
 * package version. It writes one version entry per software package and, when the package holds
 * exactly one software package, that package's board type as the default. The ExecutionOrder
 * attribute gives this configurable the largest possible order value, and Unconfigure does
 * nothing.
 */
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.WizardEngine.Api;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Services.Packaging
{
    /// <summary>
    /// Configures the initial context of the package.
    /// </summary>
    [ExecutionOrder(Order = int.MaxValue)]
    public class PackageContextConfigurator : IPackageConfigurable<PackageInformation>
    {
        private readonly IConfigurationManager configurationManager;

        public PackageContextConfigurator(IConfigurationManager configurationManager)
        {
            this.configurationManager = configurationManager;
        }

        public void Configure(IEnumerable<PackageInformation> packageInformation)
        {
            var allConfigurations = configurationManager.GetAll();

            foreach (var configuration in allConfigurations)
            {
                var packageVersion = configuration[ConfigurationKey.PackageVersion]
                    .Value;

                // First throws when no package information has a matching version, and the as cast
                // yields null when the matched package is not a DriveStartupPackage.
                var driveStartupPackage =
                    packageInformation
                        .Where(p => p.PackageVersion == packageVersion)
                        .Select(p => p.Package)
                        .First() as DriveStartupPackage;

                SetSoftwareVariablesInConfiguration(driveStartupPackage, configuration);

                SetDefaultBoardTypeVariableInConfiguration(driveStartupPackage, configuration);
            }
        }

        public void Unconfigure()
        {
        }

        private static void SetDefaultBoardTypeVariableInConfiguration(DriveStartupPackage package, IConfiguration configuration)
        {
            if (package.SoftwarePackages.Count() == 1)
            {
                configuration.Set(ConfigurationKey.DefaultBoardType, package.SoftwarePackages[0].Info.BoardType);
            }
        }

        private static void SetSoftwareVariablesInConfiguration(DriveStartupPackage package, IConfiguration configuration)
        {
            int i = 0;

            foreach (var softwarePackage in package.SoftwarePackages)
            {
                // Keys are numbered only from the second package on, because i is incremented
                // before ToString runs: with three software packages the versions go to Version,
                // Version2 and Version3, and there is never a Version1.
                configuration.Set(ConfigurationKey.Version + (i++ == 0 ? "" : i.ToString()), softwarePackage.Version);
            }
        }
    }
}
