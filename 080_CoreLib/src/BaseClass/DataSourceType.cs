namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Where parameter data comes from: a file, a live, offline or virtual drive, or Bluetooth.
    /// </summary>
    public enum DataSourceType
    {
        File,
        Drive,
        OfflineDrive,
        VirtualDrive,
        Bluetooth,
        // Source types of drives whose modules Core shows (IconService).
        APIEvo,
        Alx,
        DriveVISANox
    }
}
