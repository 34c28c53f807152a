namespace FirmwareManager.Common.Views
{
    /// <summary>Keys of the resources the views look up.</summary>
    internal static class ResourceNames
    {
        public const string LocalizationProviderResource = "LocalizationProvider";
    }
}
