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

        /// <summary>The shell region the drive control toolbar is shown in.</summary>
        public const string REGION_DRIVE_CONTROL_TOOLBAR = "DriveControlToolbarRegion";
    }
}
