/*
 * Declares encoding one offline user credential definition into a byte array.
 */
namespace Core.Radius.RadiusConfig.OfflineUserCredential.Encoders
{
    public interface IOfflineUserCredentialRecordEncoder
    {
        byte[] Encode(IOfflineUserCredentialDefinition offlineUserCredentialDefinition);
    }
}
