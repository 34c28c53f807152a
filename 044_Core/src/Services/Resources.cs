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

namespace Core.Services
{
    /// <summary>
    /// Translation paths of the question asked on closing with the workspace to be saved.
    /// </summary>
    internal static class LocalizationKey
    {
        public const string Cancel = "/Core/UserControls/Dialogs/CancelButton";
        public const string Close = "/Core/UserControls/Dialogs/CloseButton";
        public const string SaveChangesQuestion = "/Core/Services/SaveChangesQuestion";
    }
}
