using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.CommonUtilities;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Boards
{
    /// <summary>
    /// Adds no members; all behaviour comes from Board, so this type only marks a board that was
    /// not identified.
    /// </summary>
    public class UnknownBoard : Board
    {
    }
}
