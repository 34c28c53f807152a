namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// The choice made in the connection dialog; Undefined means none yet.
    /// </summary>
    public enum ConnectionEnum
    {
        Undefined,
        Connect,
        Demo,
        Close,
        Offline,
        OfflineVirtualDrives,
        // A drive on the serial link only (no automatic connection), and a memory-chip recovery connection.
        Serial,
        Fb14,
        // A drive reached over Bluetooth.
        Bluetooth
    }
}
