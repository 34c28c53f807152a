/*
 * Event data with one flag telling whether scanning started; false unless set.
 */
using System;

namespace Core.Lib.Interface
{
    public class BluetoothScanChangedEventArgs : EventArgs
    {
        public bool HasScanStarted { get; set; }
        public BluetoothScanChangedEventArgs()
        {

        }
    }
}
