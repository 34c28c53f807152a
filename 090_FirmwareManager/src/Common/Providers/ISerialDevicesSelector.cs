/*
 * Declares choosing one serial port device from a list, with a WPF window as owner.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Lib.SerialPorts;

namespace FirmwareManager.Common.Providers
{
    public interface ISerialDevicesSelector
    {
        SerialPortDevice SelectDevice(List<SerialPortDevice> devices, Window owner);
    }
}
