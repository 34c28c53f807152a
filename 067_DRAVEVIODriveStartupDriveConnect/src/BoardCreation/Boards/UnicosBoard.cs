namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Boards
{
    /// <summary>
    /// Unicos implementation of the Board class.
    /// </summary>
    public class UnicosBoard : DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.Board
    {
        public UnicosBoard(DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.IDriveParameters parameters, Core.Lib.Interface.IDeviceDrive drive)
            : base(parameters, drive)
        {
        }
    }
}
