namespace Core.Modules.OpcServer.Wrapper
{
    /// <summary>
    /// The screen text the fake drive shows as its type name in development mode.
    /// </summary>
    internal static class ResScreenElements
    {
        public static string DriveACS880 => "ACS880";
    }

    /// <summary>
    /// The text the fake drive's parameter source shows where only an online drive has a value.
    /// </summary>
    internal static class ResDriveACS800
    {
        public static string NotOnlineBrowsing => "Not online browsing";
    }
}
