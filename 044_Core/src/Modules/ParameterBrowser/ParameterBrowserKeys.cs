// Keys and texts the module reads by name (translation keys, log texts, message window identities).
namespace Core.Modules.ParameterBrowser
{
    /// <summary>
    /// Each constant here is set with nameof, so its value is its own identifier. For example,
    /// Error holds the text "Error". Renaming a member therefore also changes the key text it hands
    /// out. Every lookup that uses the constant will then ask for the new name.
    /// </summary>
    internal static class Translation
    {
        public const string ClosingVirtualUserSetsInProgress = nameof(ClosingVirtualUserSetsInProgress);
        public const string ClosingVirtualUserSetsInProgressDescription = nameof(ClosingVirtualUserSetsInProgressDescription);
        public const string DriveNavigationBrowser = nameof(DriveNavigationBrowser);
        /// <summary>
        /// Despite its name, the value is the eleven-letter text "EmptyString" produced by nameof,
        /// not an empty string.
        /// </summary>
        public const string EmptyString = nameof(EmptyString);
        public const string Error = nameof(Error);
        /// <summary>
        /// The value keeps the lower-case "b" in "Parameterbrowser" exactly as the identifier
        /// spells it, because nameof copies the identifier character for character.
        /// </summary>
        public const string ErrorLoadParameterbrowser = nameof(ErrorLoadParameterbrowser);
        public const string FetchMacrosInvalidMacroText = nameof(FetchMacrosInvalidMacroText);
        public const string FetchMacrosNoDriveName = nameof(FetchMacrosNoDriveName);
        public const string FileSourceMacroFetch = nameof(FileSourceMacroFetch);
        public const string LoadingSnapshotFileMessage = nameof(LoadingSnapshotFileMessage);
        public const string MenubarOpenParameterFile = nameof(MenubarOpenParameterFile);
        public const string MenubarOpenParameterFileToolTip = nameof(MenubarOpenParameterFileToolTip);
        public const string OpenFileDialogFilterOfflineFiles = nameof(OpenFileDialogFilterOfflineFiles);
        public const string OpenFileDialogFilterParameterFiles = nameof(OpenFileDialogFilterParameterFiles);
        public const string OpenFileDialogFilterSupportedFiles = nameof(OpenFileDialogFilterSupportedFiles);
        public const string ParameterBrowserOpenFileModuleDialogFilter = nameof(ParameterBrowserOpenFileModuleDialogFilter);
        public const string ProgressDialogFetchingMacros = nameof(ProgressDialogFetchingMacros);
    }

    /// <summary>
    /// These keys follow the same nameof pattern. Underscores, prefixes and the exact spelling of
    /// each identifier all become part of the key text.
    /// </summary>
    internal static class StringResources
    {
        public const string Access_Denied = nameof(Access_Denied);
        /// <summary>
        /// The key text is the identifier as written, including "Offine" and the underscores. Any
        /// lookup must match it character for character.
        /// </summary>
        public const string M_DwMPBVM_CopyOnlineMacroToOffine_Description = nameof(M_DwMPBVM_CopyOnlineMacroToOffine_Description);
        public const string M_DwMPBVM_CopyOnlineMacroToOffine_SelectDrive_Description = nameof(M_DwMPBVM_CopyOnlineMacroToOffine_SelectDrive_Description);
        public const string M_DwMPBVM_LoadOfflineDriveParameterSource_Description = nameof(M_DwMPBVM_LoadOfflineDriveParameterSource_Description);
        public const string M_DwMPBVM_LoadOfflineDriveParameterSource_Progress_Description = nameof(M_DwMPBVM_LoadOfflineDriveParameterSource_Progress_Description);
        /// <summary>
        /// The longest key in the class. Its value is still just the identifier, so its length has
        /// no effect beyond the text handed to the lookup.
        /// </summary>
        public const string M_DwMPBVM_LoadOfflineDriveParameterSource_ReferenceFileNotAvailable_Description = nameof(M_DwMPBVM_LoadOfflineDriveParameterSource_ReferenceFileNotAvailable_Description);
        public const string M_DwMPBVM_OfflineDriveParameterSource_ConnectionChanged_Description = nameof(M_DwMPBVM_OfflineDriveParameterSource_ConnectionChanged_Description);
        public const string M_DwMPBVM_SaveOfflineParameterSource_Description = nameof(M_DwMPBVM_SaveOfflineParameterSource_Description);
        public const string M_DwMPBVM_SaveOfflineParameterSource_Title = nameof(M_DwMPBVM_SaveOfflineParameterSource_Title);
        public const string MainWindow_cmbDrives_Warning = nameof(MainWindow_cmbDrives_Warning);
        public const string Ref_Different_Drive = nameof(Ref_Different_Drive);
        public const string Restore_Checksum_Compare_Error = nameof(Restore_Checksum_Compare_Error);
        public const string Transfer_To_Drive_Tooltip = nameof(Transfer_To_Drive_Tooltip);
    }

    /// <summary>
    /// Another set of nameof keys. Each value is the member's name, not the text shown to the user.
    /// </summary>
    internal static class CoreResources
    {
        public const string DefaultFileNameFormat = nameof(DefaultFileNameFormat);
        public const string ExportAllParametersBeforeExport = nameof(ExportAllParametersBeforeExport);
        public const string ExportFailed = nameof(ExportFailed);
        /// <summary>
        /// Despite "ID" in its name, this value is the text "ExportFailedMessageBoxMessageID" made
        /// by nameof. It is not a GUID like the members of IdGuids.
        /// </summary>
        public const string ExportFailedMessageBoxMessageID = nameof(ExportFailedMessageBoxMessageID);
        public const string ExportProgressDialogMessage = nameof(ExportProgressDialogMessage);
        public const string FileFilterSave = nameof(FileFilterSave);
        /// <summary>
        /// The value is the key "FileNameSeparator", not a separator character. The character
        /// itself, if any, comes from wherever this key is looked up.
        /// </summary>
        public const string FileNameSeparator = nameof(FileNameSeparator);
        /// <summary>
        /// Likewise a key: the value is the text "FileNameSeparatorReplacement", not the
        /// replacement character.
        /// </summary>
        public const string FileNameSeparatorReplacement = nameof(FileNameSeparatorReplacement);
        public const string FilterExportFileExtension = nameof(FilterExportFileExtension);
        public const string SaveFileDialogTitle = nameof(SaveFileDialogTitle);
    }

    /// <summary>
    /// A further group of nameof keys. Each value equals its member name, so renaming a member
    /// changes the key text it supplies.
    /// </summary>
    internal static class LocalizationKeys
    {
        public const string EnablingMasterUserSets = nameof(EnablingMasterUserSets);
        public const string LoadingMasterUserSets = nameof(LoadingMasterUserSets);
        public const string ProblemWithUserSetsEnableAndShowTitle = nameof(ProblemWithUserSetsEnableAndShowTitle);
        public const string ProblemWithUserSetsSavingAndUpdate = nameof(ProblemWithUserSetsSavingAndUpdate);
        public const string SavingProgress = nameof(SavingProgress);
        public const string SearchingUserSetsFirmwaresProgress = nameof(SearchingUserSetsFirmwaresProgress);
        public const string UpdatingProgress = nameof(UpdatingProgress);
        public const string UpdatingUserSetsProgress = nameof(UpdatingUserSetsProgress);
        public const string UserSetEnableFlowInteractorErrorMessage = nameof(UserSetEnableFlowInteractorErrorMessage);
        public const string UserSetFlowInteractorCheck = nameof(UserSetFlowInteractorCheck);
        public const string UserSetFlowInteractorCollectFirm = nameof(UserSetFlowInteractorCollectFirm);
        public const string UserSetFlowInteractorExDebugMessage = nameof(UserSetFlowInteractorExDebugMessage);
        public const string UserSetFlowInteractorFoundDebugMessage = nameof(UserSetFlowInteractorFoundDebugMessage);
        public const string UserSetFlowInteractorNotInitializedDebugMessage = nameof(UserSetFlowInteractorNotInitializedDebugMessage);
        public const string UserSetsCompatibleFirmwareNotFoundMessage = nameof(UserSetsCompatibleFirmwareNotFoundMessage);
        public const string UserSetsCompatibleFirmwareQuestionDetails = nameof(UserSetsCompatibleFirmwareQuestionDetails);
        public const string UserSetsCompatibleFirmwareQuestionMessage = nameof(UserSetsCompatibleFirmwareQuestionMessage);
        public const string UserSetsFirmwaresNotFoundMessage = nameof(UserSetsFirmwaresNotFoundMessage);
        public const string UserSetsRepositoryNotSaved = nameof(UserSetsRepositoryNotSaved);
        public const string UserSetsRepositoryNotSavedContinueMessage = nameof(UserSetsRepositoryNotSavedContinueMessage);
        public const string UserSetsRepositorySaveMessage = nameof(UserSetsRepositorySaveMessage);
        public const string UserSetsRepositorySaved = nameof(UserSetsRepositorySaved);
        public const string UserSetsSavingProgress = nameof(UserSetsSavingProgress);
        public const string WaitingProgress = nameof(WaitingProgress);
        public const string Warning = nameof(Warning);
    }

    /// <summary>
    /// Unlike the classes above, these members hold fixed GUID-form literals rather than nameof
    /// values. Renaming a member leaves its value unchanged. The eleven values differ from one
    /// another, so no two message windows in this class share an identity.
    /// </summary>
    internal static class IdGuids
    {
        public const string CopyFailedMessageBox = "b40824ed-1206-5c8a-bb12-6d53f3c52f7e";
        public const string UserSetCompatibleFirmwareNotFoundMessageBox = "17666cae-bbb3-56c4-aae6-75cfcf7db82f";
        public const string UserSetCompatibleFirmwareQuestionMessageBox = "e2e939cc-7c5b-516d-81d1-1eb339c7b1ca";
        public const string UserSetsDisableMessageBox = "dc316021-71ed-55f0-8f87-b69cf7d8904d";
        public const string UserSetsEnableErrorMessageBox = "afa65a95-b8fc-57af-8510-bca300fd88cb";
        public const string UserSetsEnableMessageBox = "88b8a080-e035-58ab-a890-40103abfe3ed";
        public const string UserSetsFirmwaresNotFoundMessageBox = "83e33185-f612-5e4b-ac40-c49bc488f86a";
        public const string UserSetsNotSavedContinueMessageBox = "be62be6f-250b-5a21-be5e-5d22a95220fb";
        public const string UserSetsNotSavedMessageBox = "54f6eb51-12a3-5022-9bdb-a04fc8176c4f";
        public const string UserSetsSaveMessageBoxId = "ceda6d50-727f-59c2-8431-8bafc16ddd7b";
        public const string UserSetsSavedMessageBox = "63ab7026-1707-5345-9a79-b607ef33b602";
    }

    /// <summary>
    /// This class mixes two kinds of value: nameof keys equal to their member names, and three
    /// literals (the prefix, the file-name format and "ExtUserSet") whose values do not follow
    /// their names.
    /// </summary>
    internal static class ReourceKeys
    {
        public const string ActiveUserSetAttribute = nameof(ActiveUserSetAttribute);
        /// <summary>
        /// A literal, not a nameof value, so renaming the member leaves the text "ExtUserSet"
        /// unchanged.
        /// </summary>
        public const string ExternalUserSetFilePrefix = "ExtUserSet";
        public const string LoadUserSetAttribute = nameof(LoadUserSetAttribute);
        public const string SaveUserSetAttribute = nameof(SaveUserSetAttribute);
        public const string UnsupportedGroups = nameof(UnsupportedGroups);
        public const string UnsupportedParameters = nameof(UnsupportedParameters);
        /// <summary>
        /// A composite format string: argument 0, then argument 1, then ".bin". For example,
        /// string.Format(UserSetExtFileNameFormat, "ExtUserSet", 3) yields "ExtUserSet3.bin".
        /// </summary>
        public const string UserSetExtFileNameFormat = "{0}{1}.bin";
        public const string UserSetLoadSaveParameters = nameof(UserSetLoadSaveParameters);
        public const string UserSetSaving = nameof(UserSetSaving);
        public const string UserSetStatusParameter = nameof(UserSetStatusParameter);
        public const string UserSetsSupport = nameof(UserSetsSupport);
    }

    /// <summary>
    /// A small nameof group. For example, YesText holds the text "YesText", not a translated "Yes".
    /// </summary>
    internal static class StringKeys
    {
        public const string CaptionTitle = nameof(CaptionTitle);
        public const string NoText = nameof(NoText);
        public const string PrintDialogContent = nameof(PrintDialogContent);
        public const string PrintDialogLinkText = nameof(PrintDialogLinkText);
        public const string YesText = nameof(YesText);
    }

    /// <summary>
    /// Unlike the key classes above, these members hold written literals. Value and member name
    /// differ (for example, ChannelIdValue holds "channel"), so a rename never changes the text.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The text ends in a colon and a space, so whatever is appended follows directly after the
        /// separator.
        /// </summary>
        public const string ACTION_FAILED = "Action failed: ";
        /// <summary>
        /// Short lower-case literals such as "channel", "node", "filePath", "identifier" and
        /// "parameterSource". Their case is exactly as written, so any comparison using them sees
        /// these exact spellings.
        /// </summary>
        public const string ChannelIdValue = "channel";
        public const string DEVICE_TYPE = "DeviceType";
        public const string DefaultLocalizationProviderKey = "loc";
        public const string FileSystemPathValue = "filePath";
        public const string IdentifierValue = "identifier";
        /// <summary>
        /// The value is the text "SupressReload" with this spelling. Any member located by this
        /// text must carry the same spelling.
        /// </summary>
        public const string MemberSupressReload = "SupressReload";
        public const string MsgAccessInInvalidStateOf = "Access in invalid state of";
        public const string MsgActiveUserSetNotLoaded = "Active user set not loaded";
        public const string MsgCannotCheckSaveUserSet = "Cannot check save user set";
        public const string MsgCannotGetParametersFromDrive = "Cannot get parameters from drive";
        public const string MsgCannotGetStatusParam = "Cannot get status param";
        public const string MsgCannotInitalizeUserSetsApp = "Cannot initalize user sets app";
        public const string MsgCannotLoadUserSetParameter = "Cannot load user set parameter";
        public const string MsgCannotResetToDefaults = "Cannot reset to defaults";
        public const string MsgCannotSaveActiveUserSet = "Cannot save active user set";
        public const string MsgCannotSaveChanges = "Cannot save changes";
        public const string MsgCannotSaveParameters = "Cannot save parameters";
        public const string MsgCannotWriteUserSetFileToDrive = "Cannot write user set file to drive";
        public const string MsgCopyingUserSetParameters = "Copying user set parameters";
        public const string MsgCopyingUserSetParametersFailed = "Copying user set parameters failed";
        /// <summary>
        /// The text ends in a lone "{". String.Format rejects an unmatched brace, so this text
        /// works only when joined with other strings, not as a format string.
        /// </summary>
        public const string MsgErr3800 = "Error 3800 {";
        public const string MsgEvenIfInvalidStateInitialize = "Even if invalid state initialize";
        public const string MsgGroupIsNotSupportedByDriveIndex = "Group is not supported by drive index";
        public const string MsgInitializingFor = "Initializing for";
        public const string MsgInvalidStateCannotCopyUserSet = "Invalid state cannot copy user set";
        public const string MsgInvokeActionFail = "Invoke action fail";
        public const string MsgMasterParameterSource = "Master parameter source";
        public const string MsgRealDriveNotFound = "Real drive not found";
        public const string MsgUnableToLoadParameterGroupFromDrive = "Unable to load parameter group from drive";
        public const string MsgUserSetPermanentWrite = "User set permanent write";
        public const string MsgVirtualDriveParameterSourceNotCreatedOrAvailable = "Virtual drive parameter source not created or available";
        public const string NodeIdValue = "node";
        /// <summary>
        /// A verbatim string, so each backslash is a literal path separator. The path is relative:
        /// .NET file APIs given it directly resolve it against the process's current directory.
        /// </summary>
        public const string OpcConfigurationEditorConfigFileName = @"Config\Config\Drive_DA\Config.ini";
        public const string ParameterSourceValue = "parameterSource";
    }

    /// <summary>OPC item a drive's connection state is read from ({0} channel, {1} node).</summary>
    internal static class IdentificationKeys
    {
        /// <summary>
        /// Example: string.Format(IdenitificationValue, 2, 5) gives "2.5.ConnectivityLost".
        /// </summary>
        public const string IdenitificationValue = "{0}.{1}.ConnectivityLost";
    }

    internal static class MenubarItemIds
    {
        /// <summary>
        /// The value is "OpenParameterFile", produced by nameof. It differs from
        /// Translation.MenubarOpenParameterFile, which holds the longer name
        /// "MenubarOpenParameterFile".
        /// </summary>
        public const string OpenParameterFile = nameof(OpenParameterFile);
    }

    internal static class GeneralResourceIDHolder
    {
        /// <summary>
        /// The value is the key text "DialogLoadingWait".
        /// </summary>
        public const string DialogLoadingWait = nameof(DialogLoadingWait);
    }
}

namespace Core.Modules.ParameterBrowser
{
    /// <summary>Files the parameter browser reads from a drive.</summary>
    internal static class DefaultPaths
    {
        /// <summary>
        /// Bare file names with no directory part. The location on the drive must be supplied by
        /// the code that reads them.
        /// </summary>
        public const string FieldBusLanguageFile = "ENU.PAN";
        public const string MacroFileFieldBusLanguage = "MACRO.UFF";
    }

    /// <summary>The scheme of offline drive addresses passed on the command line.</summary>
    internal static class OfflineDriveProtocol
    {
        /// <summary>
        /// The value holds only the scheme name, with no ":" or "//". System.Uri reports schemes in
        /// lower case, so this lower-case text can be compared with Uri.Scheme as it stands.
        /// </summary>
        public const string OfflineDriveScheme = "offlinedrive";
    }
}
