/*
 * Builds a RADIUS server configuration for one drive by reading its settings from the OPC server.
 * The public method dispatches on the feature version. Version 1 reads the RadiusAuth.* items as
 * 32-bit values; version 2 reads the Par.59.* parameters, mostly as 16-bit values. Both paths hand
 * nullable values to one factory, which turns each missing value into false or 0. A null feature
 * version, an unknown version or a missing OPC server yields null after a log entry, so callers
 * must handle a null result.
 */
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;

namespace Core.UserAuthentication
{
    public class UserAuthenticationServerConfigurationReader : IUserAuthenticationServerConfigurationReader
    {
        #region "-- Attributes --"

        private readonly ICustomLogger _logger;
        private readonly IServer _server;

        #endregion

        #region "-- Initialization --"

        public UserAuthenticationServerConfigurationReader(ICustomLogger logger, IServer server)
        {
            _logger = logger;
            _server = server;
        }

        #endregion

        /// <summary>
        /// channel and driveNode are combined with each item name to form the OPC address that is
        /// read.
        /// </summary>
        public IUserAuthenticationServerConfiguration GetUserAuthenticationServerConfiguration(int channel, int driveNode, AuthenticationFeatureVersion featureVersion)
        {
            if (featureVersion is null)
            {
                _logger.Warn(@"Authentication feature version is not available");
                return null;
            }

            uint version = featureVersion.Version;

            switch (version)
            {
                case 1:
                    return Version_1_0(channel, driveNode);

                case 2:
                    return Version_2_0(channel, driveNode);

                default:
                    // Any version other than 1 or 2 is logged with its number, and no
                    // configuration is built.
                    _logger.Warn(@"Authentication feature version : " + version.ToString());
                    return null;
            }
        }

        private IUserAuthenticationServerConfiguration Version_1_0(int channel, int driveNode)
        {
            IUserAuthenticationServerConfiguration retVal;

            if (_server is null)
            {
                _logger.Error("User authentication server configuration: OPC server is not available");
                return null;
            }

            // `as uint?` gives null when the value is absent or boxed as any type other than uint.
            // The factory then uses false or 0 for it, so without an address or port IsValid is
            // false.
            var enabled = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.FeatureEnabled)) as uint?;
            var ipv4 = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.RadiusServerIPv4)) as uint?;
            var port = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.RadiusServerPort)) as uint?;
            var tout = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.RadiusServerResponseTimeout)) as uint?;
            var tryC = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.RadiusServerCommunicationTryCount)) as uint?;

            retVal = CreateUserAuthenticationServerConfiguration(enabled, ipv4, port, tout, tryC);

            // The factory always creates an object, so retVal is not null when it is logged here.
            _logger.Debug($"User authentication server configuration from drive: IsValid={retVal.IsValid}");

            return retVal;
        }

        private IUserAuthenticationServerConfiguration Version_2_0(int channel, int driveNode)
        {
            uint? enable;
            uint? hostAddress;
            uint? timeout;
            IUserAuthenticationServerConfiguration config;

            if (_server is null)
            {
                _logger.Error("User authentication server configuration: OPC server is not available");
                return null;
            }

            // Version 2 parameters are read as ushort?, except the address, which needs 32 bits. A
            // value boxed as another type becomes null.
            ushort? enabled = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.FeatureEnabledPar)) as ushort?;
            uint? address = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.RadiusServerIPv4Par)) as uint?;
            ushort? serverPort = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.RadiusServerPortPar)) as ushort?;
            ushort? responseTimeout = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.RadiusServerResponseTimeoutPar)) as ushort?;
            ushort? retryTimes = _server.ReadValue(OpcAddress.CreateString(channel, driveNode, AuthenticationOPCItemNames.RadiusServerCommunicationTryCountPar)) as ushort?;

            // enable holds the port, hostAddress the response timeout and timeout the try count,
            // each widened to uint? or left null. This order matches the factory's serverPort,
            // responseTimeout and retryTimes parameters.
            if (serverPort is null)
                enable = null;
            else
                enable = (ushort)serverPort;

            if (responseTimeout is null)
                hostAddress = null;
            else
                hostAddress = (ushort)responseTimeout;

            if (retryTimes is null)
                timeout = null;
            else
                timeout = (ushort)retryTimes;

            // The ushort? enabled converts implicitly to the factory's uint? parameter.
            config = CreateUserAuthenticationServerConfiguration(enabled, address, enable, hostAddress, timeout);

            _logger.Debug($"User authentication server configuration from drive: IsValid={config.IsValid}");

            return config;
        }

        private static IUserAuthenticationServerConfiguration CreateUserAuthenticationServerConfiguration(uint? enabled, uint? ipaddress, uint? serverPort, uint? responseTimeout, uint? retryTimes)
        {
            IUserAuthenticationServerConfiguration config;
            config = new UserAuthenticationServerConfiguration
            {
                AuthenticationEnabled = (enabled is null ? false : (0 != enabled)),
                IpAddressNumeric = ipaddress ?? 0,
                Port = serverPort is null ? 0 : (int)serverPort,
                ServerResponseTimeout = responseTimeout is null ? 0 : (int)responseTimeout,
                CommunicationTryCount = retryTimes is null ? 0 : (int)retryTimes
            };
            return config;
        }
    }
}
