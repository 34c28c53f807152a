/*
 * Collects the string constants the Pro drive navigation reads: translation keys, a message box
 * constant, an ini section, key and switch value, the region name and a fixed notification text.
 * Nested static classes group them, and as const fields their values are compiled into callers.
 */
namespace CorePro.Modules.DriveNavigation
{
    /// <summary>Settings keys, region and translation keys the Pro drive navigation reads.</summary>
    internal static class Constants
    {
        public const string LOCALIZATION_PROVIDER_STYLE = "localization";
        /// <summary>
        /// Three ASCII dots, not the single ellipsis character.
        /// </summary>
        public const string DOTS = "...";
        public const string LOCALIZATION_LOGIN = "LogOn";
        public const string LOCALIZATION_WARNING = "MessageWarning";
        public const string LOCALIZATION_PLEASE_CONNECT_TO_DRIVE = "SelectAndConnectDrive";
        public const string MESSAGE_BOX_NOT_CONNECTED_PLEASE_CONNECT = "5d0c2b1e-7a43-4f7e-9a5b-3c1f6e2d8a90";

        /// <summary>Ini section, key and the value that switches it on.</summary>
        public static class Tokens
        {
            public const string DriveModules = "DriveModules";
            public const string OpcPlugin = "OpcPlugin";
            public const string True = "1";
        }

        public static class Regions
        {
            public const string DriveNavigationRegion = "DriveNavigationRegion";
        }

        public static class Misc
        {
            /// <summary>
            /// Plain English text, unlike the translation keys among the LOCALIZATION_ entries.
            /// </summary>
            public const string AuthenticationFailedNotification = "Bluetooth authentication failed.";
        }
    }
}
