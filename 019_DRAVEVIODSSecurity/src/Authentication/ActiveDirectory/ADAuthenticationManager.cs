/*
 * Checks an email and password against Active Directory. It looks up the directory entry by email
 * and refuses disabled, locked-out or password-expired accounts. Otherwise it hands the credential
 * check to the client, using the entry's domain and login.
 */
using System;
using DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory;
using DRAVEVIO.DS.Security.Api.Authentication.ActiveDirectory.Client;

namespace DRAVEVIO.DS.Security.Authentication.ActiveDirectory
{
    public class ADAuthenticationManager : IAdAuthenticationManager
    {
        private readonly IActiveDirectoryClient _adClient;

        public ADAuthenticationManager(IActiveDirectoryClient adClient)
        {
            _adClient = adClient;
        }

        public bool Authenticate(string email, string password)
        {
            if (email == null)
            {
                throw new ArgumentNullException(nameof(email));
            }
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }
            ActiveDirectoryEntry adEntry = _adClient.GetEntryByEmail(email);
            // An unknown email throws instead of returning false, so callers can tell a missing
            // account from wrong credentials.
            if (adEntry == null)
            {
                throw new ActiveDirectoryAccountNotFoundException(string.Format(Resources.Messages.AD_UserNotFound, email));
            }
            // State is a flags value, so any one of these three flags yields false before the
            // password is ever sent to the directory.
            if (adEntry.State.HasFlag(UserAccountState.ACCOUNT_DISABLE))
            {
                return false;
            }
            if (adEntry.State.HasFlag(UserAccountState.LOCKOUT))
            {
                return false;
            }
            if (adEntry.State.HasFlag(UserAccountState.PASSWORD_EXPIRED))
            {
                return false;
            }
            // The password is checked against the stored login, not the email.
            return _adClient.Authenticate(adEntry.Domain, adEntry.Login, password);
        }
    }
}
