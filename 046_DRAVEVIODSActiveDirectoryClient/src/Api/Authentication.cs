using System;

namespace DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory
{
    /// <summary>
    /// Checks a user's e-mail and password against the Active Directory.
    /// </summary>
    public interface IAdAuthenticationManager
    {
        bool Authenticate(string email, string password);
    }

    /// <summary>
    /// No Active Directory account matches the given e-mail.
    /// </summary>
    public class ActiveDirectoryAccountNotFoundException : Exception
    {
        public ActiveDirectoryAccountNotFoundException(string message) : base(message)
        {
        }
    }
}
