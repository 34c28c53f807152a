/*
 * View model for reading FSO information, initialized with a shared identifier, a drive container,
 * the package reader and the work context; it reports whether its process is running.
 */
using Core.Lib.ViewModel;
using System;

namespace FirmwareManager.FSO
{
    public interface IFsoReadingInformationViewModel : IDisposable
    {
        bool IsProcessRunning { get; }

        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, IFsoPackageReader fsoFirmwareReader, IFsoWorkHandlerContext fsoWorkHandlerContext);
    }
}
