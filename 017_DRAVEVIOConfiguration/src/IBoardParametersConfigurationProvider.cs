/*
 * Exposes the board's parameters as a list of drive parameter objects for code that reads board
 * configuration.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.Configuration
{
    public interface IBoardParametersConfigurationProvider
    {
        #region Properties

        IList<IDriveParameters> BoardParameters { get; }
        #endregion
    }
}
