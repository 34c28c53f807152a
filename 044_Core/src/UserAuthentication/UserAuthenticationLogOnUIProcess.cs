/*
 * Brings a drive to an authenticated state, first by retrying stored credentials silently and
 * otherwise by showing a modal logon dialog. The dialog's view model is resolved with its logon
 * service overridden to one bound to this drive and the shared credential store. So a successful
 * logon in the dialog stores the credentials, and a failed one clears them. The overload that
 * takes a channel and node looks up the drive and takes the same path.
 */
namespace Core.UserAuthentication
{
    using Core.Lib.Interface;
    using Core.Lib.Threading;
    using Core.Lib.Utils;
    using Core.Radius.RadiusLogon.ViewModels;
    using Core.Radius.RadiusLogon.Views;
    using Unity;
    using Unity.Resolution;
    using System.Runtime.CompilerServices;
    using System.Windows;

    /// <summary>
    /// Provides UI-based authentication logon functionality.
    /// </summary>
    /// <param name="localizationProvider">The localization provider object</param>
    /// <param name="driveService">The drive service object</param>
    public class UserAuthenticationLogOnUIProcess
    (
        ILocalizationProvider localizationProvider,
        IDriveService driveService,
        IAuthenticationCredentialStore credentialStore,
        IUnityContainer unityContainer
    ) : IUserAuthenticationLogOnUIProcess
    {
        private readonly ILocalizationProvider localizationProvider = localizationProvider;
        private readonly IDriveService driveService = driveService;
        private readonly IUnityContainer unityContainer = unityContainer;
        private readonly IAuthenticationCredentialStore credentialStore = credentialStore;

        /// <summary>
        /// Authenticates a specific drive.
        /// </summary>
        /// <param name="drive">The drive that needs to be authenticated</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Authenticate
        (
            IAuthenticatedDrive drive
        )
        {
            // A null drive, including one returned by the lookup overload, ends the call with no
            // logon and no dialog.
            if (drive == null)
            {
                return;
            }

            // Reuses credentials from an earlier successful logon and passes the drive's own
            // timeout; the dialog is skipped only if the drive then reports the user as
            // authenticated.
            if (credentialStore.IsAuthenticated)
            {
                drive.LogOn(credentialStore.UserName, credentialStore.Password, drive.GetAuthenticationDataProcessTimeout());

                if (drive.IsUserAuthenticated)
                {
                    return;
                }
            }

            var viewModel = unityContainer.Resolve<IRadiusLogOnViewModel>
            (
                new DependencyOverride<IUserAuthenticationLogOn>
                (
                    new UserAuthenticationLogOnSpecificDrive
                    (
                        drive,
                        credentialStore
                    )
                )
            );

            var view = new RadiusLogOnView(localizationProvider, viewModel, unityContainer.Resolve<IDispatcherProxy>())
            {
                Owner = Helpers.MainWindow
            };

            // The view model receives its view before ShowDialog, which blocks until the window
            // closes.
            viewModel.View = view;
            
            view.ShowDialog();
        }

        /// <summary>
        /// Authenticates a specific drive
        /// </summary>
        /// <param name="channel">The channel index</param>
        /// <param name="driveNode">The drive node</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Authenticate(int channel, int driveNode)
        {
            // The cast throws if the returned drive is not an IUiDrive; a null result passes the
            // cast and is then ignored by the null check.
            var drive = (IUiDrive)driveService.GetDrive(channel, driveNode);
            Authenticate(drive);
        }
    }
}
