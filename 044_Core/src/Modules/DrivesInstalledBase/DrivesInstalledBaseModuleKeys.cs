/*
 * Holds the module's string keys as constants in three static classes. Most are translation paths
 * under /DrivesInstalledBase/ or /Menubar/. The tooltip keys are bare names, and one form-data key
 * uses dotted form. The Translation class shares the /DrivesInstalledBase/ prefix with
 * DrivesInstalledBaseModuleKeys, so both draw on one set of paths, and a name added to either
 * should be checked against the other. As const values, they are copied into the calling code when
 * it is compiled, so a changed value reaches other assemblies only after they are rebuilt.
 */
namespace Core.Modules.DrivesInstalledBase
{
    /// <summary>
    /// Translation paths, icon and automation ids of the installed-base module.
    /// </summary>
    internal static class DrivesInstalledBaseModuleKeys
    {
        /// <summary>
        /// Each path is the module prefix followed by the constant's own name; for example,
        /// CreateServiceReport maps to /DrivesInstalledBase/CreateServiceReport.
        /// </summary>
        public const string CreateServiceReport = "/DrivesInstalledBase/CreateServiceReport";
        /// <summary>
        /// Each drive kind has its own display-name key, and the suffix keeps the spelling of the
        /// constant name.
        /// </summary>
        public const string DriveName_DIB = "/DrivesInstalledBase/DriveName_DIB";
        public const string DriveName_DIP = "/DrivesInstalledBase/DriveName_DIP";
        public const string DriveName_BLUETOOTHDRIVE = "/DrivesInstalledBase/DriveName_BLUETOOTHDRIVE";
        /// <summary>
        /// The two browser titles pair with the DIB and DIP drive names above.
        /// </summary>
        public const string DIBBrowserTitle = "/DrivesInstalledBase/DIBBrowserTitle";
        public const string DIPBrowserTitle = "/DrivesInstalledBase/DIPBrowserTitle";
        public const string WindowTitle_ServiceReport = "/DrivesInstalledBase/WindowTitle_ServiceReport";
        public const string MessageErrorTitle = "/DrivesInstalledBase/MessageErrorTitle";
        /// <summary>
        /// The message keys from here down come in two kinds: titles (ending in Title) and the
        /// message bodies shown under them.
        /// </summary>
        public const string MessageNoDriveConnected = "/DrivesInstalledBase/MessageNoDriveConnected";
        public const string MessageNoSerialNumber = "/DrivesInstalledBase/MessageNoSerialNumber";
        public const string MessageNoInternetTitle = "/DrivesInstalledBase/MessageNoInternetTitle";
        public const string MessageNoInternetConnection = "/DrivesInstalledBase/MessageNoInternetConnection";
        public const string DIBServiceFailConnectionMessage = "/DrivesInstalledBase/DIBServiceFailConnectionMessage";
        public const string DibServiceFailToGetWizardConfigurationMessage = "/DrivesInstalledBase/DibServiceFailToGetWizardConfigurationMessage";

        /// <summary>
        /// Put into the error texts as whom to contact; the tree names no contact, so it is empty.
        /// </summary>
        public const string HelpdeskContact = "";

        /// <summary>
        /// Unlike the entries above, the tooltip keys carry no slash or module prefix, so they are
        /// not in translation-path form.
        /// </summary>
        public const string MenubarToolTip_RegisterDrive = "RegisterDrive";
        public const string MenubarToolTip_SearchDrive = "SearchDrive";
        public const string MenubarToolTip_ServiceReport = "ServiceReport";
        /// <summary>
        /// This is a third key form, a module name and entry joined by a dot, distinct from both
        /// the slash paths and the bare tooltip names.
        /// </summary>
        public const string FormData_SearchDrive = "DrivesInstalledBase.SearchDrive";
    }

    /// <summary>
    /// Translation paths of the entries the module adds to the Service menu.
    /// </summary>
    internal static class MenubarKeys
    {
        /// <summary>
        /// Each Service menu entry has a bare tooltip key of the same ending in
        /// DrivesInstalledBaseModuleKeys (RegisterDrive, SearchDrive, ServiceReport).
        /// </summary>
        public const string ServiceMenu_RegisterDrive = "/Menubar/ServiceMenu_RegisterDrive";
        public const string ServiceMenu_SearchDrive = "/Menubar/ServiceMenu_SearchDrive";
        public const string ServiceMenu_ServiceReport = "/Menubar/ServiceMenu_ServiceReport";
    }

    /// <summary>
    /// Translation paths of the messages shown while a service event is sent.
    /// </summary>
    internal static class Translation
    {
        /// <summary>
        /// These are three message-box titles, one per severity, kept apart from the message texts
        /// that follow.
        /// </summary>
        public const string MessageBoxTitleError = "/DrivesInstalledBase/MessageBoxTitleError";
        public const string MessageBoxTitleWarning = "/DrivesInstalledBase/MessageBoxTitleWarning";
        public const string MessageBoxTitleInfo = "/DrivesInstalledBase/MessageBoxTitleInfo";
        public const string ErrorNoEventsToSend = "/DrivesInstalledBase/ErrorNoEventsToSend";
        public const string DcServiceEventSuccess = "/DrivesInstalledBase/DcServiceEventSuccess";
        public const string SendingWasCanceled = "/DrivesInstalledBase/SendingWasCanceled";
        public const string ErrorGetRestLoginPage = "/DrivesInstalledBase/ErrorGetRestLoginPage";
        public const string InternetRequired = "/DrivesInstalledBase/InternetRequired";
        public const string SendData = "/DrivesInstalledBase/SendData";
    }
}
