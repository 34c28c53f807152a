namespace Core.UserAuthentication
{
    using System.Runtime.CompilerServices;
    using Core.Lib.Interface;

    /// <summary>
    /// Logs the user off every drive that has authentication enabled and is currently
    /// authenticated, after clearing the stored credentials.
    /// </summary>
    public class UserAuthenticationLogOffAllDrives : IUserAuthenticationLogOff
    {
        /// <summary>
        /// Authentication credential store instance
        /// </summary>
        private readonly IAuthenticationCredentialStore authenticationCredentialStore;

        /// <summary>
        /// Drive service instance
        /// </summary>
        private readonly IDriveService driveService;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAuthenticationLogOffAllDrives" /> class.
        /// </summary>
        /// <param name="driveService">Drive service instance</param>
        /// <param name="credentialStore">Authentication credential store instance</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserAuthenticationLogOffAllDrives(IDriveService driveService, IAuthenticationCredentialStore credentialStore)
        {
            this.authenticationCredentialStore = credentialStore;
            this.driveService = driveService;
        }

        /// <summary>
        /// Log off from all the drives which are registered in the drive service
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogOff()
        {
            if (this.authenticationCredentialStore != null)
            {
                // Credentials are cleared first, so they are gone even if a later drive log off
                // fails.
                this.authenticationCredentialStore.Reset();
            }

            // The drive service must also implement the authenticated drive service interface,
            // otherwise the cast throws.
            var authenticatedDriveList = ((IAuthenticatedDriveService)this.driveService).GetAllDrivesWithAuthenticationEnabled();
            if (authenticatedDriveList != null)
            {
                // Currently assuming that there won't be more than one active drive.
                var activeDrive = (IActiveDrive)this.driveService.GetActiveDrive();
                foreach (IUiDrive authenticatedDrive in authenticatedDriveList)
                {
                    // Drives that are not authenticated are skipped, so no log off is sent to
                    // them.
                    if (((IAuthenticatedDrive)authenticatedDrive).IsUserAuthenticated == true)
                    {
                        // In the case of a local drive, the drive is also removed from the
                        // local control before logging off.
                        if ((activeDrive != null) && activeDrive.IsSameDrive(authenticatedDrive) && activeDrive.IsLocal)
                        {
                            // Control of a local active drive is given up before the log off,
                            // while the session is still authenticated.
                            activeDrive.RemoveFromLocalControl();
                        }

                        ((IAuthenticatedDrive)authenticatedDrive).LogOff(((IAuthenticatedDrive)authenticatedDrive).GetAuthenticationDataProcessTimeout());
                    }
                }
            }
        }
    }
}
