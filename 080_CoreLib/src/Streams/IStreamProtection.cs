/*
 * Encrypts or decrypts a stream under a password, returning a MemoryStream.
 */
using System.IO;

namespace Core.Lib.Streams
{
    public interface IStreamProtection
    {
        MemoryStream Decrypt(Stream encrypted, string password);
        MemoryStream Encrypt(Stream unEncrypted, string password);
    }
}
