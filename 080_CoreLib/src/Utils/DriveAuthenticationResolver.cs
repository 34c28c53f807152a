/*
 * Reports whether the user is authenticated on the drive at a given channel and node. A drive that
 * isn't found gives false; otherwise the drive must implement IAuthenticatedDrive and its own flag
 * is returned.
 */
namespace Core.Lib.Utils
{
    using Core.Lib.Interface;

    public class DriveAuthenticationResolver : IDriveAuthenticationResolver
    {
        private readonly IDriveService driveService;

        public DriveAuthenticationResolver(IDriveService driveService)
        {
            this.driveService = driveService;
        }

        public bool IsAuthenticated(int channel, int node)
        {
            var result = this.driveService.GetDrive(channel, node);
            if (result == null)
            {
                return false;
            }

            return ((IAuthenticatedDrive)result).IsUserAuthenticated;
        }
    }
}
