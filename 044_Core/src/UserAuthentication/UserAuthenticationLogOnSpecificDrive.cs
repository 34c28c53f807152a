namespace Core.UserAuthentication
{
    using Core.Lib.Interface;
    using System.Runtime.CompilerServices;
    using System.Threading;

    /// <summary>
    /// Provides functionality to handle user authentication logon operations for a specific authenticated drive.
    /// </summary>
    /// <param name="drive">The drive to authenticate against.</param>
    /// <param name="credentialStore">The authentication credential store to be used.</param>
    public class UserAuthenticationLogOnSpecificDrive
    (
        IAuthenticatedDrive drive,
        IAuthenticationCredentialStore credentialStore
    ) : UserAuthenticationLogOnBase(credentialStore), IUserAuthenticationLogOn
    {
        /// <summary>
        /// Fixed at construction, so every Authenticate call on this instance targets the same
        /// drive.
        /// </summary>
        private readonly IAuthenticatedDrive drive = drive;

        /// <summary>
        /// Retrieves the authentication process timeout for the associated drive.
        /// </summary>
        /// <returns>The authentication process timeout value from the drive.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAuthenticationProcessTimeout()
        {
            // A null drive reports a timeout of 0 rather than throwing.
            return drive?.GetAuthenticationDataProcessTimeout()
                ?? 0;
        }

        /// <summary>
        /// Authenticates a user with the specified drive and credentials.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="cancellationToken">A cancellation token for the authentication operation.</param>
        /// <returns>The authentication response data.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IAuthenticationDataResponse Authenticate
        (
            string userName,
            string password,
            CancellationToken? cancellationToken
        )
        {
            // No timeout is passed here, so the drive's LogOn decides its own default; credential
            // store updates happen in the base method.
            return Authenticate(drive, userName, password, default, cancellationToken);
        }
    }
}
