/*
 * Declares computing SHA-256 of a string under a caller-chosen Encoding, and parsing a SHA-256
 * string into bytes.
 */
using System.Text;

namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
    public interface IHashUtility
    {
        byte[] CalculateSHA256(string data, Encoding stringEncoding);
        byte[] ParseSHA256String(string sha256);
    }
}
