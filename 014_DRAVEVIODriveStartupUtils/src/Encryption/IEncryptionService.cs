/*
 * Contract for MD5 hashing of strings, DSA signing and verification of hashes with a key string,
 * and validation of XML key content.
 */
namespace DRAVEVIO.DriveStartup.Utils.Encryption;

public interface IEncryptionService
{
	string CalculateMd5Hash(string content);

	byte[] DSASignHash(byte[] HashToSign, string DSAKeyInfo);

	bool DSAVerifyHash(byte[] HashValue, byte[] SignedHashValue, string DSAKeyInfo);

	bool IsKeyValid(string xmlContent);
}
