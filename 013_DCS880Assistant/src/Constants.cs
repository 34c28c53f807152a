namespace DCS880_Assistant
{
    /// <summary>
    /// Keys the drive selection dialog uses: its resource holding the connected drives and its
    /// instruction text.
    /// </summary>
    internal static class Constants
    {
        internal static class Resources
        {
            internal const string Drives = "Drives";
            internal const string SelectDeviceInstructions = "SelectDeviceInstructions";
        }
    }
}
