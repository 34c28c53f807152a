/*
 * Validates SAML tokens and returns their claims. A static constructor builds one shared
 * SamlTokenUtility from the "Scope" app setting and the thumbprint of a certificate read as base64
 * from the "SigningCert" setting. One method takes base64-encoded token text; the other takes the
 * token text as is. Both deserialize, validate, and report every failure as an ArgumentException.
 */
using System;
using System.Configuration;
using System.IdentityModel.Protocols.WSTrust;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Security.Tokens;
using System.Text;

namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// Token controller.
    /// </summary>
    public class SamlTokenController
    {
        /// <summary>
        /// Saml Token Utility
        /// </summary>
        private static readonly SamlTokenUtility _samlTokenUtility;

        /// <summary>
        /// Initializes the <see cref="SamlTokenController"/> class.
        /// </summary>
        static SamlTokenController()
        {
            // This runs once, before first use. If a setting is missing or the certificate data
            // cannot be decoded or imported, the exception surfaces as a
            // TypeInitializationException on the first use of the class.
            string rpScope = ConfigurationManager.AppSettings["Scope"];

            byte[] rawData = Convert.FromBase64String(ConfigurationManager.AppSettings["SigningCert"]);

            X509Certificate2 idseCert = new X509Certificate2();
            idseCert.Import(rawData);

            // Only the certificate's thumbprint and the scope are handed to the utility.
            _samlTokenUtility = new SamlTokenUtility(idseCert.Thumbprint, rpScope);
        }

        /// <summary>
        /// Handles the and validate SAML token.
        /// </summary>
        /// <param name="tokenData">Token data.</param>
        /// <returns>Claims.</returns>
        /// <exception cref="System.ArgumentException">
        /// Invalid SAML token
        /// or
        /// Given SAML token data empty.
        /// </exception>
        public ClaimsIdentity HandleAndValidateSamlToken(string tokenData)
        {
            try
            {
                if (!string.IsNullOrEmpty(tokenData))
                {
                    // The input is base64 of UTF-8 token text. Invalid base64 throws
                    // FormatException here, and the catch below turns it into an
                    // ArgumentException.
                    byte[] data = Convert.FromBase64String(tokenData);
                    string tokenString = Encoding.UTF8.GetString(data);

                    Saml2SecurityToken token = _samlTokenUtility.DeserializeToken(tokenString);

                    ClaimsIdentity claims = _samlTokenUtility.ValidateToken(token);

                    // A null claims result from validation is turned into an "Invalid SAML token"
                    // error rather than returned.
                    if (claims != null)
                    {
                        return claims;
                    }
                    else
                    {
                        throw new ArgumentException("Invalid SAML token");
                    }
                }
                else
                {
                    throw new ArgumentException("Given SAML token data empty");
                }                    
            }
            catch (Exception ex)
            {
                // Every exception, including the ArgumentExceptions thrown above, is rethrown as a
                // new ArgumentException carrying only the message. The original type and stack
                // trace are not kept.
                throw new ArgumentException(ex.Message);
            }
        }

        /// <summary>
        /// Handles the and validate saml token encoded.
        /// </summary>
        /// <param name="tokenString">The token string.</param>
        /// <returns>Claims.</returns>
        /// <exception cref="System.ArgumentException">
        /// Invalid SAML token
        /// or
        /// Given SAML token data empty.
        /// </exception>
        public ClaimsIdentity HandleAndValidateSamlTokenEncoded(string tokenString)
        {
            try
            {
                if (!string.IsNullOrEmpty(tokenString))
                {
                    // Unlike HandleAndValidateSamlToken, the string is passed to DeserializeToken
                    // directly, with no base64 decoding.
                    Saml2SecurityToken token = _samlTokenUtility.DeserializeToken(tokenString);

                    ClaimsIdentity claims = _samlTokenUtility.ValidateToken(token);

                    if (claims != null)
                    {
                        return claims;
                    }
                    else
                    {
                        throw new ArgumentException("Invalid SAML token");
                    }
                }
                else
                {
                    throw new ArgumentException("Given SAML token data empty");
                }                                       
            }
            catch (Exception ex)
            {
                // As in the other method, every failure becomes an ArgumentException with only the
                // original message.
                throw new ArgumentException(ex.Message);
            }
        }
    }
}
