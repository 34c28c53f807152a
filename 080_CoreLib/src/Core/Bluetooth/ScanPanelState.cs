namespace Core.Bluetooth
{
    /// <summary>
    /// Which view the scan panel shows: PIN entry, scan progress or connected panels.
    /// </summary>
    public enum ScanPanelState
    {
        PinCode,
        Scanning,
        ConnectedPanels,
        // States of the Bluetooth connection dialog (Core).
        Normal,
        Help,
        Initial
    }
}
