/*
 * Attribute type codes 1 to 3 for username, password and access level.
 */
namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public enum OfflineUserCredentialAttributeType
    {
        Username = 0x01,
        Password = 0x02,
        UserAccessLevel = 0x03
    }
}
