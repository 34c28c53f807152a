/*
 * Declares authenticating a username and password. The nullable CancellationToken has no default,
 * so callers must pass it, even as null; the process timeout is returned as an int.
 */
using Core.Lib.Interface;
using System.Threading;

namespace Core.UserAuthentication
{
    public interface IUserAuthenticationLogOn
    {
        IAuthenticationDataResponse Authenticate(string userName, string password, CancellationToken? cancellationToken);
        int GetAuthenticationProcessTimeout();
    }
}
