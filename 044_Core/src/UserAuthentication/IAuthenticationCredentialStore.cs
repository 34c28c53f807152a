/*
 * Declares a store for a username, a password and an authenticated flag. Set takes all three in
 * one call, and Reset takes no arguments.
 */
namespace Core.UserAuthentication
{

    public interface IAuthenticationCredentialStore
    {
        bool IsAuthenticated { get; set; }
        bool IsDefined { get; }
        string Password { get; set; }
        string UserName { get; set; }

        void Reset();
        void Set(string userName, string userPassword, bool authenticated);
    }
}
