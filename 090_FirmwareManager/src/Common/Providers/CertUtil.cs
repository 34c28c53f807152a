/*
 * Reads the RSA public key from an X.509 certificate, given as a file path or as raw bytes, to
 * report its key size or to check SHA-256 PKCS#1 v1.5 signatures. Each public method loads the
 * certificate anew through a private helper, so nothing is cached between calls.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Core.Lib;
using Core.Lib.Utilities;

namespace FirmwareManager.Common.Providers
{
    public class CertUtil : ICertificateUtil
    {
        public int GetKeySize(string certPath)
        {
            try
            {
                return GetPublicKey(certPath).KeySize;
            }
            catch (CryptographicException e)
            {
                // Rethrows the inner exception so callers see the underlying cause; the original
                // exception is rethrown if the inner exception is absent.
                if (e.InnerException == null) throw;
                throw e.InnerException;
            }
        }

        public bool VerifyData(byte[] data, byte[] signature, string certPath)
        {
            try
            {
                // A signature that does not match yields false rather than an exception; only a
                // certificate or key problem reaches the catch.
                return GetPublicKey(certPath).VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
            catch (CryptographicException e)
            {
                if (e.InnerException == null) throw;
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Same check as the path overload, but the certificate is parsed from encoded bytes
        /// already in memory.
        /// </summary>
        public bool VerifyData(byte[] data, byte[] signature, byte[] rawData)
        {
            try
            {
                return GetPublicKey(rawData).VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
            catch (CryptographicException e)
            {
                if (e.InnerException == null) throw;
                throw e.InnerException;
            }
        }

        //get public key from cert
        private static RSA GetPublicKey(string certPath)
        {
            // If the certificate key is not RSA, this cast throws InvalidCastException, which the
            // callers' CryptographicException handlers do not catch.
            return (RSA)new X509Certificate2(certPath).PublicKey.Key;
        }

        //get public key from cert
        private static RSA GetPublicKey(byte[] rawData)
        {
            return (RSA)new X509Certificate2(rawData).PublicKey.Key;
        }
    }
}
