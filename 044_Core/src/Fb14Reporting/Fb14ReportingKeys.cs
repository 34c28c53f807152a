namespace Core.Fb14Reporting
{
    /// <summary>
    /// Keys of the settings the firmware update report is sent with: the service's address, the
    /// application id and the token that opens a session.
    /// </summary>
    internal static class SettingsKeys
    {
        public const string RemoteURL = "Fb14ReportingRemoteUrl";
    }

    internal static class AppKeys
    {
        public const string AZURE_REQUEST_APPLICATIONID = "AzureRequestApplicationId";
        public const string AZURE_REQUEST_AUTHORIZATIONTOKEN = "AzureRequestAuthorizationToken";
    }
}
