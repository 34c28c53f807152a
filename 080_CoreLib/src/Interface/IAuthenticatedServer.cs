/*
 * Server-side authentication calls, each addressed by channel and drive node. Unlike
 * IAuthenticatedDrive, LogOn and LogOff here take prepared byte arrays, a timeout in milliseconds
 * and a nullable cancellation token, and return an AuthenticationDataResponse.
 */
using System;
using System.Threading;
using Core.Lib.Events;
using Core.Lib.Garrotro;

namespace Core.Lib.Interface
{
	public interface IAuthenticatedServer
	{
		event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged;

        AuthenticationDataProcessState GetAuthenticationDataProcessState(int channel, int driveNode);
        /// <summary>
        /// Writes the timeout into the ref argument and returns a bool alongside it.
        /// </summary>
        bool GetAuthenticationDataProcessTimeout(int channel, int driveNode, ref int timeoutMs);
        bool IsUserAuthenticated(int channel, int driveNode);
        AuthenticationDataResponse LogOff(int channel, int driveNode, byte[] logOffData, int timeoutMs, CancellationToken? cancellationToken);
        AuthenticationDataResponse LogOn(int channel, int driveNode, byte[] logOnData, int timeoutMs, CancellationToken? cancellationToken);

        /// <summary>
        /// Most Read methods return a nullable enum or an array, so callers must handle null before
        /// using the value.
        /// </summary>
        AuthenticationFeatureEnabledState? ReadUserAuthenticationFeatureEnabled(int channel, int driveNode);
		AuthenticationFeatureVersion ReadUserAuthenticationFeatureVersion(int channel, int driveNode);
        AuthenticationEncryptionMethod? ReadUserAuthenticationLogOnDataEncryptionMethod(int channel, int driveNode);
        byte[] ReadUserAuthenticationLogOnDataEncryptionSalt(int channel, int driveNode);
        AuthenticationOperationErrorCode? ReadUserAuthenticationOperationErrorCode(int channel, int driveNode);
        AuthenticationState? ReadUserAuthenticationState(int channel, int driveNode);
        AuthenticationUserAccessLevel? ReadUserAuthenticationUserAccessLevel(int channel, int driveNode);
    }
}
