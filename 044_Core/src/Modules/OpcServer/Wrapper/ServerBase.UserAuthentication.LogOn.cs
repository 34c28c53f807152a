using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Unity;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Modules.OpcServer.Wrapper
{
    public abstract partial class ServerBase
    {
        #region Events

        public event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged;

        #endregion Events

        #region Fields

        private readonly ICustomLogger logger;
        private readonly IUnityContainer unityContainer;

        #endregion Fields

        #region Properties

        public ItemValueUpdater ItemValueUpdater { get; set; }

        #endregion Properties

        #region Methods

        public abstract IList<IDeviceDrive> GetDrives();

        public abstract byte[] ReadUserAuthenticationLogOnDataEncryptionSalt(int channel, int driveNode);

        public abstract byte[] ReadUserAuthenticationSharedSecretEncryptionSalt(int channel, int driveNode);

        public abstract object ReadValue(string opcAddress, OPC_COM_VARENUM format);

        public abstract object[] ReadValues(string[] strings, bool cache = false);

        public abstract bool ReBrowseDrive(IDeviceDrive drive);

        public abstract bool SendAuthenticationDataProcessCommand(int channel, int driveNode, ushort command);

        public abstract AuthenticationOperationErrorCode? SendAuthenticationSharedSecretData(int channel, int driveNode, byte[] sharedSecret);

        public abstract int WriteValues(string[] opcAddresses, object[] values, out object[] valuesRead);

        protected abstract bool SendUserAuthenticationProcessData(int channel, int driveNode, byte[] data);

        /// <summary>
        /// Shared by LogOn and LogOff: send the data, poll the process state until idle, cancel or
        /// timeout, then read back state, error code and access level.
        /// </summary>
        private AuthenticationDataResponse LogOnLogOff(int channel, int driveNode, byte[] logOnData, int timeoutMs, CancellationToken? logOnDataCancellationToken)
        {
            if (!this.SendUserAuthenticationProcessData(channel, driveNode, logOnData))
            {
                this.Logger.Warn($"{nameof(LogOn)}: Unable to send LogOnData to driveChannel {channel.ToString()} driveNode {driveNode.ToString()}");
                // Nothing was sent, so no polling starts and the drive state is reported as
                // Unknown.
                return new AuthenticationDataResponse(AuthenticationState.Unknown, AuthenticationOperationErrorCode.LogOnDataNotSent, default(AuthenticationUserAccessLevel));
            }

            AuthenticationOperationErrorCode authenticationOperationErrorCode;
            AuthenticationState userAuthenticationState = AuthenticationState.Unknown;
            AuthenticationUserAccessLevel userAuthenticationUserAccessLevel = default(AuthenticationUserAccessLevel);
            // Reset must precede starting the poll task, otherwise a signal left from the previous
            // run would end the wait at once.
            this.authenticationDataProcessSync.Reset();

            // One tick is 100 ns, so 10000 ticks per ms; e.g. 5000 ms adds 50,000,000 ticks. The
            // long multiplier avoids int overflow.
            long pollingTimeoutEndTimeTicks = DateTime.Now.Ticks + timeoutMs * 10000L;

            bool authenticationDataProcesslTimeouted = false;

            Action pollAuthenticationDataProcessStates = () =>
            {
                while (true)
                {
                    if (logOnDataCancellationToken != null && logOnDataCancellationToken.Value.IsCancellationRequested)
                    {
                        this.Logger.Debug("Authentication data process canceled by user");
                        if (!this.SendAuthenticationDataProcessCommand(channel, driveNode, AuthenticationDataProcessCommand.CancelAuthenticationDataProcess))
                            this.Logger.Warn("Unable to cancel the authentication data process");

                        this.authenticationDataProcessSync.Set();
                        return;
                    }

                    var pollAuthenticationDataProcessState = this.GetAuthenticationDataProcessState(channel, driveNode);
                    if (pollAuthenticationDataProcessState == AuthenticationDataProcessState.NotProcessing)
                    {
                        this.authenticationDataProcessSync.Set();
                        return;
                    }

                    // Sleep comes before the deadline test, so the loop always samples the state
                    // at least once even with a zero timeout.
                    Thread.Sleep(350);

                    if (DateTime.Now.Ticks >= pollingTimeoutEndTimeTicks)
                    {
                        this.Logger.Warn("Authentication data process timed out after " + timeoutMs.ToString() + " ms");
                        authenticationDataProcesslTimeouted = true;
                        this.authenticationDataProcessSync.Set();
                        return;
                    }
                }
            };

            this.Logger.Info(string.Format("Waiting up to {0} ms for the authentication data process", (object)timeoutMs));

            if (logOnDataCancellationToken != null)
                Task.Run(pollAuthenticationDataProcessStates, logOnDataCancellationToken.Value);
            else
                Task.Run(pollAuthenticationDataProcessStates);

            // The extra 350 ms covers one poll sleep beyond the deadline, so the poll task
            // normally signals before this wait gives up.
            if (this.authenticationDataProcessSync.Wait(timeoutMs + 350) && !authenticationDataProcesslTimeouted)
            {
                userAuthenticationState = this.ReadUserAuthenticationState(channel, driveNode) ?? AuthenticationState.Unknown;
                // A missing error code after the process went idle is reported with the same code
                // as an unsent request.
                authenticationOperationErrorCode = this.ReadUserAuthenticationOperationErrorCode(channel, driveNode) ?? AuthenticationOperationErrorCode.LogOnDataNotSent;
                userAuthenticationUserAccessLevel = this.ReadUserAuthenticationUserAccessLevel(channel, driveNode).GetValueOrDefault();
            }
            else
            {
                // Timeout, an expired wait or cancellation all keep state Unknown and the default
                // access level.
                authenticationOperationErrorCode = AuthenticationOperationErrorCode.LogOnDataNotSent;
            }

            return new AuthenticationDataResponse(userAuthenticationState, authenticationOperationErrorCode, userAuthenticationUserAccessLevel);
        }

        private bool SendAuthenticationDataProcessCommand(int channel, int driveNode, AuthenticationDataProcessCommand command)
        {
            return this.SendAuthenticationDataProcessCommand(channel, driveNode, (ushort)command);
        }

        #endregion Methods
    }
}
