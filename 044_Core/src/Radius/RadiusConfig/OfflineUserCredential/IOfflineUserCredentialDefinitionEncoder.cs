/*
 * Declares encoding credential definitions of a chosen record type into the encodedData stream.
 * The input comes either as a raw Stream or as a data source. Both overloads report their outcome
 * as an OfflineUserCredentialDefinitionEncoderResult.
 */
using System.IO;

namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public interface IOfflineUserCredentialDefinitionEncoder
    {
        OfflineUserCredentialDefinitionEncoderResult Encode(Stream definitionData,
            OfflineUserCredentialRecordType encodingType, Stream encodedData);

        OfflineUserCredentialDefinitionEncoderResult Encode(IOfflineUserCredentialDefinitionDataSource definitionData,
            OfflineUserCredentialRecordType encodingType, Stream encodedData);
    }
}
