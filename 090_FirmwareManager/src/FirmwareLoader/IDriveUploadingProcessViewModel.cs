using System.ComponentModel;
using FirmwareManager.Common.Models;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Upload progress view model for drives addressed by channel and node, with property change
    /// notices for the view.
    /// </summary>
    public interface IDriveUploadingProcessViewModel : IUploadingProcessViewModel,
        INotifyPropertyChanged
    {
        /// <summary>
        /// Begins the firmware upload process to the highest priority hardware device communicated with
        /// </summary>
        /// <param name="driveContainer">Contains set of properties for the targeted device.</param>
        /// <param name="firmwareInfo">Path to the firmware update file</param>
        void InitializeProcess(IDriveContainer driveContainer,
            FirmwareUploadInput firmwareInfo);
    }
}
