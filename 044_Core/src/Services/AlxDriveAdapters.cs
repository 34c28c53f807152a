namespace Core.Services
{
    /// <summary>
    /// Drive configuration item types whose presence shows a side-menu module
    /// (DriveAdapterContainer.ItemExist).
    /// </summary>
    internal static class AlxDriveItemAdapter
    {
        public const string DEVICES_DRIVE_PATH = "DEVICES";
        public const string ALX_DRIVE_PATH = "ALX";
        public const string DATALOGGER_DRIVE_PATH = "DATALOGGER";
        public const string UPDATES_DRIVE_PATH = "UPDATES";
        public const string BLUETOOTH_DRIVE_PATH = "BLUETOOTH";
        public const string MODBUS_DRIVE_PATH = "MODBUS";
        public const string CLIENT_DRIVE_PATH = "CLIENT";
    }

    /// <summary>
    /// Parts of a drive type name that mark a demo drive.
    /// </summary>
    internal static class AlxDriveTypeAdapter
    {
        public const string DEMO = "DEMO";
        public const string DEMO_EVO = "DEMO_EVO";
    }
}
