/*
 * Event data carrying only a selected device index, zero unless set.
 */
using System;

namespace Core.Lib.Interface
{
    public class BluetoothDeviceAuthenticationStartsEventArgs : EventArgs
    {
        public int SelectedDeviceIndex { get; set; }
        public BluetoothDeviceAuthenticationStartsEventArgs()
        {

        }
    }
}
