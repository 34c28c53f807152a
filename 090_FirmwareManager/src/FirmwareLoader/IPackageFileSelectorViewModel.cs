/*
 * Package file selector that exposes title and description text and is initialized with a shared
 * identifier.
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
