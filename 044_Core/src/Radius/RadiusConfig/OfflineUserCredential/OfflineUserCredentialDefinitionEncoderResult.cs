/*
 * Encoder outcome codes. Success is explicitly 0 and the later members count up from it, so
 * NoDefinitionData is 5.
 */
namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public enum OfflineUserCredentialDefinitionEncoderResult
    {
        Success = 0,
        InvalidEncodingArguments,
        InputFileReadError,
        InputDataParseError,
        UnsupportedEncodingType,
        NoDefinitionData
    }
}
