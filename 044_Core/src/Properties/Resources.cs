// The string resources that Core's code reads (Properties.Resources), in the form of the resource designer; the texts stand in Resources.resx.
namespace Core.Properties
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Core.Properties.Resources", typeof(Resources).Assembly));

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string cmdExe => ResourceManager.GetString(nameof(cmdExe), Culture);
        public static string coreLink => ResourceManager.GetString(nameof(coreLink), Culture);
        public static string DllRegistrationFailedMessage => ResourceManager.GetString(nameof(DllRegistrationFailedMessage), Culture);
        public static string DriveDALLIB => ResourceManager.GetString(nameof(DriveDALLIB), Culture);
        public static string GenericError => ResourceManager.GetString(nameof(GenericError), Culture);
        public static string LoadComponents => ResourceManager.GetString(nameof(LoadComponents), Culture);
        public static string NecessaryErrorMessage => ResourceManager.GetString(nameof(NecessaryErrorMessage), Culture);
        public static string NecessaryErrorTitle => ResourceManager.GetString(nameof(NecessaryErrorTitle), Culture);
        public static string pathSeparator => ResourceManager.GetString(nameof(pathSeparator), Culture);
        public static string PreSendingConnectionErrorMessage => ResourceManager.GetString(nameof(PreSendingConnectionErrorMessage), Culture);
        public static string regSvr32 => ResourceManager.GetString(nameof(regSvr32), Culture);
        public static string regSvr64 => ResourceManager.GetString(nameof(regSvr64), Culture);
        public static string ReportedVersion => ResourceManager.GetString(nameof(ReportedVersion), Culture);
        public static string returnFlag => ResourceManager.GetString(nameof(returnFlag), Culture);
        public static string runAsAdminPrivileges => ResourceManager.GetString(nameof(runAsAdminPrivileges), Culture);
        public static string SendingFailedMessageReason => ResourceManager.GetString(nameof(SendingFailedMessageReason), Culture);
        public static string SendingFailedMessageTitle => ResourceManager.GetString(nameof(SendingFailedMessageTitle), Culture);
        public static string ServerVersionFormat => ResourceManager.GetString(nameof(ServerVersionFormat), Culture);
        public static string ServiceUnavailable => ResourceManager.GetString(nameof(ServiceUnavailable), Culture);
        public static string ServiceUnavailableTryAgain => ResourceManager.GetString(nameof(ServiceUnavailableTryAgain), Culture);
        public static string silentFlag => ResourceManager.GetString(nameof(silentFlag), Culture);
    }
}
