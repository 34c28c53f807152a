/*
 * Only set-up: Initialize with a shared view-model id and a drive container.
 */
using Core.Lib.ViewModel;
using System;

namespace FirmwareManager.FirmwareLoader
{
    public interface IPackageSelectorViewModel : IDisposable
    {
        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer);
    }
}
