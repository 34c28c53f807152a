/*
 * Exposes shared dialog texts as properties that translate on every read, so each read follows the
 * language that is current at that moment.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.ResourcesLib
{
    /// <summary>
    /// Texts the start-up dialogs share, in the current language.
    /// </summary>
    public static class SharedStrings
    {
        /// <summary>
        /// nameof makes the key the property's own name, so renaming a property changes the key it
        /// looks up.
        /// </summary>
        public static string ASSOCIATING_CHANNEL_SOFTWARE_NOT_FOUND_MSG => Translator.Translate(nameof(ASSOCIATING_CHANNEL_SOFTWARE_NOT_FOUND_MSG));
        public static string ASSOCIATING_CHANNEL_NEEDS_TO_SELECTED_MSG => Translator.Translate(nameof(ASSOCIATING_CHANNEL_NEEDS_TO_SELECTED_MSG));
        public static string ASSOCIATING_CHANNEL_NEEDS_TO_BE_DIFFERENT_MSG => Translator.Translate(nameof(ASSOCIATING_CHANNEL_NEEDS_TO_BE_DIFFERENT_MSG));
    }
}
