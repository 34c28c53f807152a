/*
 * Searches asynchronously for a drive with FB14 active and returns its SerialPortDevice.
 */
using System;
using System.Threading.Tasks;
using Core.Lib.SerialPorts;

namespace FirmwareManager.DriveRecoveryUserInterface.Providers
{
    public interface IFB14DriveExplorer : IDisposable
    {
        Task<SerialPortDevice> DiscoverDriveWithFB14ActiveAsync();
    }
}
