using System;

namespace Core.Bluetooth
{
    /// <summary>
    /// Whether the local Bluetooth radio is on.
    /// </summary>
    public enum RadioMode
    {
        PowerOff,
        Connectable,
        Discoverable
    }

    /// <summary>
    /// The computer's Bluetooth radio. No radio interface is reached from here, so Default finds
    /// none and the tool treats Bluetooth as off.
    /// </summary>
    public sealed class BluetoothRadio : IDisposable
    {
        private BluetoothRadio()
        {
        }

        public static BluetoothRadio Default => null;

        public RadioMode Mode { get; private set; }

        public void Dispose()
        {
        }
    }
}
