/*
 * Internal to its assembly. It is initialized with a shared view-model id, a drive container, an
 * FSO work context and the DTO of the firmware to upload. It notifies property changes and reports
 * IsProcessRunning.
 */
using System;
using System.ComponentModel;
using Core.Lib.ViewModel;

namespace FirmwareManager.FSO
{
    internal interface IFsoUploadingProcessViewModel : INotifyPropertyChanged, IDisposable
    {
        bool IsProcessRunning { get; }

        void Initialize(
            Guid sharedViewModelIdentifer,
            IUiDriveContainer driveContainer,
            IFsoWorkHandlerContext fsoWorkHandlerContext,
            FsoFirmwareToBeUploadedDTO fsoFirmwareToBeUploadedDTO
            );
    }
}
