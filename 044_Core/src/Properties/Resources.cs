// The string resources that Core's code reads (Properties.Resources), in the form of the resource designer; the texts stand in Resources.resx.
namespace Core.Properties
{
    /// <summary>
    /// Each property passes its own name, via nameof, to ResourceManager.GetString together with
    /// Culture. The property name is therefore the resource key, and a rename changes the key
    /// looked up. GetString returns null when no resource of that name is found for the culture or
    /// its fallbacks.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Created on first access to ResourceManager. There is no lock, so two threads arriving
        /// together may each build a manager. Both read the same resources, and the one stored last
        /// is kept.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The base name must match the name of the embedded resources in this assembly. If it does
        /// not, GetString throws MissingManifestResourceException instead of returning text.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Core.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// While this is null, GetString uses the current thread's UI culture. Setting it changes
        /// the culture for every property of this class at once.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string cmdExe => ResourceManager.GetString(nameof(cmdExe), Culture);
        public static string coreLink => ResourceManager.GetString(nameof(coreLink), Culture);
        public static string DllRegistrationFailedMessage => ResourceManager.GetString(nameof(DllRegistrationFailedMessage), Culture);
        public static string DriveDALLIB => ResourceManager.GetString(nameof(DriveDALLIB), Culture);
        public static string GenericError => ResourceManager.GetString(nameof(GenericError), Culture);
        public static string LoadComponents => ResourceManager.GetString(nameof(LoadComponents), Culture);
        public static string NecessaryErrorMessage => ResourceManager.GetString(nameof(NecessaryErrorMessage), Culture);
        public static string NecessaryErrorTitle => ResourceManager.GetString(nameof(NecessaryErrorTitle), Culture);
        /// <summary>
        /// Like every property here, this separator is looked up as a resource string. It can vary
        /// with Culture and can be null if the key is absent.
        /// </summary>
        public static string pathSeparator => ResourceManager.GetString(nameof(pathSeparator), Culture);
        public static string PreSendingConnectionErrorMessage => ResourceManager.GetString(nameof(PreSendingConnectionErrorMessage), Culture);
        public static string regSvr32 => ResourceManager.GetString(nameof(regSvr32), Culture);
        public static string regSvr64 => ResourceManager.GetString(nameof(regSvr64), Culture);
        /// <summary>
        /// ReportedVersion is a text read from resources; it does not come from assembly metadata.
        /// </summary>
        public static string ReportedVersion => ResourceManager.GetString(nameof(ReportedVersion), Culture);
        public static string returnFlag => ResourceManager.GetString(nameof(returnFlag), Culture);
        public static string runAsAdminPrivileges => ResourceManager.GetString(nameof(runAsAdminPrivileges), Culture);
        public static string SendingFailedMessageReason => ResourceManager.GetString(nameof(SendingFailedMessageReason), Culture);
        public static string SendingFailedMessageTitle => ResourceManager.GetString(nameof(SendingFailedMessageTitle), Culture);
        public static string ServerVersionFormat => ResourceManager.GetString(nameof(ServerVersionFormat), Culture);
        public static string ServiceUnavailable => ResourceManager.GetString(nameof(ServiceUnavailable), Culture);
        public static string ServiceUnavailableTryAgain => ResourceManager.GetString(nameof(ServiceUnavailableTryAgain), Culture);
        public static string silentFlag => ResourceManager.GetString(nameof(silentFlag), Culture);
        /// <summary>
        /// Ajust, like Shore further down, is a resource key used exactly as the member name spells
        /// it.
        /// </summary>
        public static string Ajust => ResourceManager.GetString(nameof(Ajust), Culture);
        /// <summary>
        /// Within this class, the simple names Boolean and Int16 refer to these string properties,
        /// not to the System types. Code inside Resources must write bool, short or the
        /// System-qualified names to reach the types.
        /// </summary>
        public static string Boolean => ResourceManager.GetString(nameof(Boolean), Culture);
        public static string CP_ApplicationWindow_InternalError => ResourceManager.GetString(nameof(CP_ApplicationWindow_InternalError), Culture);
        public static string CopyParameters_NoParametersForCopy => ResourceManager.GetString(nameof(CopyParameters_NoParametersForCopy), Culture);
        public static string Copy_Parameters_Src_Drive_Not_Connected_Error => ResourceManager.GetString(nameof(Copy_Parameters_Src_Drive_Not_Connected_Error), Culture);
        public static string DataTypeMsg => ResourceManager.GetString(nameof(DataTypeMsg), Culture);
        public static string Int16 => ResourceManager.GetString(nameof(Int16), Culture);
        public static string ParameterGroupMsg => ResourceManager.GetString(nameof(ParameterGroupMsg), Culture);
        public static string ParameterViewModel_Error_Title_One_Copy_Failed => ResourceManager.GetString(nameof(ParameterViewModel_Error_Title_One_Copy_Failed), Culture);
        /// <summary>
        /// The RP_UserSets_ keys keep their prefix and underscores in the lookup, since the key is
        /// the property name.
        /// </summary>
        public static string RP_UserSets_AddUserSet_Error => ResourceManager.GetString(nameof(RP_UserSets_AddUserSet_Error), Culture);
        public static string RP_UserSets_AddingNewUserSet_title => ResourceManager.GetString(nameof(RP_UserSets_AddingNewUserSet_title), Culture);
        public static string RP_UserSets_An_operation_is_active_already => ResourceManager.GetString(nameof(RP_UserSets_An_operation_is_active_already), Culture);
        public static string RP_UserSets_NotPossibleToCheckoutUserSet => ResourceManager.GetString(nameof(RP_UserSets_NotPossibleToCheckoutUserSet), Culture);
        public static string RP_UserSets_RemoveUserSet_Error => ResourceManager.GetString(nameof(RP_UserSets_RemoveUserSet_Error), Culture);
        public static string RP_UserSets_RemovingOfUserSet_title => ResourceManager.GetString(nameof(RP_UserSets_RemovingOfUserSet_title), Culture);
        public static string RP_UserSets_User_Set_Is_Not_Altered_Already => ResourceManager.GetString(nameof(RP_UserSets_User_Set_Is_Not_Altered_Already), Culture);
        public static string Shore => ResourceManager.GetString(nameof(Shore), Culture);
        public static string Translation_Copy_Operation_Cancelled_Already => ResourceManager.GetString(nameof(Translation_Copy_Operation_Cancelled_Already), Culture);
        public static string Translation_Error => ResourceManager.GetString(nameof(Translation_Error), Culture);
        public static string Translation_User_Set_Adding => ResourceManager.GetString(nameof(Translation_User_Set_Adding), Culture);
        public static string Translation_User_Set_AddingProgress => ResourceManager.GetString(nameof(Translation_User_Set_AddingProgress), Culture);
        public static string Translation_User_Sets_Deleting => ResourceManager.GetString(nameof(Translation_User_Sets_Deleting), Culture);
        public static string Translation_User_Sets_Deletion_Progress => ResourceManager.GetString(nameof(Translation_User_Sets_Deletion_Progress), Culture);
        public static string inverted => ResourceManager.GetString(nameof(inverted), Culture);
        /// <summary>
        /// The LogModuleParameterBrowser_ keys are looked up in the same Culture as the user-facing
        /// texts, so their text can change when Culture changes.
        /// </summary>
        public static string LogModuleParameterBrowser_DriveNotAvailable => ResourceManager.GetString(nameof(LogModuleParameterBrowser_DriveNotAvailable), Culture);
        public static string LogModuleParameterBrowser_FetchMacrosCausesError => ResourceManager.GetString(nameof(LogModuleParameterBrowser_FetchMacrosCausesError), Culture);
        public static string LogModuleParameterBrowser_FileViewModelNotAvailable => ResourceManager.GetString(nameof(LogModuleParameterBrowser_FileViewModelNotAvailable), Culture);
        public static string LogModuleParameterBrowser_LoadingAllGroups => ResourceManager.GetString(nameof(LogModuleParameterBrowser_LoadingAllGroups), Culture);
        public static string LogModuleParameterBrowser_OpenFromArgumentsCausesError => ResourceManager.GetString(nameof(LogModuleParameterBrowser_OpenFromArgumentsCausesError), Culture);
        public static string LogModuleParameterBrowser_ParseMacrosCausesError => ResourceManager.GetString(nameof(LogModuleParameterBrowser_ParseMacrosCausesError), Culture);
        public static string LogModuleParameterBrowser_UpdateOfflineValuesFailed => ResourceManager.GetString(nameof(LogModuleParameterBrowser_UpdateOfflineValuesFailed), Culture);
        /// <summary>
        /// The last key. Adding a resource means adding a property in this same form, with its name
        /// equal to the key in the resources.
        /// </summary>
        public static string MessageNoOfflineFileForDrive => ResourceManager.GetString(nameof(MessageNoOfflineFileForDrive), Culture);
    }
}
