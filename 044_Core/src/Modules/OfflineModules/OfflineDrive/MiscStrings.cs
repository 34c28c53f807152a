namespace Core
{
    /// <summary>
    /// Log texts of the offline drive's macro reading, and the translation key of the macro number
    /// text.
    /// </summary>
    internal static class MiscStrings
    {
        public const string OFFLINE_DRIVE_ERROR_NOSOURCE = "Offline drive: the macro has no parameter source.";
        public const string OFFLINE_MACRO_UFF_PARSE_ERROR = "Offline drive: the macro file could not be read: ";
        public const string MENU_MACRO_NR = "MENU_MACRO_NR";
    }
}
