using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    /// <summary>
    /// Responsible for finding boards based on boardIdentifier and configuration.
    /// </summary>
    public interface IBoardProspector
    {
        /// <summary>
        /// Finds the specified board indentifier.
        /// </summary>
        /// <param name="boardIdentifier">The board indentifier.</param>
        /// <returns>Found board.</returns>
        Board Find(string boardIdentifier);
        /// <summary>
        /// Finds the specified board indentifier.
        /// </summary>
        /// <param name="boardIdentifier">The board indentifier.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>Found board.</returns>
        Board Find(string boardIdentifier, IConfiguration configuration);
    }
}
