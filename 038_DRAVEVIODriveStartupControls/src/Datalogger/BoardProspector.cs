/*
 * Finds a board on the connected drive for a board identifier, trying three matches in order: the
 * identifier derived from each board's channel, then that same match with an identifier remapped
 * through the configuration, then the board's type. The overload without a configuration takes it
 * from the navigation service's current step.
 */
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger;

public class BoardProspector : IBoardProspector
{
    private readonly IDriveConnectivityService _driveConnector;
    private readonly INavigationService _navigationService;

    public BoardProspector(IDriveConnectivityService driveConnector, INavigationService navigationService)
    {
        _driveConnector = driveConnector;
        _navigationService = navigationService;
    }

    public virtual Board Find(string boardIdentifier, IConfiguration configuration)
    {
        // With no connector or no connected device, the lookup returns null rather than reading
        // the board list.
        if (_driveConnector is null || !_driveConnector.IsConnectedToDevice)
        {
            return null;
        }

        // Null boards or channels are skipped through the null-conditional operators.
        var config = _driveConnector.Boards.FirstOrDefault(x => x?.Channel?.ToBoardIdentifier() == boardIdentifier);
        // The configuration mapping is consulted only when the direct match fails and a
        // configuration was supplied.
        if (null == config && configuration != null)
        {
            var mapping = ConfigurationHelper.GetMapping(configuration);
            if (mapping.CanChange(boardIdentifier))
            {
                string changedIdentifier = mapping.Change(boardIdentifier);
                config = _driveConnector.Boards.FirstOrDefault(x => x?.Channel?.ToBoardIdentifier() == changedIdentifier);
            }
        }

        if (null != config)
        {
            return config;
        }

        // This is the last resort, comparing the raw identifier with the board type, and it yields
        // null when nothing matches.
        return _driveConnector.Boards.FirstOrDefault(x => x?.Channel?.BoardType == boardIdentifier);
    }

    /// <summary>
    /// If there is no current step, the configuration is null, so the mapping step is skipped.
    /// </summary>
    public virtual Board Find(string boardIdentifier) =>
        Find(boardIdentifier, _navigationService.CurrentStep?.Configuration);
}
