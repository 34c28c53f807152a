/*
 * Two static entry points reject a null or empty token with ArgumentException, then pass it to a
 * new SamlTokenController and return the ClaimsIdentity it produces. One calls
 * HandleAndValidateSamlToken and the other calls HandleAndValidateSamlTokenEncoded.
 */
using System;

using System.Security.Claims;

namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// Validates a SAML token and generates a ClaimsIdentity list for the service
    /// </summary>
    public static class SamlTokenValidation
    {
        public static ClaimsIdentity validateSAMLtoken(String SAMLtoken)
        {
            if (String.IsNullOrEmpty(SAMLtoken))
            {
                throw new ArgumentException("SAML token empty");
            }

            // A fresh controller is created on each call, and this class keeps none between calls.
            var SamlController = new SamlTokenController();
            return SamlController.HandleAndValidateSamlToken(SAMLtoken);

        }

        public static ClaimsIdentity validateSAMLtokenEncoded(String SAMLtoken)
        {
            if (String.IsNullOrEmpty(SAMLtoken))
            {
                throw new ArgumentException("SAML token empty");
            }

            var SamlController = new SamlTokenController();
            return SamlController.HandleAndValidateSamlTokenEncoded(SAMLtoken);
        }

    }
}
