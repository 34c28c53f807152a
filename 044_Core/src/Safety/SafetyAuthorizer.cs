/*
 * Authorizes access to a drive's FSO module. Authorize checks that the drive is present, connected
 * and user-authenticated, then logs in through IServer with a password. It then waits in turn for
 * three acknowledgement messages, each through ReadMessageFromFSOWithRetries. The overload without
 * a password uses DefaultPassword from resources. Every failure returns false, and the connection,
 * authentication and timeout cases also log an error.
 */
using Core.Lib.Interface;
using Core.Lib.Safety;
using System.Threading;

namespace Core.Safety
{
    public class SafetyAuthorizer : ISafetyAuthorizer
    {
        private readonly ICustomLogger logger;
        private readonly IServer server;

        public SafetyAuthorizer(ICustomLogger logger, IServer server)
        {
            this.logger = logger;
            this.server = server;
        }

        public string DefaultPassword => Resources.Resources.SafeOfflineAuthorizerStandardPassword;

        /// <summary>
        /// These limits are only exposed to callers; Authorize does not check the password length.
        /// </summary>
        public int MaxFsoPasswordLength => 8;

        public int MinFsoPasswordLength => 4;

        public bool Authorize(IUiDrive drive, string password)
        {
            if (drive == null)
                return false;
            if (drive.IsConnected == false)
            {
                logger.Error(Resources.Resources.SafeOfflineAuthorizerAuthorizeWithoutDriveError);
                return false;
            }

            if (drive.IsUserAuthenticated == false)
            {
                logger.Error(Resources.Resources.SafeOfflineAuthorizerUserNotAuthenticatedError);
                return false;
            }

            if (server.LoginToFSOModule(drive.Channel, drive.DriveNode, password) == false)
                return false;

            // The three replies must arrive in this order, each within its own retry window; the
            // first one missing ends the attempt with false.
            if (ReadMessageFromFSOWithRetries(drive, SapMsg.SAP_TUCSO_PASSWD_OK) == false)
                return false;

            if (ReadMessageFromFSOWithRetries(drive, SapMsg.SAP_TUCSO_REQ_OK) == false)
                return false;

            return ReadMessageFromFSOWithRetries(drive, SapMsg.SAP_TUCSO_CMD_OK);
        }

        public bool Authorize(IUiDrive drive)
        {
            if (drive == null)
                return false;
            return Authorize(drive, DefaultPassword);
        }

        /// <summary>
        /// Polls up to ten times and sleeps one second after a failed read or an unrelated message,
        /// so a silent module costs about ten seconds before the error naming the awaited message
        /// is logged. Only PASSWD_FAIL while waiting for PASSWD_OK returns false early.
        /// </summary>
        private bool ReadMessageFromFSOWithRetries(IUiDrive drive, SapMsg readMessage)
        {
            SapMsg sapMsg;
            int retries = 0;
            while (retries < 10)
            {
                sapMsg = server.ReadMessageFromFSOModule(drive.Channel, drive.DriveNode);
                if (sapMsg == SapMsg.SAP_RET_FAIL)
                    Thread.Sleep(1000);
                else if (sapMsg == readMessage)
                    return true;
                else if (readMessage == SapMsg.SAP_TUCSO_PASSWD_OK && sapMsg == SapMsg.SAP_TUCSO_PASSWD_FAIL)
                    return false;
                else
                    Thread.Sleep(1000);
                retries++;
            }
            logger.Error(string.Format(Resources.Resources.SafeOfflineAuthorizerFailedToLogin, readMessage));
            return false;
        }
    }
}
