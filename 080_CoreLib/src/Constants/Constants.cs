namespace Core.Lib.Constants
{
    public static class Constants
    {
        /// <summary>Device type given to a serial port device found with an active FB14 fault.</summary>
        public const string Fb14Value = "FB14";

        /// <summary>Property of an OPC item address, after "@", that marks the item's writing flag.</summary>
        public const string WritingPropertyFlag = "WRITE";

        /// <summary>The log category of views being set up.</summary>
        public const string VIEW = "View";

        /// <summary>The shell region the drive control toolbar is shown in.</summary>
        public const string REGION_DRIVE_CONTROL_TOOLBAR = "DriveControlToolbarRegion";
    }
}
