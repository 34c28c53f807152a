/*
 * Prism pub-sub event for when no Bluetooth devices are found; its payload is plain EventArgs.
 */
using System;

namespace Core.Lib.Events
{
    public class BluetoothDevicesNotFoundEvent : Microsoft.Practices.Prism.PubSubEvents.PubSubEvent<EventArgs>
    {
    }
}
