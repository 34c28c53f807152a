/*
 * Points the help service at the first package's manuals. The default manual becomes the file name
 * of the commissioning manual path, and the documentation directory becomes the package path with
 * \Manuals appended.
 */
using System.IO.Abstractions;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Packaging
{
    public class HelpServcieConfigurator : IPackageConfigurable<PackageInformation>
    {
        private readonly IFileSystem fileSystem;
        private readonly HelpService helpService;

        public HelpServcieConfigurator(HelpService helpService, IFileSystem fileSystem)
        {
            this.helpService = helpService;
            this.fileSystem = fileSystem;
        }

        public void Configure(System.Collections.Generic.IEnumerable<PackageInformation> packageInformation)
        {
            // Only the first package counts. First throws on an empty list, and the cast throws if
            // that package is not a DriveStartupPackage.
            var package = (DriveStartupPackage)packageInformation.Select(p => p.Package).First();
            this.helpService.DefaultManual = this.fileSystem.Path.GetFileName(package.ApplicationConfiguration.CommissioningManual.FullPath);
            this.helpService.DocumentationDirectory = package.Path + "\\Manuals";
        }

        public void Unconfigure()
        {   // No need to unconfigure
        }
    }
}
