namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Boards
{
    /// <summary>
    /// Unknown implementation of the Board class.
    /// </summary>
    public class UnknownBoard : DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.Board
    {
    }
}
