/*
 * Uploading view model whose setup is split in two: Initialize takes the shared identifier, and
 * InitializeProcess takes the drive container and firmware info. It raises property changes and
 * reports whether it is running.
 */
using Core.Lib.ViewModel;
using FirmwareManager.Common.Models;
using System;
using System.ComponentModel;

namespace FirmwareManager.FirmwareLoader
{
    public interface IUploadingProcessViewModel : INotifyPropertyChanged
    {
        bool IsProcessRunning { get; }

        void Initialize(Guid sharedViewModelIdentifer);

        void InitializeProcess(IUiDriveContainer driveContainer, FirmwareInfoAndPath firmwareInfo);
    }
}
