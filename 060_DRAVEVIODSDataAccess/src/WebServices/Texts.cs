namespace DRAVEVIO.DS.DataAccess.WebServices
{
    /// <summary>
    /// Log texts of the field-report managers ({0} is the web method).
    /// </summary>
    internal static class CfxLanguageResourceIds
    {
        public const string CfrBaseManager_NoRequestErrorMessageTemplate = "No request could be created for the web method {0}.";
        public const string CfrBaseManager_NoProxyCreatorDelegateErrorMessageTemplate = "No proxy creator was given for the web method {0}.";
        public const string CfrBaseManager_NoRequestPerformerDelegateErrorMessageTemplate = "No request performer was given for the web method {0}.";
    }

    /// <summary>
    /// Translation keys of the messages the managers return.
    /// </summary>
    internal static class MethodResultMessagesRegistry
    {
        public const string DataRetrieveOperationText = "ERROR_CONSTANTS_CFR_DATA_RETRIEVE_OPERATION";
    }

    internal static class Strings
    {
        public const string LABEL_USERNAMEORPASSWORDINCORRECT = "LABEL_USERNAMEORPASSWORDINCORRECT";
    }
}
