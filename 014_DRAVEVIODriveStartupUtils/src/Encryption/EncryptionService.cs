using System;
using System.Security.Cryptography;
using System.Text;

namespace DRAVEVIO.DriveStartup.Utils.Encryption
{
    /// <summary>
    /// Provides hashing and DSA signature services
    /// </summary>
    public class EncryptionService : IEncryptionService
    {
        /// <summary>
        /// Calculates the hash for a given plain string
        /// </summary>
        /// <param name="expression"> The expression to hash</param>
        /// <returns> Hashed expression</returns>
        public string CalculateMd5Hash(string expression)
        {
            MD5 md5 = MD5.Create();
            //compute hash from the bytes of text
            byte[] result = md5.ComputeHash(Encoding.UTF8.GetBytes(expression));

            return BitConverter.ToString(result).Replace("-", string.Empty);
        }

        /// <summary>
        /// Signs the input byte array with DSA signature
        /// </summary>
        /// <param name="HashToSign"> The byte array to be signed</param>
        /// <param name="DSAKeyInfo"> The signer key definition</param>
        /// <returns> Output signed byte array</returns>
        public byte[] DSASignHash(byte[] HashToSign, string DSAKeyInfo)
        {
            // Create a new DSA key.
            DSACryptoServiceProvider DSAKey = new DSACryptoServiceProvider();

            // Import the key information.
            DSAKey.FromXmlString(DSAKeyInfo);

            // Create an DSASignatureFormatter object and pass it the
            // DSACryptoServiceProvider to transfer the private key.
            DSASignatureFormatter DSAFormatter = new DSASignatureFormatter(DSAKey);

            // Set the hash algorithm to SHA1 and create the signature
            DSAFormatter.SetHashAlgorithm("SHA1");
            return DSAFormatter.CreateSignature(HashToSign);
        }

        /// <summary>
        /// Verify the input hash value with the signature using
        /// DSA public key provided in DSAKeyInfo
        /// </summary>
        /// <param name="HashValue"> Input source hash value</param>
        /// <param name="SignedHashValue"> Input signature value</param>
        /// <param name="DSAKeyInfo"> Input public key definition</param>
        /// <returns> True if verification succeeds, false otherwise</returns>
        public bool DSAVerifyHash(byte[] HashValue, byte[] SignedHashValue,
                                  string DSAKeyInfo)
        {
            // Create a new DSA key.
            DSACryptoServiceProvider DSAKey = new DSACryptoServiceProvider();

            // Import the key information.
            DSAKey.FromXmlString(DSAKeyInfo);

            // Create an DSASignatureDeformatter object and pass it the
            // DSACryptoServiceProvider to transfer the public key.
            DSASignatureDeformatter DSADeformatter = new DSASignatureDeformatter(DSAKey);

            // Set the hash algorithm to SHA1 and verify the signature.
            DSADeformatter.SetHashAlgorithm("SHA1");
            return DSADeformatter.VerifySignature(HashValue, SignedHashValue);
        }

        /// <summary>
        /// Indicates if the input XML is a valid DSA key with or without private key information
        /// </summary>
        /// <param name="xmlContent"> The input XML content to be checked</param>
        /// <returns> True if the input XML is a valid DSA key, false otherwise</returns>
        public bool IsKeyValid(string xmlContent)
        {
            bool isKeyValid = false;
            try
            {
                DSACryptoServiceProvider DSAKey = new DSACryptoServiceProvider();
                DSAKey.FromXmlString(xmlContent);

                isKeyValid = (DSAKey.PublicOnly == false);
            }
            catch
            {
                return false;
            }
            return isKeyValid;
        }
    }
}
