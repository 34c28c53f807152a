/*
 * Initialize takes a shared identifier, a drive container and module and package data, and the
 * model exposes module and package data as a property.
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
