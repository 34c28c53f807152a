/*
 * Disposable loader that turns package information items into an array of packages and unloads
 * them; T is covariant, TU contravariant.
 */
using DRAVEVIO.WizardEngine.Api.Packaging;
using System;

namespace DRAVEVIO.WizardEngine.Api.ProjectManagement
{
    public interface IPackageLoader<out T, in TU> : IDisposable where T : IPackage where TU : PackageInformation
    {
        T[] Load(params TU[] packageInformation);

        void Unload();
    }
}
