using Core.Lib.SerialPorts;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace FirmwareManager.Common.Providers
{
    /// <summary>
    /// Represents the capability of finding a FireBus 1.4 device that can accept an FB14 firmware upload package
    /// </summary>
    public interface IFB14DriveExplorer : IDisposable
    {
        /// <summary>
        /// Discovers any FB 14 drive that can accept an FB14 firmware upload package
        /// </summary>
        /// <returns>The serial port to the FB14 device or null if no FB14 device found</returns>
        Task<SerialPortDevice> DiscoverDriveWithFB14ActiveAsync();
    }
}
