/*
 * Prism pub-sub event for an added Bluetooth device, carrying drive notification arguments.
 */
namespace Core.Lib.Events
{
    public class BluetoothDeviceAddedEvent : Microsoft.Practices.Prism.PubSubEvents.PubSubEvent<DriveNotificationEventArgs>
    {
    }
}
