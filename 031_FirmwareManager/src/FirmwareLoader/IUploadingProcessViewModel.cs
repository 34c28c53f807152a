/*
 * Initialize takes a shared view-model id, and InitializeProcess supplies the drive container and
 * the firmware to upload. IsProcessRunning reports activity and raises change notifications.
 */
using FirmwareManager.Common.Models;
using System;
using System.ComponentModel;

using Core.Lib.ViewModel;

namespace FirmwareManager.FirmwareLoader
{
    public interface IUploadingProcessViewModel : INotifyPropertyChanged
    {
        bool IsProcessRunning { get; }

        void Initialize(Guid sharedViewModelIdentifer);

        void InitializeProcess(IUiDriveContainer driveContainer, FirmwareInfoAndPath firmwareInfo);
    }
}
