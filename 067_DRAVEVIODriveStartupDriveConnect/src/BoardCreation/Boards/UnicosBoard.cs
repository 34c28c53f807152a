namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Boards
{
    /// <summary>
    /// Unicos implementation of the Board class.
    /// </summary>
    public class UnicosBoard : DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.Board
    {
    }
}
