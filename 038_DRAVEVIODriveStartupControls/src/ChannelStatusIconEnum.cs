namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// The numbers reuse the image positions in DriveIconsIndexes, e.g. Running 9. Priority follows
    /// declaration order, not value, so WarningRunning 11 ranks above WarningNotRunning 10.
    /// </summary>
    public enum ChannelStatusIconEnum
    {
        //when adding enum status, let's keep the order from the highest 
        //priority to lowest priority = from top to bottom order
        ConnectionLost = 5,
        Fault = 6,
        NotRunning = 8,
        Running = 9,
        WarningRunning = 11,
        WarningNotRunning = 10
    }
}
