namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    /// <summary>
    /// Names of the credential definition XML: OfflineUserCredentialRecord elements holding
    /// Username, Password (its encoding attribute PLAIN or SHA256) and Permissions (the access level).
    /// </summary>
    internal static class Constants
    {
        public const string XMLCredentialElement = "OfflineUserCredentialRecord";
        public const string XMLUsernameElement = "Username";
        public const string XMLPasswordElement = "Password";
        public const string XMLEncodingAttribute = "encoding";
        public const string XMLUserLevelElement = "Permissions";
        public const string XMLEncodingPlain = "PLAIN";
        public const string XMLEncodingSHA256 = "SHA256";
    }
}
