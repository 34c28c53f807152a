/*
 * Read-only view of one offline user: name, password hash, access level and whether it is defined.
 */
namespace Core.Radius.OfflineUserCredential
{
    public interface IOfflineUserCredentialDefinition
    {
        string Username { get; }

        byte[] GetPasswordHash();

        int UserAccessLevel { get; }

        bool IsDefined();
    }
}
