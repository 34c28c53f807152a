/*
 * Turns an XML document of credential definitions into a stream of encoded records. The stream
 * overload of Encode parses the whole input first. It collects one definition per credential
 * element, holding a username, a SHA-256 password digest and an access level. Only then does it
 * check the requested record type and write each definition through a
 * RadiusMessageLikeRecordEncoder into the output stream. The data-source overload opens the
 * source's stream, passes it to the stream overload and disposes it afterwards. ParseEncoding maps
 * the password element's encoding attribute onto the enum that the loop branches on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Core.Lib.Interface;
using Core.Radius.RadiusConfig.OfflineUserCredential.Encoders;

namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public class OfflineUserCredentialDefinitionEncoder : IOfflineUserCredentialDefinitionEncoder
    {
        private readonly IHashUtility _hashUtility;
        private readonly ICustomLogger _logger;

        public OfflineUserCredentialDefinitionEncoder(ICustomLogger logger, IHashUtility hashUtility)
        {
            _hashUtility = hashUtility;
            _logger = logger;
        }

        /// <summary>
        /// Returns at the first failure. Every definition is validated before anything is written,
        /// so a parse error leaves encodedData untouched, but a null record from the record encoder
        /// stops the run after earlier records have already been written.
        /// </summary>
        public OfflineUserCredentialDefinitionEncoderResult Encode(Stream definitionData, 
            OfflineUserCredentialRecordType encodingType, Stream encodedData)
        {
            if (definitionData == null || encodedData == null)
            {
                return OfflineUserCredentialDefinitionEncoderResult.InvalidEncodingArguments;
            }

            XElement xml;

            try
            {
                xml = XElement.Load(definitionData);
            }
            catch (Exception ex)
            {
                _logger.Error("XML definition data parsing failed with - " + ex.Message);
                return OfflineUserCredentialDefinitionEncoderResult.InputDataParseError;
            }

            // Descendants matches credential elements at any depth below the root, not only direct
            // children; a document with none of them reaches the empty-list check below.
            var elements = xml.Descendants(XName.Get(Constants.XMLCredentialElement));

            var definitions = new List<OfflineUserCredentialDefinition>();

            foreach (var element in elements)
            {
                // Casting a missing XElement to string yields null, so an absent username,
                // password or level element falls through to the required-field check instead of
                // throwing.
                var username = (string) element.Element(XName.Get(Constants.XMLUsernameElement));
                var passwordElement = element.Element(XName.Get(Constants.XMLPasswordElement));
                var password = (string) passwordElement;
                var passwordEncoding = passwordElement == null
                    ? null
                    : (string) passwordElement.Attribute(XName.Get(Constants.XMLEncodingAttribute));

                var passedEncoding = ParseEncoding(passwordEncoding);

                var userLevel = (string) element.Element(XName.Get(Constants.XMLUserLevelElement));

                int authLevel;
                // The level must both parse as an integer and be a defined
                // AuthenticationUserAccessLevel value: text such as "abc" fails the parse, and a
                // number outside the enum fails IsDefined.
                var isLevelDefined = int.TryParse(userLevel, out authLevel)
                    && Enum.IsDefined(typeof(AuthenticationUserAccessLevel), authLevel);

                if (!isLevelDefined || string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password) || passedEncoding == null)
                {
                    _logger.Error("Invalid credential definition - username, password, encoding and user level are required");
                    return OfflineUserCredentialDefinitionEncoderResult.InputDataParseError;
                }

                byte[] passwordEntry;

                // An SHA256-encoded password is taken as an existing digest in text form and
                // parsed into bytes, while a plain password is hashed over its UTF-8 bytes, so
                // both paths store a digest.
                if (passedEncoding == OfflineUserCredentialDefinitionPasswordEncoding.SHA256)
                { 
                    passwordEntry = _hashUtility.ParseSHA256String(password); 
                }
                else
                {
                    passwordEntry = _hashUtility.CalculateSHA256(password, Encoding.UTF8);
                }
            
                definitions.Add(new OfflineUserCredentialDefinition(username, passwordEntry, authLevel));

            }

            if (definitions.Count <= 0)
            {
                _logger.Error("No credential definitions found.");
                return OfflineUserCredentialDefinitionEncoderResult.NoDefinitionData;
            }

            _logger.Debug("Found " + definitions.Count + " credential definitions.");

            // The record type is checked only after the definitions are parsed, so bad input
            // reports a parse or no-data result ahead of an unsupported type.
            if (encodingType != OfflineUserCredentialRecordType.RadiusMessageLike)
            {
                _logger.Error("Invalid credential encoding type: "+encodingType);
                return OfflineUserCredentialDefinitionEncoderResult.UnsupportedEncodingType; 
            }

            IOfflineUserCredentialRecordEncoder encoder = new RadiusMessageLikeRecordEncoder(_logger);
           
            foreach (var definition in definitions)
            {
                var encodedRecord = encoder.Encode(definition);

                if (encodedRecord == null)
                { 
                    return OfflineUserCredentialDefinitionEncoderResult.InputDataParseError;
                }

                encodedData.Write(encodedRecord,0, encodedRecord.Length);
            }

            return OfflineUserCredentialDefinitionEncoderResult.Success;
        }
        public OfflineUserCredentialDefinitionEncoderResult Encode(IOfflineUserCredentialDefinitionDataSource definitionData, 
            OfflineUserCredentialRecordType encodingType, Stream encodedData)
        {
            // A missing or empty source is reported as NoDefinitionData without calling the stream
            // overload.
            if (definitionData == null || !definitionData.IsDefined())
            {
                return OfflineUserCredentialDefinitionEncoderResult.NoDefinitionData;
            }

            using (var stream = definitionData.GetStream())
            {
                return Encode(stream, encodingType, encodedData);
            }

        }

        /// <summary>
        /// Blank or unrecognised text yields null, which Encode treats as a missing required field;
        /// the text is upper-cased invariantly before it is compared with the constants.
        /// </summary>
        private static OfflineUserCredentialDefinitionPasswordEncoding? ParseEncoding(string encodingText)
        {
            if (string.IsNullOrWhiteSpace(encodingText))
            {
                return null;
            }

            switch (encodingText.ToUpperInvariant())
            {
                case Constants.XMLEncodingPlain: return OfflineUserCredentialDefinitionPasswordEncoding.Plain;
                case Constants.XMLEncodingSHA256: return OfflineUserCredentialDefinitionPasswordEncoding.SHA256;
                default: return null;
            }
        }
    }   
}
