/*
 * Describes user authentication on one drive. It reports support, feature state, version, access
 * level and authentication state, and raises UserAuthenticationStateChanged. LogOn takes a plain
 * user name and password, and the drive separately exposes the encryption method and salt for
 * log-on data.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Core.Lib.Events;
using Core.Lib.Garrotro;

namespace Core.Lib.Interface
{
    public interface IAuthenticatedDrive
    {
        event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged;

        bool IsUserAuthenticated { get; }
        bool IsLoggingOn { get; }
        bool IsUserAuthenticationSupported { get; }
        AuthenticationDataProcessState GetAuthenticationDataProcessState();
        int GetAuthenticationDataProcessTimeout();
        /// <summary>
        /// These two are nullable, so each has a third state, null, beside true and false.
        /// </summary>
        bool? IsUserAuthenticationFeatureEnabled { get; }
        bool? IsUserAuthenticationFeatureImplemented { get; }
        AuthenticationUserAccessLevel UserAuthenticationAccessLevel { get; }
        AuthenticationFeatureEnabledState UserAuthenticationFeatureEnabled { get; }
        AuthenticationFeatureVersion UserAuthenticationFeatureVersion { get; }
        AuthenticationEncryptionMethod UserAuthenticationLogOnDataEncryptionMethod { get; }
        AuthenticationState UserAuthenticationState { get; }

        void ClearUserAuthenticationData();
        byte[] GetUserAuthenticationLogOnDataEncryptionSalt();

        /// <summary>
        /// Takes a required timeout in milliseconds, and the cancellation token is optional and
        /// nullable.
        /// </summary>
        void LogOff(int timeoutMs, CancellationToken? cancellationToken = null);

        /// <summary>
        /// The timeout is nullable and the token is optional, so callers may leave out both. The
        /// outcome comes back as an AuthenticationDataResponse.
        /// </summary>
        AuthenticationDataResponse LogOn(string userName, string password, int? timeoutMs, CancellationToken? cancellationToken = null);

        bool RefreshUserAuthenticationData();
        /// <summary>
        /// AddAlwaysAllowedOpcItemToRead adds one OPC item name to this list and returns a bool.
        /// </summary>
        List<string> AlwaysAllowedOpcItemNamesToRead { get; }
        bool AddAlwaysAllowedOpcItemToRead(string opcItemName);
    }
}
