/*
 * Constants for the wizard's translation keys, log texts and file extensions, grouped by the part
 * of the shell that uses them. Most values are nameof of their own identifier, so the key is the
 * identifier's text, and renaming a constant changes the key looked up in the translation table.
 * The constants built as string literals are shown texts, separators, format strings or names, not
 * keys. Two classes called Strings sit in different namespaces, so a file using both namespaces
 * must qualify the name.
 */
namespace DRAVEVIO.DriveStartup
{
    /// <summary>Translation keys of the shell's menus, tool tips, title and status texts.</summary>
    internal static class Resource
    {
        /// <summary>
        /// nameof gives "DataLoggersWindow", so the translation table must hold exactly that key.
        /// </summary>
        public const string DataLoggersWindow = nameof(DataLoggersWindow);
        public const string EventApplicationClosing = nameof(EventApplicationClosing);
        public const string EventApplicationExit = nameof(EventApplicationExit);
        /// <summary>
        /// STR_CreateNewProject and STR_Create_New_Project are different keys because their texts
        /// differ.
        /// </summary>
        public const string STR_CreateNewProject = nameof(STR_CreateNewProject);
        public const string STR_Create_New_Project = nameof(STR_Create_New_Project);
        public const string STR_DownloadAll = nameof(STR_DownloadAll);
        public const string STR_Drive = nameof(STR_Drive);
        public const string STR_Exit = nameof(STR_Exit);
        public const string STR_File = nameof(STR_File);
        public const string STR_LoadProject = nameof(STR_LoadProject);
        /// <summary>
        /// A package name is shown between a prefix and a suffix key.
        /// </summary>
        public const string STR_Package_Prefix = nameof(STR_Package_Prefix);
        public const string STR_Package_Suffix = nameof(STR_Package_Suffix);
        public const string STR_Parameters = nameof(STR_Parameters);
        public const string STR_Reports = nameof(STR_Reports);
        public const string STR_SaveProject = nameof(STR_SaveProject);
        public const string STR_Tools = nameof(STR_Tools);
        public const string STR_View = nameof(STR_View);
        public const string ToolStripMenuItemCommissioningManual = nameof(ToolStripMenuItemCommissioningManual);
        public const string ToolStripMenuItemDownloadParams = nameof(ToolStripMenuItemDownloadParams);
        public const string ToolStripMenuItemDriveStatisticReport = nameof(ToolStripMenuItemDriveStatisticReport);
        public const string ToolStripMenuItemFeedback = nameof(ToolStripMenuItemFeedback);
        public const string ToolStripMenuItemHelp = nameof(ToolStripMenuItemHelp);
        public const string ToolStripMenuItemLanguages = nameof(ToolStripMenuItemLanguages);
        public const string ToolStripMenuItemOnlineHelp = nameof(ToolStripMenuItemOnlineHelp);
        public const string ToolStripMenuItemPackageManager = nameof(ToolStripMenuItemPackageManager);
        public const string ToolStripMenuItemPackages = nameof(ToolStripMenuItemPackages);
        public const string ToolStripMenuItemParameterList = nameof(ToolStripMenuItemParameterList);
        public const string ToolStripMenuItemPlotsWindow = nameof(ToolStripMenuItemPlotsWindow);
        public const string ToolStripMenuItemRecentProjects = nameof(ToolStripMenuItemRecentProjects);
        public const string ToolStripMenuItemSaveParameters = nameof(ToolStripMenuItemSaveParameters);
        public const string ToolStripMenuItemSendIssues = nameof(ToolStripMenuItemSendIssues);
        public const string ToolStripMenuItemStepDesigner = nameof(ToolStripMenuItemStepDesigner);
        public const string ToolStripMenuItemViewReports = nameof(ToolStripMenuItemViewReports);
        public const string WindowDriveStartup = nameof(WindowDriveStartup);
        /// <summary>
        /// Like every nameof constant here, the value is the identifier's text.
        /// </summary>
        public const string WindowIdle = nameof(WindowIdle);
    }

    /// <summary>Translation keys and log texts of the project commands.</summary>
    internal static class Strings
    {
        public const string Closeproject_dialog_text = nameof(Closeproject_dialog_text);
        public const string Closeproject_dialog_title = nameof(Closeproject_dialog_title);
        public const string PDF_load_error = nameof(PDF_load_error);
        /// <summary>
        /// A literal log text, not a key. The invalid page is added after the colon and space.
        /// </summary>
        public const string PDF_invalid_parameter = "Invalid manual page: ";
        /// <summary>{0} the product name, {1} the file mask.</summary>
        public const string Projectfilter_text_format = nameof(Projectfilter_text_format);
        /// <summary>
        /// "*" followed by ".dsproj" gives the file dialog mask "*.dsproj".
        /// </summary>
        public const string FilterMask_Text = "*" + PRJ_FILE_EXTENSION;
        /// <summary>
        /// "." + "dsproj" gives ".dsproj". A const may use a const declared later, so the order
        /// here does not matter.
        /// </summary>
        public const string PRJ_FILE_EXTENSION = "." + DSConstants.ConfigurationFileExtension;
        /// <summary>
        /// Log prefixes: the project name follows the colon and space.
        /// </summary>
        public const string INIT_PROJECT = "Creating project: ";
        public const string INIT_PROJECT_DEVICE = "Creating project for the connected drive: ";
        /// <summary>
        /// A separator placed between log parts, not a location.
        /// </summary>
        public const string LOCATION = ", ";
    }

    /// <summary>Translation keys of the answers in the connection-validation dialogs.</summary>
    internal static class LanguageConstants
    {
        /// <summary>
        /// PROCEED and CANCEL are keys whose values equal their names.
        /// </summary>
        public const string PROCEED = nameof(PROCEED);
        public const string CANCEL = nameof(CANCEL);
    }

    /// <summary>Translation keys of the status bar after a step is saved.</summary>
    internal static class TranslatorKeyDictionary
    {
        /// <summary>
        /// The plain ready key is used when the save left no error or warning.
        /// </summary>
        public const string READY = nameof(READY);
        /// <summary>{0} the severity (error or warning), {1} the last message.</summary>
        public const string READYWITHERRORS = nameof(READYWITHERRORS);
        /// <summary>
        /// READYWITHERRORS and READYWITHWARNING are separate keys.
        /// </summary>
        public const string READYWITHWARNING = nameof(READYWITHWARNING);
        /// <summary>
        /// ERROR and WARNING are texts that can fill the severity placeholder.
        /// </summary>
        public const string ERROR = nameof(ERROR);
        public const string WARNING = nameof(WARNING);
    }

    /// <summary>Translation keys and names the download-all command reads.</summary>
    internal static class ResLibraryKeys
    {
        /// <summary>
        /// Keys that the download-all command looks up.
        /// </summary>
        public const string CMD_DOWNLOAD_SUCCESS = nameof(CMD_DOWNLOAD_SUCCESS);
        public const string COMMON_TITLE = nameof(COMMON_TITLE);

        /// <summary>
        /// A nested class, so the name is written
        /// ResLibraryKeys.Parameter.CONTROL_COMM_CHANNEL_NAME.
        /// </summary>
        internal static class Parameter
        {
            /// <summary>The configuration item that names the drive's communication channel.</summary>
            public const string CONTROL_COMM_CHANNEL_NAME = nameof(CONTROL_COMM_CHANNEL_NAME);
        }

        internal static class ViewKey
        {
            /// <summary>
            /// A literal view name, not made with nameof.
            /// </summary>
            public const string MessageListViewUri = "MessageList";
        }
    }

    /// <summary>The wizard's file extensions.</summary>
    internal static class DSConstants
    {
        /// <summary>
        /// Written without the dot; PRJ_FILE_EXTENSION adds it.
        /// </summary>
        public const string ConfigurationFileExtension = "dsproj";
        /// <summary>
        /// Taken from DRAVEVIO.Model.Consts, so the value lives in that assembly.
        /// </summary>
        public const string PackageFileExtension = DRAVEVIO.Model.Consts.PackageFileExtension;
    }
}

namespace DRAVEVIO.DriveStartup.Resources
{
    /// <summary>Error texts of the parameter export; {0}/{1} channel and node.</summary>
    internal static class Strings
    {
        /// <summary>
        /// {0} is the channel only; the next two formats also take the node as {1}.
        /// </summary>
        public const string CannotLocateChannelFormat = "Cannot locate the channel {0}.";
        public const string ThereAreNoDrivesOnTheSelectedChannelFormat = "There are no drives on channel {0}, node {1}.";
        public const string CannotFindParameterSourceForSelectedChannelFormat = "Cannot read the parameters of channel {0}, node {1}.";
    }

    /// <summary>Texts of the resource-file export and of the value dialog.</summary>
    internal static class Language
    {
        /// <summary>
        /// A literal text shown as it stands.
        /// </summary>
        public const string ParameterType_Error = "The parameter is not a parameter address.";
        /// <summary>
        /// Written without a dot.
        /// </summary>
        public const string Resx_ExportFileExtension = "resx";
        /// <summary>
        /// The label shown for the resx filter, not an extension.
        /// </summary>
        public const string Resx_ExportFileExtention = "Resource file";
        /// <summary>
        /// A key, unlike the other literal texts in this class.
        /// </summary>
        public const string Resx_ExportFileError = nameof(Resx_ExportFileError);
    }
}

namespace DRAVEVIO.DriveStartup
{
    /// <summary>Translation keys of the progress texts.</summary>
    internal static class BaseResources
    {
        /// <summary>
        /// A single progress key, read like the other nameof keys.
        /// </summary>
        public const string Progress_CreatingNewProject = nameof(Progress_CreatingNewProject);
    }
}
