/*
 * Asynchronously searches for a drive that reports FB14 active and returns its serial port device;
 * disposable.
 */
using Core.Lib.SerialPorts;
using System;
using System.Threading.Tasks;

namespace FirmwareManager.DriveRecoveryUserInterface.Providers
{
    public interface IFB14DriveExplorer : IDisposable
    {
        Task<SerialPortDevice> DiscoverDriveWithFB14ActiveAsync();
    }
}
