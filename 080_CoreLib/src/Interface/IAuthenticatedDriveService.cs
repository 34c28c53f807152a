/*
 * Answers authentication questions across all drives. Three flags summarise connected and
 * authenticated drives, and three queries return the matching drives as lists of IUiDrive, one of
 * them filtered by the given access levels.
 */
using System.Collections.Generic;
using Core.Lib.BaseClass;

namespace Core.Lib.Interface
{
    public interface IAuthenticatedDriveService
    {
        event System.EventHandler<Core.Lib.Events.UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged;

        bool IsAnyAuthenticationEnabledDriveConnected { get; }
        bool IsAnyConnectedAuthenticationEnabledDriveAuthenticated { get; }
        bool IsAnyConnectedDriveAuthenticated { get; }

        List<IUiDrive> GetAllAuthenticatedDrivesWithUserAccessLevels(AuthenticationUserAccessLevel[] levels);
        List<IUiDrive> GetAllConnectedAndAuthenticatedDrives();
        List<IUiDrive> GetAllDrivesWithAuthenticationEnabled();
    }
}
