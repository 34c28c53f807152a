using System;
using System.Runtime.CompilerServices;
using Core.Lib.SerialPorts;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Provides a wrapper around a serial port device
    /// </summary>
    public interface ISerialDeviceContainer : IDeviceContainer, IDisposable
    {
        /// <summary>
        /// Attaches the serial port device to the serial device
        /// </summary>
        /// <param name="device">Serial port device</param>
        void AttachToDevice(SerialPortDevice device);
    }
}
