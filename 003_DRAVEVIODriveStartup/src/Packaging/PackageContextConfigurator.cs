/*
 * Writes package details into every configuration held by the configuration manager. Each
 * configuration is matched to a package by its PackageVersion value, then receives firmware
 * versions and, for single-software packages, the firmware type.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.WizardEngine.Api;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Packaging
{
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
            var configurations = this.configurationManager.GetAll();

            foreach (var configuration in configurations)
            {
                var packageVersion = configuration[ConfigurationConstants.PackageVersion].Value;

                // First throws when no package has that version, and the as cast yields null for a
                // package that is not a DriveStartupPackage.
                var package = packageInformation.Where(p => p.PackageVersion == packageVersion).Select(p => p.Package).First() as DriveStartupPackage;
                
                ConfigureSoftwarePackages(package, configuration);
                ConfigureNumberOfPackageSoftwares(package, configuration);
            }
        }

        public void Unconfigure() { } // No need to unconfigure

        private static void ConfigureNumberOfPackageSoftwares(DriveStartupPackage package, IConfiguration configuration)
        {
            // FirmwareType is set only when the package has exactly one software package, using
            // that package's board type. Otherwise it is not written.
            if(package.SoftwarePackages.Count() == 1)
                configuration.Set(ConfigurationConstants.FirmwareType, package.SoftwarePackages[0].Info.BoardType);
        }

        private static void ConfigureSoftwarePackages(DriveStartupPackage package, IConfiguration config)
        {
            var counter = 0;
            // counter++ == 0 tests the old value, so the keys are FirmwareVersion,
            // FirmwareVersion2, FirmwareVersion3 and so on. The second package sees counter 1,
            // which becomes 2 before ToString.
            foreach (var softwarePackage in package.SoftwarePackages)
                config.Set(ConfigurationConstants.FirmwareVersion + (counter++ == 0 ? "" : counter.ToString()), softwarePackage.Version);
        }
    }
}
