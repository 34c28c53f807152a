namespace Core.Lib.Constants
{
    public static class Constants
    {
        /// <summary>Device type given to a serial port device found with an active FB14 fault.</summary>
        public const string Fb14Value = "FB14";

        /// <summary>Resource dictionaries Core registers in its container for the views to load.</summary>
        public const string COMMON_DATAGRIDDICTIONNAIRY = "/Core;component/Resources/CommonDataGridDictionary.xaml";
        public const string COLOR_SCHEMEDICTIONNAIRY_PATH = "/Core;component/Resources/ColorSchemeDictionary.xaml";

        /// <summary>The log category of views being set up.</summary>
        public const string VIEW = "View";

        /// <summary>End of the name of the parameter backup entry in an offline drive package.</summary>
        public const string PAR_BACKUP_OD_NAME = ".bin";

        /// <summary>Name of the entry that identifies the drive of an offline drive package.</summary>
        public const string OFFLINE_INFO = "OfflineDriveInfo.xml";

        /// <summary>End of the registration name of an offline drive opened from a package.</summary>
        public const string OFFLINE_DRIVE_EXTENSION_REG_SINGLE = "_offline";

        /// <summary>The shell region the drive control toolbar is shown in.</summary>
        public const string REGION_DRIVE_CONTROL_TOOLBAR = "DriveControlToolbarRegion";
    }
}
