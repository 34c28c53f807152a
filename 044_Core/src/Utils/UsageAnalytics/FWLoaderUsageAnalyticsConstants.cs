namespace Core.Utils.UsageAnalytics
{
    /// <summary>
    /// Holds the firmware loader specific operation constant names.
    /// </summary>
    public static class FWLoaderUsageAnalyticsConstants
    {
        /// <summary>
        /// Event and property names sent to usage analytics by the firmware loader. Each value is
        /// the exact string stored with the telemetry, so renaming one splits history between the
        /// old and new names. Event names start with "FW Loader- " so they can be told apart from
        /// the general events. Property keys such as "Connection type" or "Drive info" are plain
        /// labels without that prefix. BackupAndRestoreSelected uses its own identifier as its
        /// value, unlike the other names, which use readable text with spaces. The values are
        /// compared as exact text, so case and spacing matter.
        /// </summary>
        public const string BackupAndRestoreSelected = "BackupAndRestoreSelected";

        /// <summary>
        /// Firmware loader backup failed event.
        /// </summary>
        public const string BackupFailed = "FW Loader- Backup Failed";

        /// <summary>
        /// Connection Type for an operation
        /// </summary>
        public const string ConnectionType = "Connection type";

        /// <summary>
        /// Continue with IEC or Custom FW when an operation is triggered.
        /// </summary>      
        public const string CustomizeFW = "Continue with IEC or Custom FW";

        /// <summary>
        /// Holds the drive name, device and firmware version.
        /// </summary>
        public const string DriveInfo = "Drive info";

        /// <summary>
        /// Specifies user drive selection.
        /// </summary>
        public const string DriveSelected = "Drive selected";

        /// <summary>
        /// The firmware type
        /// </summary>
        public const string FirmwareType = "FW type";

        /// <summary>
        /// Specifies user chosing to continue with incompatible FW in file for update/restore operation.
        /// </summary>
        public const string IncompatibleFW = "Continue with Incompatible FW";

        /// <summary>
        /// Contains the product code, article code, version, release notes and package type.
        /// </summary>
        public const string PackageInfo = "Package info";

        /// <summary>
        /// Holds the panelbus connection.
        /// </summary>
        public const string PanelbusConnection = "Panel bus";

        /// <summary>
        /// Firmware loader restore failed event.
        /// </summary>
        public const string RestoreFailed = "FW Loader- Restore Failed";

        /// <summary>
        /// Firmware loader service report created event.
        /// </summary>
        public const string ServiceReportCreated = "FW Loader- Service report created";

        /// <summary>
        /// Software set
        /// </summary>
        public const string SoftwareSet = "Software set";

        /// <summary>
        /// Firmware loader update failed event.
        /// </summary>
        public const string UpdateFailed = "FW Loader- Update Failed";

        /// <summary>
        /// Firmware loader update succeeded event.
        /// </summary>
        public const string UpdateSucceeded = "FW Loader- Update succeeded";

        /// <summary>
        /// Specifies the usb bulk drive connection.
        /// </summary>
        public const string USBConnection = "USB";

        /// <summary>
        /// Holds whether the user consent is acccepted or rejected.
        /// </summary>
        public const string UserConsent = "User consent";
    }
}
