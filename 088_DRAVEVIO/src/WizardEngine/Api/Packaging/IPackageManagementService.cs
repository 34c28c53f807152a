/*
 * Contract for the set of packages: adding from a file name, an instance or a list, reading
 * packages from a file or the installed set, lookup by version or current mode, removing all or
 * similar ones, and saving. It raises property change notifications, exposes IsSaved, and is
 * disposable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DRAVEVIO.WizardEngine.Api.Packaging
{
    public interface IPackageManagementService : INotifyPropertyChanged, IDisposable
    {
        bool IsSaved { get; }
        IEnumerable<IPackage> PackagesByStepDefinition { get; }

        IEnumerable<IPackage> Packages { get; }


        IPackage AddPackage(string fileName);

        IPackage AddPackage(IPackage package);

        IPackage AddPackages(List<IPackage> packages);

        IPackage GetPackageByVersion(string version);

        IList<IPackage> GetPackagesForCurrentMode();


        List<IPackage> ReadPackagesFromFile(string fileName);

        void ReadInstalledPackages();


        void RemoveAllPackages();

        void RemoveSimilarPackages(IPackage package);

        void SavePackages();
    }
}
