using System.ComponentModel;
using FirmwareManager.Common.Models;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Upload progress view model for plain serial port devices rather than channel and node
    /// drives.
    /// </summary>
    public interface ISerialDeviceUploadingProcessViewModel : IUploadingProcessViewModel,
        INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes the process
        /// </summary>
        /// <param name="deviceContainer">Serial port device wrapper</param>
        /// <param name="firmware">The firmware metadata</param>
        void InitializeProcess(ISerialDeviceContainer deviceContainer,
            FirmwareUploadInput firmware);
    }
}
