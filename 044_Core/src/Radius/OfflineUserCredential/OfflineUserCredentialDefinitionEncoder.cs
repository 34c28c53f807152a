/*
 * Reads an XML credential definition from a stream, checks every OfflineUserCredentialRecord
 * element, turns each password into SHA-256 bytes and writes the records in the requested binary
 * format to an output stream. Parsing is all-or-nothing: the first invalid record stops the run
 * before any output is written. The record encoder is chosen only after all records are collected,
 * and records are then written in document order. If the record encoder returns null, the run
 * stops and the records already written stay in the output. The data-source overload opens the
 * source's stream, passes it to the stream overload and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Core.Lib;
using Core.Lib.Interface;
using Core.Radius.OfflineUserCredential.Encoders;

namespace Core.Radius.OfflineUserCredential
{
    public class OfflineUserCredentialDefinitionEncoder : IOfflineUserCredentialDefinitionEncoder
    {
        private readonly IHashUtility _hashUtility;
        private readonly ICustomLogger _logger;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineUserCredentialDefinitionEncoder(ICustomLogger logger, IHashUtility hashUtility)
        {
            _logger = logger;
            _hashUtility = hashUtility;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineUserCredentialDefinitionEncoderResult Encode(
            Stream definitionData,
            OfflineUserCredentialRecordType encodingType,
            Stream encodedData)
        {
            // Null streams are rejected before any parsing, and nothing is logged on this path.
            if (definitionData == null || encodedData == null)
            {
                return OfflineUserCredentialDefinitionEncoderResult.InvalidEncodingArguments;
            }

            XElement definitionElement = null;

            try
            {
                // XElement.Load reads the whole input, and any XML error is caught and reported as
                // a parse error instead of being thrown.
                definitionElement = XElement.Load(definitionData);
            }
            catch (Exception exc)
            {
                _logger.Error(@"Definition file data parse error - " + exc.Message);
                return OfflineUserCredentialDefinitionEncoderResult.InputDataParseError;
            }

            // Descendants finds record elements at any depth, not only direct children of the
            // root.
            var credentialRecordDefinitionElements = definitionElement.Descendants(@"OfflineUserCredentialRecord");
            var credentialDefinitions = new List<OfflineUserCredentialDefinition>();

            foreach (var element in credentialRecordDefinitionElements)
            {
                string username = element.Element(@"Username")?.Value;
                string password = element.Element(@"Password")?.Value;

                // The encoding attribute is read from the Password element. A missing attribute
                // gives null and fails the record.
                var passwordEncodingAttribute = element.Element(@"Password")?.Attribute(@"encoding");
                var passwordEncodingOption = ParsePasswordEncodingOption(passwordEncodingAttribute?.Value);

                var validPassword = false;
                var accessLevelAttribute = element.Element(@"Permissions");

                int accessLevel;

                // Permissions must parse as an int that is a defined AuthenticationUserAccessLevel
                // value. Text such as "abc", or a number outside the enum, leaves the flag false.
                if (int.TryParse(accessLevelAttribute?.Value, out accessLevel))
                {
                    validPassword = Enum.IsDefined(typeof(global::Core.Lib.Interface.AuthenticationUserAccessLevel), accessLevel);
                }

                // A single failing record rejects the whole definition, and the same log message
                // is written whichever check failed.
                if (!validPassword ||
                    string.IsNullOrWhiteSpace(username) ||
                    string.IsNullOrWhiteSpace(password) ||
                    !passwordEncodingOption.HasValue)
                {
                    _logger.Error(@"Credential user access level definition error");
                    return OfflineUserCredentialDefinitionEncoderResult.InputDataParseError;
                }

                byte[] passwordBytes;

                // Plain text is hashed with SHA-256 over its UTF-8 bytes. A SHA256 value is
                // instead handed to ParseSHA256String rather than being hashed again.
                if (passwordEncodingOption.Value == OfflineUserCredentialDefinitionPasswordEncoding.Plain)
                {
                    passwordBytes = _hashUtility.CalculateSHA256(password, System.Text.Encoding.UTF8);
                }
                else if (passwordEncodingOption.Value == OfflineUserCredentialDefinitionPasswordEncoding.SHA256)
                {
                    passwordBytes = _hashUtility.ParseSHA256String(password);
                }
                else
                {
                    return OfflineUserCredentialDefinitionEncoderResult.InputDataParseError;
                }

                credentialDefinitions.Add(new OfflineUserCredentialDefinition(
                    username, 
                    passwordBytes,
                    accessLevel));
            }

            // A well-formed document with no record elements reaches here with an empty list.
            if (credentialDefinitions.Count <= 0)
            {
                _logger.Error(@"No credential definitions found in definition data");
                return OfflineUserCredentialDefinitionEncoderResult.NoDefinitionData;
            }

            _logger.Debug(@"Loaded " + credentialDefinitions.Count + @" credential defination(s) from file.");
            
            OfflineUserCredentialDefinitionEncoderResult retval;
            IOfflineUserCredentialRecordEncoder definitionRecordEncoder = null;

            // Every definition has already parsed at this point, so an unsupported type is
            // reported without anything being written to encodedData.
            switch (encodingType)
            {
                case OfflineUserCredentialRecordType.RadiusMessageLike:
                    definitionRecordEncoder = new RadiusMessageLikeRecordEncoder(_logger);
                    break;

                default:
                    _logger.Error(@"Unsupported encoder type " + encodingType);
                    return OfflineUserCredentialDefinitionEncoderResult.UnsupportedEncodingType;
            }

            foreach (var definition in credentialDefinitions)
            {
                // Records are written back to back in definition order. A null result stops the
                // method, and records already written remain in encodedData.
                var encodedRecord = (byte[])definitionRecordEncoder.Encode((IOfflineUserCredentialDefinition) definition);

                if (encodedRecord != null)
                {
                    encodedData.Write(encodedRecord, 0, encodedRecord.Length);
                }
                else
                {
                    retval = OfflineUserCredentialDefinitionEncoderResult.InputDataParseError;
                    return retval;
                }
            }

            return OfflineUserCredentialDefinitionEncoderResult.Success;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfflineUserCredentialDefinitionEncoderResult Encode(
            IOfflineUserCredentialDefinitionDataSource definitionData,
            OfflineUserCredentialRecordType encodingType,
            Stream encodedData)
        {
            // An absent or empty source reports NoDefinitionData rather than
            // InvalidEncodingArguments.
            if (definitionData == null || !definitionData.IsDefined())
            {
                return OfflineUserCredentialDefinitionEncoderResult.NoDefinitionData;
            }

            // The using block disposes the source's stream once encoding returns. encodedData is
            // left open for the caller.
            using (Stream dataStream = definitionData.GetStream())
            {
                return Encode(dataStream, encodingType, encodedData);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static OfflineUserCredentialDefinitionPasswordEncoding? ParsePasswordEncodingOption(string value)
        {
            // Matching is case-insensitive, so "plain", "Plain" and "PLAIN" all map to Plain.
            // Blank or unknown values give null, which Encode treats as an invalid record.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            
            switch (value.ToUpperInvariant())
            {
                case @"PLAIN":
                    return OfflineUserCredentialDefinitionPasswordEncoding.Plain;

                case @"SHA256":
                    return OfflineUserCredentialDefinitionPasswordEncoding.SHA256;
            }

            return null;
        }
    }
}
