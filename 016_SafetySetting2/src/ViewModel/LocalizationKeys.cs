namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Keys of the texts the safety settings screen looks up for import and reboot messages.
    /// </summary>
    internal static class LocalizationKeys
    {
        public const string PartView = "PartView";
        public const string Import = "Import";
        public const string CannotReboot = "CannotReboot";
        public const string RebootFailedPassword = "RebootFailedPassword";
        public const string RebootFailedRequest = "RebootFailedRequest";
        public const string RebootFailedAckCommand = "RebootFailedAckCommand";
    }
}
