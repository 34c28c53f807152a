/*
 * Holds constant keys, each equal to its own name, for a translation lookup: the button captions
 * and the numbered monitoring warnings.
 */
namespace Core.Utils
{
    /// <summary>
    /// Translation keys of the monitoring warnings.
    /// </summary>
    internal static class L
    {
        internal static class Localization
        {
            public const string ButtonCancel = "ButtonCancel";
            public const string ButtonContinue = "ButtonContinue";
            /// <summary>
            /// The numbers in these names are part of the key text, so a renamed constant must
            /// still match the key its translation is stored under.
            /// </summary>
            public const string WarningMonitoringBackupRestore3 = "WarningMonitoringBackupRestore3";
            public const string WarningMonitoringBackupRestore4 = "WarningMonitoringBackupRestore4";
            public const string WarningMonitoringParametrizationMessage1 = "WarningMonitoringParametrizationMessage1";
            public const string WarningMonitoringParametrizationMessage2 = "WarningMonitoringParametrizationMessage2";
            public const string WarningMonitoringParametrizationTitle = "WarningMonitoringParametrizationTitle";
            public const string WarningMonitoringPollingDisabled = "WarningMonitoringPollingDisabled";
        }
    }
}
