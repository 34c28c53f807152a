/*
 * Decides whether RADIUS settings may be configured, either for one given drive or, for showing
 * the settings view, for any drive. Both paths require the shared credential store to report an
 * authenticated user, and a drive whose user-authentication feature is implemented and enabled and
 * whose user holds the access level listed in AccessLevelServiceOrGreater. The per-drive check
 * logs a warning naming the failed condition before returning false.
 */
using Core.Lib.Interface;
using Core.UserAuthentication;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Core.Radius.RadiusConfig
{
    public class RadiusConfigurationAuthorization : IRadiusConfigurationAuthorization
    {
        /// <summary>
        /// Holds only Service, so the Contains checks below pass only for that exact level; adding
        /// levels here widens both methods at once.
        /// </summary>
        private static readonly AuthenticationUserAccessLevel[] AccessLevelServiceOrGreater =
        {
            AuthenticationUserAccessLevel.Service,
        };

        private readonly IAuthenticationCredentialStore _authenticationCredentialStore;
        private readonly IDriveService _driveService;
        private readonly ICustomLogger _logger;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RadiusConfigurationAuthorization(
            IAuthenticationCredentialStore credentialStore,
            IDriveService driveService,
            ICustomLogger logger)
        {
            _driveService = driveService;
            _authenticationCredentialStore = credentialStore;
            _logger = logger;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPrivilegedToConfigureRadius(IUiDrive drive)
        {
            // A null drive is rejected up front, so the later log messages that read drive.Channel
            // and drive.DriveNode never dereference null.
            if (drive == null)
            {
                _logger.Warn("Radius configuration request sent for BaseDrive object that doesn't implement IAuthenticatedDrive");
                return false;
            }

            // A drive that does not implement IAuthenticatedDrive is logged and rejected.
            var authenticatedDrive = drive as IAuthenticatedDrive;
            if (authenticatedDrive == null)
            {
                _logger.Warn("Radius configuration request sent for BaseDrive object that doesn't implement IAuthenticatedDrive");
                return false;
            }

            // Only an explicit true passes this check and the next one, and each failure returns
            // at once.
            if (authenticatedDrive.IsUserAuthenticationFeatureImplemented != true)
            {
                _logger.Warn($"Radius configuration request sent for unsupported drive, IsUserAuthenticationFeatureImplemented '{drive.Channel},N:{drive.DriveNode}' => do not implemented");
                return false;
            }

            if (authenticatedDrive.IsUserAuthenticationFeatureEnabled != true)
            {
                _logger.Warn($"Radius configuration request sent for unsupported drive, IsUserAuthenticationFeatureEnabled '{drive.Channel},N:{drive.DriveNode}' => do not implemented");
                return false;
            }

            // Unlike the checks above, this compares with false, so only an explicit false is
            // rejected; any other value goes on to the credential-store and access-level checks.
            if (authenticatedDrive.IsUserAuthenticated == false)
            {
                _logger.Warn($"Radius configuration request sent for unsupported drive, UserAuthenticationAccessLevel not authenticated '{drive.Channel},N:{drive.DriveNode}'");
                return false;
            }
            else
            {
                // The drive's own flag is not enough: the shared credential store must also report
                // an authenticated user.
                if (_authenticationCredentialStore.IsAuthenticated == false)
                {
                    _logger.Warn($"Radius configuration request sent for unsupported drive, no user authenticated in credential store '{drive.Channel},N:{drive.DriveNode}'");
                    return false;
                }

                if (AccessLevelServiceOrGreater.Contains(authenticatedDrive.UserAuthenticationAccessLevel) == false)
                {
                    _logger.Warn($"Radius configuration request sent for unsupported drive, not privileged user authenticated '{drive.Channel},N:{drive.DriveNode}'");
                    return false;
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPrivilegedToShowRadiusConfigurationView()
        {
            // The && short-circuits, so drives are queried only when the store is authenticated.
            // The casts throw InvalidCastException if the service or a returned drive lacks those
            // interfaces. One qualifying drive is enough to show the view.
            return _authenticationCredentialStore.IsAuthenticated &&
                   ((IAuthenticatedDriveService)_driveService).GetAllAuthenticatedDrivesWithUserAccessLevels(AccessLevelServiceOrGreater)
                       .Any(x => ((IAuthenticatedDrive)x).IsUserAuthenticationFeatureImplemented == true
                                 && ((IAuthenticatedDrive)x).IsUserAuthenticationFeatureEnabled == true);
        }
    }
}
