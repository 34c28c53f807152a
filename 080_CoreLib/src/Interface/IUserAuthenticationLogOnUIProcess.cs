/*
 * Runs authentication for a drive, given either the authenticated drive object or its channel and
 * drive node.
 */
namespace Core.Lib.Interface
{
    public interface IUserAuthenticationLogOnUIProcess
    {
        void Authenticate(IAuthenticatedDrive drive);
        void Authenticate(int channel, int driveNode);
    }
}
