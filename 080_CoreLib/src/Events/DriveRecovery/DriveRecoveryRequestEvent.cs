/*
 * A Prism pub/sub event whose payload wraps one serial port device, set once in the constructor
 * and exposed read-only.
 */
using System;
using Core.Lib.SerialPorts;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Events.DriveRecovery
{
    public class DriveRecoveryRequestEvent : PubSubEvent<DriveRecoveryRequestEventArgs>
    {
    }

    public class DriveRecoveryRequestEventArgs : EventArgs
    {
        private readonly SerialPortDevice _device;
        public DriveRecoveryRequestEventArgs(SerialPortDevice device)
        {
            // The device is stored as given, and a null device is not rejected.
            _device = device;
        }

        public SerialPortDevice Device => _device;
    }
}
