namespace Core.Lib.UserControls.NotificationBoxServices
{
    /// <summary>
    /// Provides notification box message types
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Zero is the default value, so an unset message type reads as InvalidType.
        /// </summary>
        InvalidType = 0,

        GenericInfo = 1,

        BluetoothOff = 2,

        BluetoothNoDeviceFound = 3,

        BluetoothPoorConnection = 4,
        // Severities Core notifies with.
        Error,
        Warning
    }
}
