/*
 * The only record type is 1, so default(OfflineUserCredentialRecordType) is 0 and names no member.
 */
namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public enum OfflineUserCredentialRecordType
    {
        RadiusMessageLike = 1
    }
}
