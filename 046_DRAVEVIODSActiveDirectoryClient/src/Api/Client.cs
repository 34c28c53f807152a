using System;

namespace DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory.Client
{
    /// <summary>
    /// Looks users up in the Active Directory and binds with their credentials.
    /// </summary>
    public interface IActiveDirectoryClient
    {
        bool Authenticate(string fqdn, string login, string password);

        ActiveDirectoryEntry GetEntryByEmail(string email);
    }

    /// <summary>
    /// A user found in the Active Directory, with the domain it was found in.
    /// </summary>
    public class ActiveDirectoryEntry
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public UserAccountState State { get; set; }
        public string Login { get; set; }
        public string Domain { get; set; }
    }

    /// <summary>
    /// Bits of the directory's userAccountControl attribute.
    /// </summary>
    [Flags]
    public enum UserAccountState
    {
        ACCOUNT_DISABLE = 0x0002,
        LOCKOUT = 0x0010,
        PASSWORD_EXPIRED = 0x800000
    }
}
