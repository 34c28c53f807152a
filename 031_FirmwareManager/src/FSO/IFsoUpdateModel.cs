/*
 * Exposes FsoModuleAndPackageData and is initialized with a shared view-model id, a drive
 * container and such data.
 */
using Core.Lib.ViewModel;
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoUpdateModel : IDisposable
    {
        FsoModuleAndPackageData FsoModuleAndPackageData { get; }

        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, FsoModuleAndPackageData data);
    }
}
