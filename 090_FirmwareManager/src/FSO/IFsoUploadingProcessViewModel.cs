/*
 * Internal FSO upload view model that raises property-change notifications and must be disposed.
 * Initialize supplies the shared identifier, the drive container, the work context and the DTO of
 * the firmware to upload, and IsProcessRunning reports whether the run is active.
 */
using Core.Lib.ViewModel;
using System;
using System.ComponentModel;

namespace FirmwareManager.FSO
{
    internal interface IFsoUploadingProcessViewModel : INotifyPropertyChanged, IDisposable
    {
        bool IsProcessRunning { get; }

        void Initialize(
            Guid sharedViewModelIdentifer,
            IUiDriveContainer driveContainer,
            IFsoWorkHandlerContext fsoWorkHandlerContext,
            FsoFirmwareToBeUploadedDTO fsoFirmwareToBeUploadedDTO);
    }
}
