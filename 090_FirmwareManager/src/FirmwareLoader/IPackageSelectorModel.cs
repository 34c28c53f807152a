/*
 * Holds the selected firmware with its path and the compatibility check result, and is set up with
 * a shared identifier and a drive container.
 */
using Core.Lib.ViewModel;
using FirmwareManager.Common.Models;
using System;

namespace FirmwareManager.FirmwareLoader
{
    public interface IPackageSelectorModel : IDisposable
    {
        CompatibilityCheckResult Compatibility { get; }

        FirmwareInfoAndPath SelectedFirmware { get; }

        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer);
    }
}
