using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.CommonUtilities;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Boards
{
    /// <summary>
    /// Adds no members; every behaviour is inherited from Board unchanged.
    /// </summary>
    public class UnicosBoard : Board
    {
    }
}
