/*
 * Fixed setting names and display text exposed as static read-only properties; each getter returns
 * the same literal, so the values can be bound to or compared but not changed.
 */
namespace EthernetScannerTool
{
    public class Constants
    {
        public static string str_Automatic { get { return "Automatic"; } }
        public static string str_CurrentConfig { get { return "CurrentConfig"; } }
        public static string str_Default { get { return "Default"; } }
        public static string str_Fixed { get { return "Fixed"; } }
        public static string str_FixedURL { get { return "FixedURL"; } }
        public static string str_LocalSegment { get { return "LocalSegment"; } }
        public static string str_Mixed { get { return "Mixed"; } }
        public static string str_NotAvailable { get { return "[Not available]"; } }
    }
}
