namespace Core.Services
{
    /// <summary>
    /// The channel address part that marks a drive reached over Bluetooth.
    /// </summary>
    internal static class Resources
    {
        public const string Bluetooth = "Bluetooth";
    }
}
