namespace Core.Safety.Resources
{
    /// <summary>
    /// Drive configuration items that tell whether a drive carries a safety module.
    /// </summary>
    internal static class Safety
    {
        public const string SafetyModuleVersionName = "SafetyModuleVersion";
        public const string FsoTypeName = "FsoType";
    }

    /// <summary>
    /// Texts of the offline safety authorization and the safety backup.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The password tried when none is given. The tree holds none, so it is empty.
        /// </summary>
        public const string SafeOfflineAuthorizerStandardPassword = "";

        public const string SafeOfflineAuthorizerAuthorizeWithoutDriveError = "Safety authorization needs a drive.";
        public const string SafeOfflineAuthorizerUserNotAuthenticatedError = "Safety authorization needs an authenticated user.";
        public const string SafeOfflineAuthorizerFailedToLogin = "The safety module did not answer {0}.";
        public const string LoadFAUError_NotConnected = "The safety data cannot be loaded: the drive is not connected.";
    }
}
