/*
 * Declares one offline credential: a username, an integer access level, password hash bytes, and
 * whether the credential is defined.
 */
namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public interface IOfflineUserCredentialDefinition
    {
        int UserAccessLevel { get; }
        string Username { get; }

        byte[] GetPasswordHash();
        bool IsDefined();
    }
}
