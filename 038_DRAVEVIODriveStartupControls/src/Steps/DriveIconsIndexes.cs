namespace DRAVEVIO.DriveStartup.Controls.Steps
{
    /// <summary>
    /// These numbers are positions in the drive image list, so moving an image there means changing
    /// them here.
    /// </summary>
    public static class DriveIconsIndexes
    {
        // This is the mapping of image in drive image list 
        public const int Lost = 5;
        public const int Fault = 6;
        public const int Offline = 7;
        public const int Online = 8;
        public const int Running = 9;
        public const int Alarm = 10;
        public const int WarningRunning = 11;
    }
}
