namespace Core.UserAuthentication
{
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Core.Lib.Interface;

    /// <summary>
    /// Signs in on the active drive when it supports login, otherwise on the first connected drive
    /// that does.
    /// </summary>
    public class UserAuthenticationLogOnAnyDrive : UserAuthenticationLogOnBase, IUserAuthenticationLogOn
    {
        private IDriveService driveService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserAuthenticationLogOnAnyDrive(IDriveService driveService, IAuthenticationCredentialStore credentialStore)
            : base(credentialStore)
        {
            this.driveService = driveService;
        }

        /// <summary>
        /// API for making an user authentication to the any drive, supporting user authentication functionality.
        /// In the case there's no such drive, this API will throw an exception!
        /// </summary>
        /// <param name="userName">Name of the user</param>
        /// <param name="password">Password of the user</param>
        /// <param name="cancellationToken">Cancellation token for aborting the authentication operation</param>
        /// <returns>Authentication data response received from the drive</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IAuthenticationDataResponse Authenticate(string userName, string password, CancellationToken? cancellationToken)
        {
            IAuthenticatedDrive driveSupportingAuthentication = this.GetDriveSupportingAuthentication();
            // The drive may be null here when no drive supports login. The base class decides what
            // happens in that case.
            return this.Authenticate(driveSupportingAuthentication, userName, password, null, cancellationToken);
        }

        /// <summary>
        /// Gets a timeout value that can be used for the authentication operation.
        /// The returned value is a timeout (in milliseconds), which is suitable for the currently active drive.
        /// </summary>
        /// <returns>Timeout value that could be used for the authentication process</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAuthenticationProcessTimeout()
        {
            var driveSupportingAuthentication = this.GetDriveSupportingAuthentication();    
            if (driveSupportingAuthentication == null)
            {
                // Zero means no drive supports login, not an immediate timeout.
                return 0;
            }

            return driveSupportingAuthentication.GetAuthenticationDataProcessTimeout();
        }

        /// <summary>
        /// Gets a drive which supports the authentication process
        /// </summary>
        /// <returns>Currently active drive, if it supports authentication process; otherwise first available drive
        /// that supports authentication process</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IAuthenticatedDrive GetDriveSupportingAuthentication()
        {
            IActiveDrive activeDrive = null;

            // First we'll check if the current drive supports user authentication or not
            activeDrive = (IActiveDrive)driveService.GetActiveDrive();
            // The active drive is preferred, even when other connected drives also support login.
            if (activeDrive != null && activeDrive.IsUserAuthenticationFeatureEnabled == true)
            {
                return activeDrive;
            }

            // Second we'll check if there's any drive that supports user authentication or not
            var drives = driveService.GetAllConnectedDrives();
            if (drives != null)
            {
                // Find returns the first match in list order, or null when none matches. The cast
                // throws if a connected drive does not implement the authenticated drive
                // interface.
                return drives.Find(drive => ((IAuthenticatedDrive)drive).IsUserAuthenticationFeatureEnabled == true);    
            }

            // If we still could not find a drive, return a null
            return null;
        }
    }
}
