/*
 * Reads a SAML 2.0 assertion out of an XML string and turns it into a ClaimsIdentity. The
 * constructor builds one handler configuration that ties a single certificate thumbprint to an
 * issuer name and also uses that issuer string as the only allowed audience. DeserializeToken and
 * ValidateToken share this handler, so a token is read first and then validated. Nested subclasses
 * change how subject confirmation is checked and accept a signing certificate only if its
 * thumbprint matches exactly.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Security;
using System.Xml;

namespace DRAVEVIO.Drives.DriveBase
{
    public class SamlTokenUtility
    {
        private readonly Saml2SecurityTokenHandler _tokenHandler;

        /// <summary>
        /// issuer must be an absolute URI, because new Uri throws on a relative string. The
        /// registry also returns it as the issuer name for the given thumbprint.
        /// </summary>
        public SamlTokenUtility(string certificateThumbprint, string issuer)
        {
            var config = new SecurityTokenHandlerConfiguration
            {
                CertificateValidationMode = X509CertificateValidationMode.None,
                RevocationMode = X509RevocationMode.NoCheck,
                // The caller passes its relying party's scope here, the audience a token issued for this service names.
                AudienceRestriction = { AudienceMode = System.IdentityModel.Selectors.AudienceUriMode.Always, AllowedAudienceUris = { new Uri(issuer) } },
                CertificateValidator = new MyX509CertificateValidator(certificateThumbprint)
            };
            var nameRegistry = new ConfigurationBasedIssuerNameRegistry();
            nameRegistry.AddTrustedIssuer(certificateThumbprint, issuer);
            config.IssuerNameRegistry = nameRegistry;

            _tokenHandler = new MySaml2SecurityTokenHandler
            {
                Configuration = config
            };
        }

        public Saml2SecurityToken DeserializeToken(string tokenString)
        {
            SecurityToken token;
            using (var tokenReader = new StringReader(tokenString))
            using (var xmlReader = XmlReader.Create(tokenReader))
            {
                // ReadToFollowing compares the qualified name, so an element written with a
                // prefix, such as saml:Assertion, is not found and the method throws.
                if (!xmlReader.ReadToFollowing("Assertion"))
                {
                    throw new Exception("Assertion not found!");
                }
                // ReadSubtree limits the handler to the assertion element and its children.
                token = _tokenHandler.ReadToken(xmlReader.ReadSubtree());
            }
            // Returns null if the handler reads a token of another type.
            return token as Saml2SecurityToken;
        }

        public ClaimsIdentity ValidateToken(Saml2SecurityToken token)
        {
            try
            {
                // Only the first of the returned identities is kept.
                return _tokenHandler.ValidateToken(token).First();
            }
            catch (SecurityTokenException e)
            {

                // The new exception keeps e's message and inner exception but not e itself, so the
                // SecurityTokenException type is not in the chain.
                throw new Exception(e.Message, e.InnerException);
            }
        }

        private class MySaml2SecurityTokenHandler : Saml2SecurityTokenHandler
        {

            protected override void ValidateConfirmationData(Saml2SubjectConfirmationData confirmationData)
            {
                // Setting Recipient to null before the base check means the base method sees no
                // recipient on this confirmation data. The change stays on the passed object.
                confirmationData.Recipient = null;
                base.ValidateConfirmationData(confirmationData);
            }

        }

        private class MyX509CertificateValidator : X509CertificateValidator
        {
            private readonly IEnumerable<string> _trustedThumbprints;

            public MyX509CertificateValidator(IEnumerable<string> thumbprints)
            {
                _trustedThumbprints = thumbprints;
            }

            public MyX509CertificateValidator(string thumbprint)
            {
                _trustedThumbprints = new[] { thumbprint };
            }

            public override void Validate(X509Certificate2 certificate)
            {
                if (certificate == null)
                {
                    throw new System.Security.SecurityException("Missing certificate");
                }

                // string.Equals is ordinal and case-sensitive, so the configured thumbprint must
                // match Thumbprint character for character, including case and spacing.
                if (!_trustedThumbprints.Any(thumbprint => thumbprint.Equals(certificate.Thumbprint)))
                {
                    throw new System.Security.SecurityException("The provided certificate is not trusted!");
                }
            }
        }

    }
}
