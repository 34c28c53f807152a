namespace DRAVEVIO.DriveStartup.Packaging
{
    /// <summary>
    /// Drive types of the packages that hold a field report instead of a drive project.
    /// </summary>
    public static class Constants
    {
        public const string DRIVE_TYPE_DCD500 = "DCD500";

        public const string DRIVE_TYPE_DCS500_CSS_FIELD_REPORT = "DCS500 CSS Field Report";

        public const string DRIVE_TYPE_FIELD_REPORT = "Field Report";
    }
}
