/*
 * Sets up FSO reading with a shared view-model id, a drive container, a package reader and a work
 * handler context, and reports IsProcessRunning.
 */
using System;
using Core.Lib.ViewModel;

namespace FirmwareManager.FSO
{
    public interface IFsoReadingInformationViewModel : IDisposable
    {
        bool IsProcessRunning { get; }

        void Initialize(
            Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, IFsoPackageReader fsoFirmwareReader, IFsoWorkHandlerContext fsoWorkHandlerContext);
    }
}
