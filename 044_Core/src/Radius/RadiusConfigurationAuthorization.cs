/*
 * Decides whether the signed-in user may configure RADIUS, either on one drive or by opening the
 * configuration view at all. Both checks need the credential store to report an authenticated
 * session, and a drive whose user-authentication feature is both implemented and enabled. The
 * per-drive check inspects the given drive directly, including its own authentication state and
 * access level. The view check asks the drive service for authenticated drives at the admin-only
 * access levels and passes if any of them has the feature implemented and enabled.
 */
using System;
using System.Linq;
using Core.Lib.Interface;
using Core.UserAuthentication;

namespace Core.Radius
{
    public class RadiusConfigurationAuthorization : IRadiusConfigurationAuthorization
    {
        /// <summary>
        /// Only Admin qualifies; both methods share this array, so adding a level here widens both
        /// checks together.
        /// </summary>
        private static readonly AuthenticationUserAccessLevel[] RadiusConfigurationAuthenticationAccessLevels =
            {AuthenticationUserAccessLevel.Admin};

        private readonly IAuthenticationCredentialStore _authenticationCredentialStore;
        private readonly IDriveService _driveService;

        public RadiusConfigurationAuthorization(IAuthenticationCredentialStore credentialStore,
                                                IDriveService driveService)
        {
            _authenticationCredentialStore = credentialStore;
            _driveService = driveService;
        }

        public bool IsPrivilegedToConfigureRadius(IDrive drive)
        {
            if (drive == null)
            {
                return false;
            }

            // A null value counts as "no", so a drive that has not reported the feature is refused
            // just like one reporting false.
            bool? isUserAuthenticationFeatureImplemented = drive.IsUserAuthenticationFeatureImplemented;
            if (isUserAuthenticationFeatureImplemented.HasValue && isUserAuthenticationFeatureImplemented.Value)
            {
                bool? isUserAuthenticationFeatureEnabled = drive.IsUserAuthenticationFeatureEnabled;
                if (isUserAuthenticationFeatureEnabled.HasValue && isUserAuthenticationFeatureEnabled.Value)
                {
                    // The drive's own session and the store's session must both be authenticated;
                    // either one alone is refused.
                    if (!drive.IsUserAuthenticated)
                    {
                        return false;
                    }

                    if (!_authenticationCredentialStore.IsAuthenticated)
                    {
                        return false;
                    }

                    // For example, an authenticated Admin user yields true and any other level
                    // yields false.
                    return RadiusConfigurationAuthenticationAccessLevels.Contains(drive.UserAuthenticationAccessLevel);
                }
                return false;
            }
            return false;
        }

        public bool IsPrivilegedToShowRadiusConfigurationView()
        {
            if (!_authenticationCredentialStore.IsAuthenticated)
            {
                return false;
            }

            // Comparing bool? with == true treats null as false, matching the HasValue checks in
            // IsPrivilegedToConfigureRadius.
            return 
                _driveService.GetAllAuthenticatedDrivesWithUserAccessLevels(
                        RadiusConfigurationAuthenticationAccessLevels)
                    .Any(x => x.IsUserAuthenticationFeatureImplemented == true &&
                              x.IsUserAuthenticationFeatureEnabled == true);
        }
    }
}
