namespace Core.Bluetooth
{
    /// <summary>
    /// Stages of a Bluetooth connection, from Stopped through scanning and device selection to
    /// authentication.
    /// </summary>
    public enum BluetoothConnectionStatus
    {
        Stopped,
        Init,
        FirstScan,
        WaitingForSelection,
        WaitingForAuthentication,
        Authenticated,
        Failed,
        // States DriveService scans for Bluetooth devices in.
        Connecting,
        Connected,
        Authenticating,
        NotConnected,
        // States the Bluetooth connection dialog shows (Core).
        NotInitialized,
        Scanning,
        Disconnecting
    }
}
