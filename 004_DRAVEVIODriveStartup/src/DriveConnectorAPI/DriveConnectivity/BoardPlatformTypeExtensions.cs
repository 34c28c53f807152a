/*
 * Maps a board platform type onto the model's drive platform type: Unicos stays Unicos, and every
 * other value becomes Classic.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    public static class BoardPlatformTypeExtensions
    {
        public static DRAVEVIO.Model.Drive.DrivePlatformType ToDrivePlatformType(this BoardPlatformType value)
        {
            return value == BoardPlatformType.Unicos
                ? DRAVEVIO.Model.Drive.DrivePlatformType.Unicos
                : DRAVEVIO.Model.Drive.DrivePlatformType.Classic;
        }
    }
}
