/*
 * Initialized with a shared view-model id, a drive container and FSO module and package data.
 */
using System;
using Core.Lib.ViewModel;

namespace FirmwareManager.FSO
{
    public interface IFsoUpdateInformationViewModel : IDisposable
    {
        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, FsoModuleAndPackageData data);
    }
}
