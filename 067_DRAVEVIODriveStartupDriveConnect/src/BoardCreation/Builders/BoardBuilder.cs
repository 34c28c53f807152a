using System;
using System.Text;
using System.Linq;

using Core.Modules.OpcServer.Wrapper;
using Core.Lib.Extensions;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using Core.Lib.Interface;
using OpcAddress = DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.OpcAddress;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Builders
{
    /// <summary>
    /// Derived builders decide support and build boards for one board platform, and the shared
    /// reads use that platform's parameters.
    /// </summary>
    public abstract class BoardBuilder
    {
        protected readonly BoardPlatformType m_boardPlatformType;
        protected readonly IDriveParameters m_parameters;
        protected readonly IDSLoggerManager m_loggerManager;
        private readonly ISoftwareInfoProvider m_softwareInfoProvider;
        private IDriveStatusTranslator m_driveStatusTranslator;

        /// <summary>
        /// Builders stay non-default unless a derived class overrides this.
        /// </summary>
        public virtual Boolean IsDefault => false;

        /// <summary>
        /// Read Software version parser provider
        /// </summary>
        public ISoftwareInfoProvider SoftwareProvider => m_softwareInfoProvider;

        /// <summary>
        /// Translates raw drive state code to Ds State enum.
        /// </summary>
        protected IDriveStatusTranslator DriveStatusTranslator
        {
            get
            {
                return m_driveStatusTranslator;
            }
            private set
            {
                m_driveStatusTranslator = value;
            }
        }

        /// <summary>
        /// Represents constructor for derived and base builder object.
        /// </summary>
        /// <param name="boardParameters">Collection of config parameters. It`s related to all supported board types</param>
        /// <param name="softwareProvider">Provider of Software version parsing</param>
        /// <param name="boardPlatformType">Board platform (BT or IM)</param>
        /// <param name="loggerManager">Reference to Logger</param>
        /// <param name="driveStatusTranslator">Translator of raw drive state codes</param>
        protected BoardBuilder(
            DriveParametersContainer boardParameters,
            ISoftwareInfoProvider softwareProvider,
            BoardPlatformType boardPlatformType,
            IDSLoggerManager loggerManager,
            IDriveStatusTranslator driveStatusTranslator)
        {
            m_softwareInfoProvider = softwareProvider;
            DriveStatusTranslator = driveStatusTranslator;
            m_boardPlatformType = boardPlatformType;
            // Only the parameter set for this builder's platform is kept, so boardParameters must
            // contain an entry for boardPlatformType when the builder is constructed.
            m_parameters = boardParameters[m_boardPlatformType];
            m_loggerManager = loggerManager;
        }

        /// <summary>
        /// Represents public API for builder creation
        /// </summary>
        /// <param name="drive">Reference to drive device Core object</param>
        /// <param name="server">Reference to OPC server Core object</param>
        /// <returns>Reference to created board, derived from Board base class</returns>
        public abstract Board BuildBoard(Core.Lib.Interface.IDeviceDrive drive, IServer server);
        /// <summary>
        /// Indicates whether the builder is capable of creating board for the specified drive
        /// </summary>
        /// <param name="drive">Reference to drive device Core object</param>
        /// <param name="server">Reference to OPC server Core object</param>
        /// <returns><c>true</c> if the builder supports certian drive type, otherwise <c>false</c></returns>
        public abstract bool SupportsBoardCreation(IDeviceDrive drive, IServer server);

        /// <summary>
        /// Extracts the chianel name from the specified one by parsing the full address and getting the full board identifier
        /// </summary>
        /// <param name="channelName">The original channel name</param>
        /// <returns>The chanel info built from the specified channel name</returns>
        protected ChannelInfo ByChannelName(String channelName)
        {
            var result = new ChannelInfo(channelName);

            FullOpcBoardIdentifier board = ChannelNodeAddressExtractor.ExtractFullAddress(channelName, m_loggerManager);

            // When the address cannot be parsed, NodeNumber and ChannelNumber keep the ChannelInfo
            // defaults while the platform is still set, so the result is never null.
            if (null != board)
            {
                result.NodeNumber = board.NodeNumber;
                result.ChannelNumber = board.ChannelNumber;
            }
            result.BoardPlatform = m_boardPlatformType;

            return result;
        }

        /// <summary>
        /// Represents the algorithm of getting the chanel`s software version
        /// </summary>
        /// <param name="server">Reference to OPC server Core object</param>
        /// <param name="channel">Reference to object holding all channel related information</param>
        /// <returns>Software version as a string</returns>
        protected string GetSoftwarePackageVersion(IServer server, ChannelInfo channel)
        {
            try
            {
                return ReadSoftwarePackageVersion(server, channel);
            }
            catch (ParameterNotFoundException e)
            {
                m_loggerManager.LogError(e, "Read Software version parameter was not found. Default Read Software info parser will be used!");
                channel.BoardType = "Unknown";
                // The connection-lost bits are OR-ed into Status, so any status bits already set
                // on the channel are kept.
                channel.Status |= m_parameters.ConnectionLostMask;
                channel.ChannelStatus = ChannelStatus.Failed;
                // Rethrowing after marking the channel failed leaves the decision on how to
                // continue to the caller, which still sees the ParameterNotFoundException. Only
                // that exception is handled here; DriveReconnectedException from ReadInternal
                // passes through with the channel left unchanged.
                throw;
            }
        }

        /// <summary>
        /// Represents algorithm of device compatibility check using driver configuration data.
        /// Device is defined by known tag string representation of the drive type or the product family.
        /// </summary>
        /// <param name="channelName">Name of target channel on the OPC server</param>
        /// <param name="drive">Reference to core device drive representation</param>
        /// <param name="boardType">Board type name</param>
        /// <returns><c>true</c> if the device corresponds to the check else <c>false</c></returns>
        protected bool IsDeviceSupported(string channelName, IDeviceDrive drive, string boardType)
        {
            // Type takes precedence; ProductFamily is used only when Type is null. An empty Type
            // is not replaced by ProductFamily and falls into the unsupported branch below.
            string driveType = drive.Type ?? drive.ProductFamily;
            bool supported = false;

            m_loggerManager.DebugLog("Checking support of drive type <{0}>.", driveType);

            if (string.IsNullOrEmpty(driveType))
            {
                m_loggerManager.DebugLog("Channel {0} with board type <{1}> has no drive type. Default builder will be set.", channelName, boardType);
                return supported;
            }

            // The match is exact and case-sensitive through string.Equals, and an empty list of
            // recognition values means no drive is supported.
            supported = m_parameters.BoardTypeRecognitionParamValues.Any(x => x.Equals(driveType));

            if (supported)
            {
                m_loggerManager.DebugLog("Channel {0} with board type <{1}> supports this builder.", channelName, boardType);
            }
            else
            {
                m_loggerManager.DebugLog("Channel {0} with board type <{1}> does not support this builder. Default builder will be set.", channelName, boardType);
            }

            return supported;
        }

        /// <summary>
        /// Reads dongle Id by using the DongleId address inside DriveParameters (which is related to specific board type),
        /// treated either as a parameter address or as a drive address
        /// </summary>
        /// <param name="server">Reference to OPC server Core object</param>
        /// <param name="channelInfo">Reference to object holding all information assosiated with OPC channel</param>
        /// <returns>Dongle ID</returns>
        protected string ReadDongleId(IServer server, ChannelInfo channelInfo)
        {
            try
            {
                string dongleId = string.Empty;

                if (m_parameters.DongleId != null)
                {
                    // DongleId is checked for ParameterAddress first because that is the more
                    // specific form and needs parameter formatting. Any other value is cast to
                    // DriveAddress, and that cast throws if it is neither; the catch below then
                    // turns the throw into an empty result.
                    OpcAddress address = (m_parameters.DongleId as ParameterAddress) != null ?
                        ((ParameterAddress)m_parameters.DongleId).ToOpcParameterFormat(channelInfo) :
                        ((DriveAddress)m_parameters.DongleId).ToOpcFormat(channelInfo);

                    // A value that is read but is not a string becomes null here and ends up as an
                    // empty dongle id.
                    dongleId = ReadInternal(server, address as OpcAddress) as string;
                }

                if (!dongleId.IsNullOrEmpty())
                {
                    dongleId = dongleId.Trim();
                }
                else
                {
                    // Null is normalised to an empty string, so callers always get a non-null
                    // result.
                    dongleId = string.Empty;
                }

                return dongleId;
            }
            catch (Exception e)
            {
                m_loggerManager.LogError(e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads particular value from the OPC server
        /// </summary>
        /// <param name="server">Reference to OPC server Core object</param>
        /// <param name="opcAddress">Value specific OPC address string</param>
        /// <returns>Read value according to expected type</returns>
        protected object ReadInternal(IServer server, OpcAddress opcAddress)
        {
            // The full address is passed to the server, and the same address is logged on failure.
            object value = server.ReadValue(opcAddress.GetFullAddress());
            // A null value is treated as a lost connection rather than an empty value, so callers
            // must be ready for DriveReconnectedException on every read.
            if (value == null)
            {
                m_loggerManager.LogError(String.Format("Error reading drive value at address {0}.", opcAddress.GetFullAddress()));
                throw new DriveReconnectedException(String.Format("Drive reconnection is needed. Reading value failed."));
            }
            return value;
        }

        /// <summary>
        /// Api for the purpose for getting the software version for current channel
        /// </summary>
        /// <param name="server">Reference to the reference to OPC server</param>
        /// <param name="channel">Reference to container, holding all the channel related information</param>
        /// <returns>Text of software version package</returns>
        protected virtual string ReadSoftwarePackageVersion(IServer server, ChannelInfo channel)
        {
            StringBuilder resultBuilder = new StringBuilder();
            string tempValue = "";

            foreach (var param in m_parameters.SwPackageVersion)
            {
                // Each read goes through ReadInternal, so a null value from any part throws
                // DriveReconnectedException and the whole version is abandoned; a partial version
                // string is never returned.
                object read = ReadInternal(server, param.ToOpcParameterFormat(channel));
                // The separator is appended before every part except the first, so three parts
                // such as "2", "10" and 5 give "2.10.5".
                resultBuilder.Append(tempValue);

                string o = read as String;
                if (null == o && null != read)
                {
                    //For example: ZCU DCU SW version is int value
                    o = read.ToString();
                }
                resultBuilder.Append(o);
                tempValue = ".";
            }

            if (resultBuilder.Length > 0)
            {
                return resultBuilder.ToString();
            }

            // Null, not an empty string, signals that no version parameters are configured, so a
            // caller can tell "nothing to read" apart from a value that was read.
            return null;
        }
    }    
}
