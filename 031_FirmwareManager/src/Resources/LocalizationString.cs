// The strings the code reads as FirmwareManager.Resources.LocalizationString, in the form of the resource designer; the texts stand in LocalizationString.resx.
namespace FirmwareManager.Resources
{
    /// <summary>
    /// Same pattern as Properties.Resources, but with its own manager and its own Culture, so the
    /// language of each class is set separately.
    /// </summary>
    internal class LocalizationString
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Reads the embedded resources under the base name
        /// FirmwareManager.Resources.LocalizationString from this assembly and creates the manager
        /// on first use.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("FirmwareManager.Resources.LocalizationString", typeof(LocalizationString).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string LOADER_VALIDATE_PACKAGE => ResourceManager.GetString(nameof(LOADER_VALIDATE_PACKAGE), Culture);
        internal static string PACKAGE_SELECTION_STATE_CHANGED_LOG => ResourceManager.GetString(nameof(PACKAGE_SELECTION_STATE_CHANGED_LOG), Culture);
        internal static string TITLE_PROCESSING => ResourceManager.GetString(nameof(TITLE_PROCESSING), Culture);
        internal static string OBS_EMAIL_ADDRESS => ResourceManager.GetString(nameof(OBS_EMAIL_ADDRESS), Culture);
        /// <summary>
        /// Each getter looks up its own property name as the key; a key missing from the resources
        /// yields null.
        /// </summary>
        internal static string SUPPORT_CONTACT_INFO_MSG_WITH_PARAM => ResourceManager.GetString(nameof(SUPPORT_CONTACT_INFO_MSG_WITH_PARAM), Culture);
    }
}
