/*
 * Event data carrying an IDeviceDrive and a selected device index, which stay null and zero unless
 * set.
 */
using System;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Bluetooth device authetication event args
    /// </summary>
    public class BluetoothDeviceAuthenticationEndsEventArgs : EventArgs
    {
        public IDeviceDrive DeviceDrive { get; set; }

        public int SelectedDeviceIndex { get; set; }

        public BluetoothDeviceAuthenticationEndsEventArgs()
        {
        }
    }
}
