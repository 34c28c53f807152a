namespace Core.Utils.UsageAnalytics
{
    /// <summary>
    /// Names the usage analytics sends its data under, the captions and translation keys of the
    /// consent dialog, and its log texts.
    /// </summary>
    internal static class Constants
    {
        public const string ApplicationInfo = "ApplicationInfo";
        public const string Count = "Count";
        public const string ErrorMessage = "ErrorMessage";
        public const string FontSize = "FontSize";

        /// <summary>Key and format (width, height) of the screen resolution.</summary>
        public const string ScreenResolution = "{0}x{1}";

        public const string TNTStartScreenAgreed = "TNTStartScreenAgreed";
        public const string TRIStartScreenAgreed = "TRIStartScreenAgreed";
        public const string Accept = "Accept";
        public const string Decline = "Decline";

        /// <summary>Automation id of the consent dialog.</summary>
        public const string AcceptAndDeclineCaption = "5f0c2b5e-7a43-4a55-9a0e-3c1d8b7e2a61";

        public const string OpenTelemetryDashboardDisclosureCaption = "OpenTelemetryDashboardDisclosureCaption";
        public const string OpenTelemetryDashboardDisclosureText = "OpenTelemetryDashboardDisclosureText";
        public const string OpenTelemetryDashboardDisclosureDescription = "OpenTelemetryDashboardDisclosureDescription";
        public const string OpenTelemetryDashboardDisclosureDialogCaption = "OpenTelemetryDashboardDisclosureDialogCaption";
        public const string ErrorInvalidAppInsightKey = "The usage analytics connection string is missing or invalid.";
        public const string ErrorOpenTelemtryDataCollectionDoc = "The telemetry data collection document could not be opened.";
        public const string OpenTelemetryDataCollectionDocPath = "Telemetry data collection document: ";
    }

    /// <summary>
    /// The settings key of the Application Insights connection string.
    /// </summary>
    internal static class ConfigFileConfigurationSettings
    {
        public const string AppInsightsConnString = "AppInsightsConnString";
    }
}

namespace Core.Utils
{
    /// <summary>
    /// Names of the events the usage analytics receives.
    /// </summary>
    internal static class EventNames
    {
        public const string ExceptionOccourred = "ExceptionOccourred";
    }
}
