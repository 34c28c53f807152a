namespace DRAVEVIO.DriveStartup.Utils.Extensions
{
    /// <summary>
    /// The date patterns shared by the date extensions (invariant culture).
    /// </summary>
    public static class PortingHelpersService
    {
        public static class DateFormatStringRepresentation
        {
            /// <summary>M/dd/yy</summary>
            public const string ShortDate = "M/dd/yy";

            /// <summary>M/dd/yy hh:mm:ss</summary>
            public const string ShortDateLongTime = "M/dd/yy hh:mm:ss";

            /// <summary>2009-05-16T11:27:23</summary>
            public const string Iso8601DateTime = "yyyy-MM-ddTHH:mm:ss";
        }
    }
}
