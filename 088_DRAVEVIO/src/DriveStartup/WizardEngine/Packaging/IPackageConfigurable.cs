/*
 * Declares configuring from a sequence of PackageInformation-derived items, and undoing it through
 * Unconfigure.
 */
using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Packaging
{
    public interface IPackageConfigurable<T> where T : PackageInformation
    {
        void Configure(IEnumerable<T> packageInformation);

        void Unconfigure();
    }
}
