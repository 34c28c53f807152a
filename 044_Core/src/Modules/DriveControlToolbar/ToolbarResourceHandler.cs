/*
 * Lists the localization keys of the toolbar's texts as constants, each the entry name prefixed
 * with "Toolbar_".
 */
namespace Core.Modules.DriveControlToolbar
{
    /// <summary>
    /// Localization keys of the toolbar's menu texts and of its drive notification title.
    /// </summary>
    internal static class ToolbarResourceHandler
    {
        public const string ConnectText = "Toolbar_Connect";
        public const string DisconnectText = "Toolbar_Disconnect";
        public const string StartupText = "Toolbar_Startup";
        /// <summary>
        /// A separate key from StartupText, so the start-up entry without initialization gets its
        /// own text.
        /// </summary>
        public const string StartupNoInitText = "Toolbar_StartupNoInit";
        public const string UploadText = "Toolbar_Upload";
        public const string DownloadText = "Toolbar_Download";
        public const string SaveText = "Toolbar_Save";
        public const string DeleteText = "Toolbar_Delete";
        public const string BackupParametersText = "Toolbar_BackupParameters";
        public const string DriveNotificationTitle = "Toolbar_DriveNotificationTitle";
    }
}
