/*
 * Prism pub-sub event whose boolean payload carries the Bluetooth connection state.
 */
namespace Core.Lib.Events
{
    public class BluetoothConnectionEvent : Microsoft.Practices.Prism.PubSubEvents.PubSubEvent<bool>
    {
    }
}
