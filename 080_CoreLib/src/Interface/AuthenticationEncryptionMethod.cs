/*
 * Encryption methods for log-on data. Zero is Uninitialized, and value 1 has no member.
 */
namespace Core.Lib.Interface
{
    public enum AuthenticationEncryptionMethod
    {
        Uninitialized = 0x0000,
        Xor255 = 0x0002,
        SHA512 = 0x0003
    }
}
