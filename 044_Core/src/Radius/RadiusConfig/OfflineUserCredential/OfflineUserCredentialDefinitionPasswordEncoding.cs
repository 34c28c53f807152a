/*
 * Password encodings: Plain is 0 and SHA256 implicitly follows as 1.
 */
namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public enum OfflineUserCredentialDefinitionPasswordEncoding
    {
        Plain = 0,
        SHA256
    }
}
