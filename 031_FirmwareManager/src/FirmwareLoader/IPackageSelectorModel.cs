/*
 * Exposes the selected firmware with its path and its compatibility result; it is initialized with
 * a shared id and a drive container.
 */
using Core.Lib.ViewModel;
using FirmwareManager.Common.Models;
using System;

namespace FirmwareManager.FirmwareLoader
{
    public interface IPackageSelectorModel : IDisposable
    {
        FirmwareInfoAndPath SelectedFirmware { get; }

        CompatibilityCheckResult Compatibility { get; }

        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer);
    }
}
