/*
 * Holds the OPC item names for the RADIUS user authentication feature as string constants, so
 * every reader and writer of these values uses the same spelling. Most server settings come in two
 * forms: a RadiusAuth.* item name and a Par.59.* parameter address. The configuration reader uses
 * the RadiusAuth names for feature version 1 and the Par addresses for version 2. The class only
 * carries constants and cannot be instantiated.
 */
using System;

namespace Core.UserAuthentication
{
    public sealed class AuthenticationOPCItemNames
    {
        #region "-- Fields --"

        /// <summary>
        /// 0: Rest; 1: Busy; 2: Success; 3: Error; 4: Timeout
        /// </summary>
        public const string AuthenticationDataProcessState = @"RadiusAuth.AuthProcessState";

        /// <summary>
        /// 0: Rest; 1: Set; 2: Get configuration; 3: Database update; 4: Database syncrinization
        /// </summary>
        public const string AuthenticationDataProcessCommand = @"RadiusAuth.AuthProcessCommand";

        public const string AuthenticationDataProcessTimeout = @"RadiusAuth.AuthProcessTimeout";

        /// <summary>
        /// Both forms address the retry count; the version 2 reader reads the Par form as a 16-bit
        /// value.
        /// </summary>
        public const string RadiusServerCommunicationTryCount = @"RadiusAuth.ServerCommTryCount";
        public const string RadiusServerCommunicationTryCountPar = @"Par.59.35";

        public const string RadiusServerIPv4 = @"RadiusAuth.ServerIPv4";
        /// <summary>
        /// Unlike the other Par items, the version 2 reader reads this address as a 32-bit value,
        /// because it holds a whole IPv4 address.
        /// </summary>
        public const string RadiusServerIPv4Par = @"Par.59.32";

        public const string RadiusServerPort = @"RadiusAuth.ServerPort";
        public const string RadiusServerPortPar = @"Par.59.33";

        public const string RadiusServerResponseTimeout = @"RadiusAuth.ServerCommTimeout";
        public const string RadiusServerResponseTimeoutPar = @"Par.59.34";

        public const string FeatureEnabled = @"RadiusAuth.Enabled";
        /// <summary>
        /// A non-zero value read from either form turns authentication on in the built
        /// configuration.
        /// </summary>
        public const string FeatureEnabledPar = @"Par.59.30";

        public const string FeatureVersion = @"RadiusAuth.Version";

        /// <summary>
        /// Encrypted log on data string
        /// </summary>
        public const string LogOnData = @"RadiusAuth.LogOnData";
        public const string LogOnDataEncryptionMethod = @"RadiusAuth.LogOnDataEncryptionMethod";
        public const string LogOnDataEncryptionSalt = @"RadiusAuth.LogOnDataEncryptionSalt";

        /// <summary>
        /// Operation error code -  0: Unknown; 1: OK; 2: Verification error; 3: Other error
        /// </summary>
        public const string OperationErrorCode = @"RadiusAuth.OperationErrorCode";

        /// <summary>
        /// Encrypted shared secret string
        /// </summary>
        public const string SharedSecretData = @"RadiusAuth.SharedSecretData";
        public const string SharedSecretEncryptionMethod = @"RadiusAuth.SharedSecretEncryptionMethod";
        public const string SharedSecretEncryptionSalt = @"RadiusAuth.SharedSecretEncryptionSalt";

        /// <summary>
        /// User authentication process state -  0: Idle; 1: Processing; 2: Forced;
        /// </summary>
        public const string UserAuthenticationState = @"RadiusAuth.UserAuthState";

        public const string UserAccessLevel = @"RadiusAuth.UserAccessLevel";

        #endregion

        #region "-- Initialization --"

        /// <summary>
        /// The private constructor together with sealed means the constants are only ever reached
        /// through the type name.
        /// </summary>
        private AuthenticationOPCItemNames()
        {
        }

        #endregion
    }
}
