// The module's resource tables in their plainest working form: automation ids, resource keys and
// window texts, each holding its own name or plain text.
namespace SafetySetting2.Resource
{
    internal static class AutomationIds
    {
        public const string ProfiSafeActivationTile = nameof(ProfiSafeActivationTile);
        public const string EditProfiSafeDelay = nameof(EditProfiSafeDelay);
        public const string ProfiSafeVariableSlsTile = nameof(ProfiSafeVariableSlsTile);
        public const string EditProfiSafeVariableSls = nameof(EditProfiSafeVariableSls);
        public const string Sls3TileCard = nameof(Sls3TileCard);
        public const string Sls4TileCard = nameof(Sls4TileCard);
    }

    internal static class Constants
    {
        // The key CardViewControl looks the localization provider up by.
        public const string LocalizationProviderName = "LP";
    }
}

namespace SafetySetting2
{
    // The module's texts in their plainest working form. The OPC item addresses of the safety
    // module's password exchange are not in the tree: they stay empty, so that exchange fails
    // (the server refuses an empty address) instead of writing to a guessed item.
    internal static class Resources
    {
        public const string MessageBelowMinValule = "The value is below the minimum value.";
        public const string MessageOverMaxValule = "The value is over the maximum value.";
        public const string MessageInvalidParameterException = "Invalid parameter.";
        public const string CantChangePasswordText = "The password cannot be changed.";
        public const string FirmwareVersionAddress = "";
        public const string ReadMessageAddress = "";
        public const string ResponseMessageAddress = "";

        internal static class StringResources
        {
            public const string DriveWindowTitle = nameof(DriveWindowTitle);
            public const string Print = nameof(Print);
            // Drive, channel, node and view-model type of a window.
            public const string SafetySettingsWindowID = "{0}|{1}|{2}|{3}";
            public const string WindowTitleSeparator = " - ";
        }

        internal static class Strings
        {
            public const string SLSmenu = "SLS";
            public const string SlsXGeneralSettingsSettingsCardView_AutomationName = "SlsXGeneralSettingsCard";
            public const string SlsXGeneralSettingsTileView_AutomationName = "SlsXGeneralSettingsTile";
            public const string SlsXGeneralSettingsTileView_ButtonAutomationName = "SlsXGeneralSettingsTileButton";
            public const string TileSettingChanged = nameof(TileSettingChanged);
        }

        internal static class TileViewModels
        {
            public const string AutomationIdEncoderTileTextBlock = "EncoderTile";
            public const string AutomationIdEncoderTileHorizontalTile = "EncoderTileButton";
            public const string AutomationIdGeneralSettingsTileTextBlock = "GeneralSettingsTile";
            public const string AutomationIdGeneralSettingsHorizontalTile = "GeneralSettingsTileButton";
            public const string AutomationIdSdiTileTextBlock = "SdiTile";
            public const string AutomationIdSdiTileHorizontalTile = "SdiTileButton";
            public const string AutomationIdSs1TileTextBlock = "Ss1Tile";
            public const string AutomationIdSs1TileHorizontalTile = "Ss1TileButton";
            public const string AutomationIdStoTileTextBlock = "StoTile";
            public const string AutomationIdStoTileHorizontalTile = "StoTileButton";
        }

        internal static class SafetySettingTileIds
        {
            public const string SmsPerformary = "SmsTile";
            public const string SmsPerformaryButton = "SmsTileButton";
        }
    }
}
