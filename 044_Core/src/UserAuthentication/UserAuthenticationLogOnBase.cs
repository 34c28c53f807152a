namespace Core.UserAuthentication
{
    using Core.Lib.Interface;
    using Core.Lib.Garrotro;
    using System.Runtime.CompilerServices;
    using System.Threading;

    /// <summary>
    /// Provides a base implementation for handling user authentication log-on processes.
    /// </summary>
    public abstract class UserAuthenticationLogOnBase
    {
        private readonly IAuthenticationCredentialStore credentialStore;

        /// <summary>
        /// Gets the authentication credential store used to manage user credentials.
        /// </summary>
        protected IAuthenticationCredentialStore CredentialStore => credentialStore;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAuthenticationLogOnBase"/> class.
        /// </summary>
        /// <param name="credentialStore">The authentication credential store to be used.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected UserAuthenticationLogOnBase(IAuthenticationCredentialStore credentialStore)
        {
            // The store is shared state: subclasses read and write it only through
            // CredentialStore.
            this.credentialStore = credentialStore;
        }

        /// <summary>
        /// Authenticates a user with the specified drive and credentials.
        /// </summary>
        /// <param name="drive">The authenticated drive to attempt logon against.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="timeoutMs">An optional timeout in milliseconds.</param>
        /// <param name="cancellationToken">A cancellation token for the asynchronous operation.</param>
        /// <returns>The authentication response data.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IAuthenticationDataResponse Authenticate
        (
            IAuthenticatedDrive drive,
            string userName,
            string password,
            int? timeoutMs,
            CancellationToken? cancellationToken
        )
        {
            // A null drive, or one whose user authentication feature is off, yields a
            // not-authenticated response with minimum access instead of calling LogOn, so callers
            // always get a response object.
            var response = (drive is not { IsUserAuthenticationFeatureEnabled: true })
                ? new AuthenticationDataResponse(
                    AuthenticationState.UserNotAuthenticated,
                    AuthenticationOperationErrorCode.InsufficientPrivileges,
                    AuthenticationUserAccessLevel.Basic)
                : drive.LogOn(userName, password, timeoutMs, cancellationToken);

            // Success stores the credentials; any other outcome, including a null response from
            // LogOn, clears the store so stale credentials are never reused for the next drive.
            if (response is { IsAuthenticated: true })
            {
                CredentialStore.Set(userName, password, true);
            }
            else
            {
                CredentialStore.Reset();
            }

            return response;
        }
    }
}
