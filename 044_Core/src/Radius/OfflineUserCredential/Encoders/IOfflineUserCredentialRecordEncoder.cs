/*
 * Turns one offline user credential definition into an encoded byte record.
 */
namespace Core.Radius.OfflineUserCredential.Encoders
{
    public interface IOfflineUserCredentialRecordEncoder
    {
        byte[] Encode(IOfflineUserCredentialDefinition offlineUserCredentialDefinition);
    }
}
