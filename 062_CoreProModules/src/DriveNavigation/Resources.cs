namespace CorePro.Modules.DriveNavigation
{
    /// <summary>Bluetooth file, names and texts of the Pro drive navigation.</summary>
    internal static class Resources
    {
        public static class Wisdom
        {
            /// <summary>The connection settings file (section Bluetooth, key enable), under the public documents folder.</summary>
            public const string FolderNameBluetooth = @"Config\Config\DAC_EthConnection.ini";
            public const string BluetoothDeviceName = "Bluetooth device";
            public const string BluetoothDummyDeviceName = "Panel bus device {0}";
            /// <summary>Translation key of the weak-signal notice ({0}: the drive).</summary>
            public const string BluetoothConnectionText = "BluetoothReconnectionRequiredForDrive";
            public const string BluetoothConnected = "Connected";
        }
    }
}
