/*
 * Authentication data process states. Unknown is 0xFFFF, well apart from the real states 0 to 2.
 */
namespace Core.Lib.Interface
{
    public enum AuthenticationDataProcessState
    {
        NotProcessing = 0x0000,
        Processing = 0x0001,
        NotSupported = 0x0002,
        Unknown = 0xFFFF
    }
}
