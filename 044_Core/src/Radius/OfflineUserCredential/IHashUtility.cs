/*
 * Computes SHA-256 digests of strings in a given encoding and parses SHA-256 text into bytes.
 */
using System.Text;

namespace Core.Radius.OfflineUserCredential
{
    public interface IHashUtility
    {
        byte[] CalculateSHA256(string data, Encoding stringEncoding);

        byte[] ParseSHA256String(string sha256);
    }
}
