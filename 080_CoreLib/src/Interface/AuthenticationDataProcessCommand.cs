/*
 * Commands for the authentication data process: NOP (0) or cancel (1).
 */
namespace Core.Lib.Interface
{
    public enum AuthenticationDataProcessCommand
    {
        NOP = 0x0000,
        CancelAuthenticationDataProcess = 0x0001
    }
}
