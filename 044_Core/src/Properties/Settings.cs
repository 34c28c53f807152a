// The application settings that Core's code reads (Properties.Settings.Default), in the form of the settings designer.
namespace Core.Properties
{
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase, ICoreSettings
    {
        /// <summary>
        /// Built once, by the static initializer, on first use of the class.
        /// SettingsBase.Synchronized wraps the instance so that reads and writes through Default go
        /// through a thread-safe wrapper.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Every caller shares this single instance. A change made through one reference is seen by
        /// all the others.
        /// </summary>
        public static Settings Default => defaultInstance;

        /// <summary>
        /// Application-scoped: the default text "False" is converted to bool. Save does not persist
        /// application-scoped values, so the setter changes only the value held in memory for this
        /// run.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool AlwaysDownloadTemplateFromDibService { get => (bool)this[nameof(AlwaysDownloadTemplateFromDibService)]; set => this[nameof(AlwaysDownloadTemplateFromDibService)] = value; }

        /// <summary>
        /// The default "NotSet" is converted to UserConsent by member name. The conversion fails if
        /// that enum has no member called NotSet. Being user-scoped, a changed value is stored per
        /// user when Save is called.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("NotSet")]
        public global::Core.Lib.UsageAnalytics.UserConsent AppInsightUserConsent { get => (global::Core.Lib.UsageAnalytics.UserConsent)this[nameof(AppInsightUserConsent)]; set => this[nameof(AppInsightUserConsent)] = value; }

        /// <summary>
        /// The default "60000" is parsed as int. A configured value outside the int range, or one
        /// that is not a number, fails conversion when first read.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("60000")]
        public int BackupTimeout { get => (int)this[nameof(BackupTimeout)]; set => this[nameof(BackupTimeout)] = value; }

        /// <summary>
        /// User-scoped flags like this keep a per-user value after Save and return the "False"
        /// default until one is stored.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool BluetoothConnection { get => (bool)this[nameof(BluetoothConnection)]; set => this[nameof(BluetoothConnection)] = value; }

        /// <summary>
        /// The default is empty text, so a first read returns a string of length zero rather than
        /// null.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string ColumnDetails { get => (string)this[nameof(ColumnDetails)]; set => this[nameof(ColumnDetails)] = value; }

        /// <summary>
        /// The default "1000" is parsed as int. Its unit is not stated here.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("1000")]
        public int ControlPanelTimeout { get => (int)this[nameof(ControlPanelTimeout)]; set => this[nameof(ControlPanelTimeout)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string CustomColumnWidth { get => (string)this[nameof(CustomColumnWidth)]; set => this[nameof(CustomColumnWidth)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string DefaultWorkSpaceFile { get => (string)this[nameof(DefaultWorkSpaceFile)]; set => this[nameof(DefaultWorkSpaceFile)] = value; }

        /// <summary>
        /// An application-scoped string with an empty default.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string DibErrorCode { get => (string)this[nameof(DibErrorCode)]; set => this[nameof(DibErrorCode)] = value; }

        /// <summary>
        /// The default is a URL kept as a plain string, not as a Uri. Any parsing or checking of
        /// the address happens wherever the value is used.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8625")]
        public string DibServerUrlRest { get => (string)this[nameof(DibServerUrlRest)]; set => this[nameof(DibServerUrlRest)] = value; }

        /// <summary>
        /// The default "dibSettings" is an ordinary string. Being application-scoped, it is only
        /// changed by configuration, not by Save.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("dibSettings")]
        public string DibSettingsName { get => (string)this[nameof(DibSettingsName)]; set => this[nameof(DibSettingsName)] = value; }

        /// <summary>
        /// User-scoped with default "False", like the reminder flags that follow.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DisableLocalControl { get => (bool)this[nameof(DisableLocalControl)]; set => this[nameof(DisableLocalControl)] = value; }

        /// <summary>
        /// The three DontRemind flags below each start as "False" and keep their own per-user value
        /// after Save.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DontRemindSelfSignedCertificateNotification { get => (bool)this[nameof(DontRemindSelfSignedCertificateNotification)]; set => this[nameof(DontRemindSelfSignedCertificateNotification)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DontRemindServiceReportNotification { get => (bool)this[nameof(DontRemindServiceReportNotification)]; set => this[nameof(DontRemindServiceReportNotification)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DontRemindVersionUpdate { get => (bool)this[nameof(DontRemindVersionUpdate)]; set => this[nameof(DontRemindVersionUpdate)] = value; }

        /// <summary>
        /// Starts empty, so a first read gives a zero-length string until a language is stored for
        /// the user.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string DriveDefaultLanguage { get => (string)this[nameof(DriveDefaultLanguage)]; set => this[nameof(DriveDefaultLanguage)] = value; }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string DriveRegistrationSiteUrl { get => (string)this[nameof(DriveRegistrationSiteUrl)]; set => this[nameof(DriveRegistrationSiteUrl)] = value; }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string DrivesSupportEmail { get => (string)this[nameof(DrivesSupportEmail)]; set => this[nameof(DrivesSupportEmail)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string FileName { get => (string)this[nameof(FileName)]; set => this[nameof(FileName)] = value; }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string FirmwareUpdateTemplateFileName { get => (string)this[nameof(FirmwareUpdateTemplateFileName)]; set => this[nameof(FirmwareUpdateTemplateFileName)] = value; }

        /// <summary>
        /// Unlike the other user-scoped flags, this one defaults to "True". Code that reads it sees
        /// true until a false value is saved for the user.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool FirstTime { get => (bool)this[nameof(FirstTime)]; set => this[nameof(FirstTime)] = value; }

        /// <summary>
        /// User-scoped bool with a "False" default.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool HighlightSignalsInBrowser { get => (bool)this[nameof(HighlightSignalsInBrowser)]; set => this[nameof(HighlightSignalsInBrowser)] = value; }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string IwrAgentLocalApiReportingUri { get => (string)this[nameof(IwrAgentLocalApiReportingUri)]; set => this[nameof(IwrAgentLocalApiReportingUri)] = value; }

        /// <summary>
        /// Another empty-default user string. This one is separate from DriveDefaultLanguage, and
        /// each keeps its own stored value.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string Language { get => (string)this[nameof(Language)]; set => this[nameof(Language)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string LocalizationServer { get => (string)this[nameof(LocalizationServer)]; set => this[nameof(LocalizationServer)] = value; }

        /// <summary>
        /// Application-scoped text; it is read from configuration and is not written back by Save.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string NoComponentDuplicatesCode { get => (string)this[nameof(NoComponentDuplicatesCode)]; set => this[nameof(NoComponentDuplicatesCode)] = value; }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("00000000-0000-0000-0000-000000000000")]
        public global::System.Guid OPCServerGuid { get => (global::System.Guid)this[nameof(OPCServerGuid)]; set => this[nameof(OPCServerGuid)] = value; }

        /// <summary>
        /// A user-scoped string stored as text; any structure inside it is up to the code that
        /// reads and writes it.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string ParameterBrowserColumnDefinition { get => (string)this[nameof(ParameterBrowserColumnDefinition)]; set => this[nameof(ParameterBrowserColumnDefinition)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool QuickParameterBackup { get => (bool)this[nameof(QuickParameterBackup)]; set => this[nameof(QuickParameterBackup)] = value; }

        /// <summary>
        /// The Registered flags each default to "False" and keep a separate per-user value.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool RegisteredDriveda { get => (bool)this[nameof(RegisteredDriveda)]; set => this[nameof(RegisteredDriveda)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool RegisteredOpcproxy { get => (bool)this[nameof(RegisteredOpcproxy)]; set => this[nameof(RegisteredOpcproxy)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool SaveWorkSpaceOnExiting { get => (bool)this[nameof(SaveWorkSpaceOnExiting)]; set => this[nameof(SaveWorkSpaceOnExiting)] = value; }

        /// <summary>
        /// A string, not a number or port object, with an empty default.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string SerialComPort { get => (string)this[nameof(SerialComPort)]; set => this[nameof(SerialComPort)] = value; }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string SerialNumberHtmlElementId { get => (string)this[nameof(SerialNumberHtmlElementId)]; set => this[nameof(SerialNumberHtmlElementId)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool ShareCommunication { get => (bool)this[nameof(ShareCommunication)]; set => this[nameof(ShareCommunication)] = value; }

        /// <summary>
        /// An application-scoped bool, read with its name as written.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool SlowUIFix { get => (bool)this[nameof(SlowUIFix)]; set => this[nameof(SlowUIFix)] = value; }

        /// <summary>
        /// The default "1000" is parsed as int. Despite the Ms in the name, nothing here enforces a
        /// unit.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("1000")]
        public int StatusSideviewUpdateIntervalMs { get => (int)this[nameof(StatusSideviewUpdateIntervalMs)]; set => this[nameof(StatusSideviewUpdateIntervalMs)] = value; }

        /// <summary>
        /// Application-scoped bool with a "False" default; only configuration changes it between
        /// runs.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool UseFakeOpcServer { get => (bool)this[nameof(UseFakeOpcServer)]; set => this[nameof(UseFakeOpcServer)] = value; }

        /// <summary>
        /// Parsed as uint from "0". A negative or non-numeric configured value fails conversion
        /// when first read.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public uint UserSetSeriesLimit { get => (uint)this[nameof(UserSetSeriesLimit)]; set => this[nameof(UserSetSeriesLimit)] = value; }

        /// <summary>
        /// One of two application-scoped strings with empty defaults; the other is
        /// ValidationButtonHtmlElementType.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string ValidationButtonHtmlElementName { get => (string)this[nameof(ValidationButtonHtmlElementName)]; set => this[nameof(ValidationButtonHtmlElementName)] = value; }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string ValidationButtonHtmlElementType { get => (string)this[nameof(ValidationButtonHtmlElementType)]; set => this[nameof(ValidationButtonHtmlElementType)] = value; }

        /// <summary>
        /// Application-scoped text with an empty default.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string WhiteListRegionCode { get => (string)this[nameof(WhiteListRegionCode)]; set => this[nameof(WhiteListRegionCode)] = value; }

        /// <summary>
        /// WindowHeight, WindowLeft, WindowTop and WindowWidth are user-scoped doubles, each
        /// defaulting to "0". Their saved values persist per user.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double WindowHeight { get => (double)this[nameof(WindowHeight)]; set => this[nameof(WindowHeight)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double WindowLeft { get => (double)this[nameof(WindowLeft)]; set => this[nameof(WindowLeft)] = value; }

        /// <summary>
        /// The default "Normal" is converted by name to System.Windows.WindowState.Normal, and a
        /// saved state is stored per user.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("Normal")]
        public global::System.Windows.WindowState WindowState { get => (global::System.Windows.WindowState)this[nameof(WindowState)]; set => this[nameof(WindowState)] = value; }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double WindowTop { get => (double)this[nameof(WindowTop)]; set => this[nameof(WindowTop)] = value; }

        /// <summary>
        /// The last property. Adding a setting means adding a property in this same form, with its
        /// name used as the settings key and a default text that converts to its type.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double WindowWidth { get => (double)this[nameof(WindowWidth)]; set => this[nameof(WindowWidth)] = value; }
    }
}
