namespace Core.Utils.UsageAnalytics
{
    /// <summary>
    /// Constants required by Analytics
    /// </summary>
    public static class UsageAnalyticsConstants
    {
        /// <summary>
        /// Specifies user consent file to be sent to analytics.
        /// </summary>
        public const string AppInsightUserConsentFileName = "License.pdf";

        /// <summary>
        /// Key and event names used in Application Insights telemetry. These strings are stored as
        /// recorded in telemetry, so changing any value breaks continuity with events already
        /// collected, and queries that filter by the old value stop matching. Several values
        /// contain spaces or hyphens, such as "DriveComposerEntry-Main UI"; keep them exactly as
        /// written. Event constants end in Event by convention, while others act as property keys
        /// inside an event, for example DriveModel, DriveType and FirmwareVersion. Count holds a
        /// numeric occurrence property name.
        /// </summary>
        public const string Count = "Count";

        /// <summary>
        /// Specifies DriveComposerEntry Custom event for Diagram
        /// </summary>
        public const string Diagrams = "Diagrams";

        /// <summary>
        /// Specifies driveComposerEntry event for driveConfigurationMainUI
        /// </summary>
        public const string DriveComposerEntryMainUI = "DriveComposerEntry-Main UI";
        /// <summary>
        /// Specifies driveComposerPro event for driveConfigurationMainUI
        /// </summary>
        public const string DriveComposerProMainUI = "DriveComposerPro-Main UI";

        /// <summary>
        /// Name used when logging use of the Ethernet configurator tool.
        /// </summary>
        public const string DriveEthernetConfiguratorTool = "Drive Ethernet Configurator Tool";

        /// <summary>
        /// Holds the Drive Model as a key in the event telemetry.
        /// </summary>
        public const string DriveModel = "DriveModel";

        /// <summary>
        /// Holds the drive name.
        /// </summary>        
        public const string DriveName = "DriveName";

        /// <summary>
        /// Denotes the drive start event log.
        /// </summary>        
        public const string DriveStartEvent = "DriveStart";

        /// <summary>
        /// Specifies DriveStartupModule.
        /// </summary>
        public const string DriveStartupModule = "DriveStartupModule";

        /// <summary>
        /// Denotes the drive stop event log.
        /// </summary>        
        public const string DriveStopEvent = "DriveStop";

        /// <summary>
        ///  Holds the Drive Type as a key in the event telemetry. Eg; UsbPanelBus.
        /// </summary>
        public const string DriveType = "DriveType";

        /// <summary>
        /// Specifies EDS export event for the drive
        /// </summary>
        public const string EDSExportOfDrive = "EDS export of drive";

        /// <summary>
        /// Denotes error logging event in Drivecomposer
        /// </summary>
        public const string ErrorLogEvent = "ErrorLogEvent";

        /// <summary>
        /// Denotes pdf manual launch pertaining to firmware manual from drivecomposer 
        /// </summary>
        public const string FirmwareManualLaunchEvent = "Firmware manual launch";

        /// <summary>
        /// Property key for the drive firmware version in event telemetry.
        /// </summary>
        public const string FirmwareVersion = "FirmwareVersion";

        /// <summary>
        /// Font size change event name. 
        /// </summary>
        public const string FontSizeChangeEvent = "Font size change";

        /// <summary>
        /// Language change event name.
        /// </summary>
        public const string LanguageChangeEvent = "Language change";

        /// <summary>
        /// Specifies the datapoint name for the message, in ApplicationInsights.
        /// </summary>        
        public const string Message = "Message";

        /// <summary>
        /// Specifies datapoint for drive name, in ApplicationInsights.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// Specifies BackupConfigFileOfMultiSelectSuccess event
        /// </summary>
        public const string NetworkBackUpNumberOfDrives = "Network backup number of drives";

        /// <summary>
        /// Denotes open workspace ction in Drivecomposer
        /// </summary>
        public const string OpenWorkspaceEvent = "Open workspace";

        /// <summary>
        /// drivecomposer print of report and configurations.
        /// </summary>        
        public const string PrintEvent = "Print";

        /// <summary>
        /// Specifies PrintRealTimeMonitorView event
        /// </summary>
        public const string PrintRealTimeMonitorEvent = "Print real-time monitor";

        /// <summary>
        /// Specifies ResetFault event
        /// </summary>
        public const string ResetFaultEvent = "Reset Fault";

        /// <summary>
        /// Specifies OpenPrintPreviewFileOfSafetyConfigurationReport event
        /// </summary>
        public const string SafetyConfigurationReportPrintPreviewEvent = "Safety configuration report-print preview";

        /// <summary>
        /// Specifies SelectPDFFileOfSafetyConfigurationReport event
        /// </summary>
        public const string SafetyConfigurationReportSelectFileEvent = "Safety configuration report-select file";

        /// <summary>
        /// Specifies SafetyConfigurationReportView event
        /// </summary>
        public const string SafetyConfigurationReportView = "Safety configuration report";

        /// <summary>
        /// Denotes save default workspace in Drivecomposer.
        /// </summary>
        public const string SaveDefaultWorkspaceEvent = "Save default workspace";

        /// <summary>
        /// Denotes Save workspace in Drivecomposer
        /// </summary>
        public const string SaveWorkspaceEvent = "Save workspace";

        /// <summary>
        /// Specifies the datapoint for screen resolution, in ApplicationInsights.
        /// To know more about screen resolutions visit, https://www.mydevice.io/#compare-devices
        /// </summary>
        public const string ScreenResolution = "Screen resolution";

        /// <summary>
        /// Property key for sequence data recorded with step designer events.
        /// UseOfTelemetryDataPage is an int and not a string; it is a page number within the
        /// consent document named by AppInsightUserConsentFileName, used to open that page of the
        /// PDF.
        /// </summary>
        public const string Sequence = "Sequence";

        /// <summary>
        /// Specifies ExecuteStepCycle event
        /// </summary>
        public const string StepActivationEvent = "Activate step cycle";

        /// <summary>
        /// Specifies StepConfigurationView event
        /// </summary>
        public const string StepConfigurationView = "Configure step cycle";

        /// <summary>
        /// Specifies StepDesignerModule.
        /// </summary>
        public const string StepDesignerModule = "StepDesignerModule";

        /// <summary>
        /// Page reference value for UserConsent feature
        /// </summary>
        public const int UseOfTelemetryDataPage = 2;
    }
}
