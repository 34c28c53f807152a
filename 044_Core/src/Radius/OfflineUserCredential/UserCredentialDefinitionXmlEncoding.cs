namespace Core.Radius.OfflineUserCredential
{
    public enum OfflineUserCredentialDefinitionPasswordEncoding
    {
        Plain,
        SHA256
    }

    /// <summary>
    /// Values are attribute type codes in encoded records; changing them breaks reading existing
    /// records.
    /// </summary>
    public enum OfflineUserCredentialAttributeType
    {
        Username = 1, // DO NOT CHANGE
        Password = 2, // DO NOT CHANGE
        UserAccessLevel = 3, // DO NOT CHANGE
    }
}
