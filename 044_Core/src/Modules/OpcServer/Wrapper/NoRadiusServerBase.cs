using System.Threading;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Lib.Safety;
using Unity;

namespace Core.Modules.OpcServer.Wrapper {
    /// <summary>
    /// Base for drives with no user authentication: log-on reports LoggedOff, log-off reports
    /// NotSupported, and every user counts as authenticated.
    /// </summary>
    public abstract class NoRadiusServerBase : ServerBase {
        protected NoRadiusServerBase(IUnityContainer unityContainer, ICustomLogger logger) : base(unityContainer, logger) {
        }

        /// <summary>
        /// Sealed so derived servers can't switch the authentication process back on.
        /// </summary>
        public sealed override AuthenticationDataProcessState GetAuthenticationDataProcessState(int channel, int driveNode) {
            return AuthenticationDataProcessState.NotSupported;
        }

        public object[] GetItemProperties(string opcAddress) {
            return null;
        }

        /// <summary>
        /// Always true, so callers that gate on authentication go ahead without a log-on.
        /// </summary>
        public override bool IsUserAuthenticated(int channel, int driveNode) {
            // there might be security module without authentication feature
            // case: there might be other version of ACS880 with 
            // case: FSO-12 backward compatible feature
            return true;
        }

        public bool LoginToFSOModule(int channel, int driveNode, string password) {
            return false;
        }

        /// <summary>
        /// NotSupported with Reserved access, unlike LogOn, which reports LoggedOff.
        /// </summary>
        public sealed override AuthenticationDataResponse LogOff(int channel, int driveNode, byte[] logOffData, int timeoutMs, CancellationToken? cancellationToken) {
            return new AuthenticationDataResponse(
                AuthenticationState.NotSupported,
                AuthenticationOperationErrorCode.Ok,
                AuthenticationUserAccessLevel.Reserved);

        }

        /// <summary>
        /// LoggedOff with OK and Default access, so a log-on attempt completes without error and
        /// grants no raised level.
        /// </summary>
        public sealed override AuthenticationDataResponse LogOn(int channel, int driveNode, byte[] logOnData, int timeoutMs, CancellationToken? cancellationToken) {
            return new AuthenticationDataResponse(
                AuthenticationState.LoggedOff,
                AuthenticationOperationErrorCode.Ok,
                AuthenticationUserAccessLevel.Default);
        }

        public SapMsg ReadMessageFromFSOModule(int channel, int driveNode) {
            return SapMsg.Reserved;
        }

        /// <summary>
        /// Null, since no salt exists when there is no log-on data to encrypt.
        /// </summary>
        public sealed override byte[] ReadUserAuthenticationLogOnDataEncryptionSalt(int channel, int driveNode) {
            return null;
        }

        public sealed override byte[] ReadUserAuthenticationSharedSecretEncryptionSalt(int channel, int driveNode) {
            return null;
        }

        public bool ResetFSOModule(int channel, int driveNode) {
            return false;
        }

        /// <summary>
        /// Reports success without sending anything, so command sequences aren't stopped.
        /// </summary>
        public override bool SendAuthenticationDataProcessCommand(int channel, int driveNode, ushort command) {
            return true;
        }

        /// <summary>
        /// OK without sending the secret.
        /// </summary>
        public sealed override AuthenticationOperationErrorCode? SendAuthenticationSharedSecretData(int channel, int driveNode, byte[] sharedSecret) {
            return AuthenticationOperationErrorCode.Ok;
        }

        /// <summary>
        /// False: no process data is ever sent.
        /// </summary>
        protected override bool SendUserAuthenticationProcessData(int channel, int driveNode, byte[] data) {
            return false;
        }
    }
}
