/*
 * Encodes offline user credential definition data into an output stream for a chosen record type.
 * The input comes either from a stream or from a data source. Each call returns a result code that
 * names the kind of failure.
 */
using System.IO;

namespace Core.Radius.OfflineUserCredential
{
    public enum OfflineUserCredentialRecordType
    {
        /// <summary>
        /// Numbered from 1, so the enum's default value of zero names no defined record type.
        /// </summary>
        RadiusMessageLike = 1
    }

    public enum OfflineUserCredentialDefinitionEncoderResult
    {
        Success,
        InvalidEncodingArguments,
        InputFileReadError,
        InputDataParseError,
        UnsupportedEncodingType,
        NoDefinitionData
    }

    public interface IOfflineUserCredentialDefinitionEncoder
    {
        OfflineUserCredentialDefinitionEncoderResult Encode(Stream definitionData, OfflineUserCredentialRecordType encodingType, Stream encodedData);

        OfflineUserCredentialDefinitionEncoderResult Encode(IOfflineUserCredentialDefinitionDataSource definitionData, OfflineUserCredentialRecordType encodingType, Stream encodedData);
    }
}
