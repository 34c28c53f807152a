/*
 * Declares a disposable details view model, given a device container and configured separately.
 */
using System;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader
{
    public interface IDeviceDetailsViewModel : IDisposable
    {
        void Configure();

        void Initialize(IDeviceContainer deviceContainer);
    }
}
