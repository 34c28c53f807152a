/*
 * Declares the application settings, extending ISerialComPortAddressProvider. Most values are
 * read-only. A few have setters: the reminder flags, the first-run flag, communication sharing,
 * user consent and window geometry. Save is the only method.
 */
using Core.Lib.SerialPorts;
using Core.Lib.UsageAnalytics;
using System;
using System.Windows;

namespace Core.Properties
{
    public interface ICoreSettings : ISerialComPortAddressProvider
    {
        bool AlwaysDownloadTemplateFromDibService { get; }
        int BackupTimeout { get; }
        string ColumnDetails { get; }
        int ControlPanelTimeout { get; }
        string DefaultWorkSpaceFile { get; }
        string DibSettingsName { get; }
        bool DisableLocalControl { get; }
        bool DontRemindSelfSignedCertificateNotification { get; set; }
        bool DontRemindServiceReportNotification { get; set; }
        bool DontRemindVersionUpdate { get; set; }
        string DriveDefaultLanguage { get; }
        string DrivesSupportEmail { get; }
        string DriveRegistrationSiteUrl { get; }
        string FileName { get; }
        string FirmwareUpdateTemplateFileName { get; }
        bool FirstTime { get; set; }
        bool HighlightSignalsInBrowser { get; }
        string Language { get; }
        string LocalizationServer { get; }
        Guid OPCServerGuid { get; }

        bool QuickParameterBackup { get; }
        bool RegisteredDriveda { get; }
        bool RegisteredOpcproxy { get; }
        bool SaveWorkSpaceOnExiting { get; }
        string SerialNumberHtmlElementId { get; }
        bool ShareCommunication { get; set; }
        bool SlowUIFix { get; }
        int StatusSideviewUpdateIntervalMs { get; }
        UserConsent AppInsightUserConsent { get; set; }
        bool UseFakeOpcServer { get; }
        /// <summary>
        /// The limit is unsigned, so it cannot be negative; in C#, adding it to an int widens the
        /// result to long, so compare or combine it with int counts only after an explicit cast.
        /// </summary>
        uint UserSetSeriesLimit { get; }
        string ValidationButtonHtmlElementName { get; }
        string ValidationButtonHtmlElementType { get; }

        /// <summary>
        /// The window values have the same types as the WPF Window properties of the same names:
        /// doubles for position and size, and System.Windows.WindowState for the state.
        /// </summary>
        double WindowHeight { get; set; }
        double WindowLeft { get; set; }
        WindowState WindowState { get; set; }
        double WindowTop { get; set; }
        double WindowWidth { get; set; }

        void Save();
    }
}
