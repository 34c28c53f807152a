namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Boards
{
    /// <summary>
    /// Unknown implementation of the Board class.
    /// </summary>
    public class UnknownBoard : DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.Board
    {
        public UnknownBoard(DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.IDriveParameters parameters, Core.Lib.Interface.IDeviceDrive drive)
            : base(parameters, drive)
        {
        }
    }
}
