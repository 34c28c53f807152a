/*
 * Update-information view, initialized with a shared identifier, a drive container and module and
 * package data.
 */
using Core.Lib.ViewModel;
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoUpdateInformationViewModel : IDisposable
    {
        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, FsoModuleAndPackageData data);
    }
}
