/*
 * Gives the package selection title and description; it is initialized with a shared view-model
 * id.
 */
using System;

namespace FirmwareManager.FirmwareLoader
{
    public interface IPackageFileSelectorViewModel : IDisposable
    {
        string PackageSelectionDescription { get; }

        string PackageSelectionTitle { get; }

        void Initialize(Guid sharedViewModelIdentifer);
    }
}
