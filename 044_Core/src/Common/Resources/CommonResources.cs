namespace Core.Common.Resources
{
    /// <summary>
    /// Texts of a Bluetooth drive that is not yet known, and the user manual's file.
    /// </summary>
    internal static class Resources
    {
        public const string UnknownAdapter = "Unknown adapter";
        public const string Unknown = "Unknown";
        public const string NotConnected = "Not connected";
        public const string UserManual = "manuals\\UserManual.pdf";
    }
}
