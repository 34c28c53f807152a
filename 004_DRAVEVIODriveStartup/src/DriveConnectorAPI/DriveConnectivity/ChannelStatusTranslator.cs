using System;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    /// <summary>
    /// A class that translates drive statuses to channel representation
    /// </summary>
    public class ChannelStatusTranslator
    {
        private readonly DriveParametersContainer parametersContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelStatusTranslator"/> class.
        /// </summary>
        /// <param name="parameters">The drive parameters</param>
        public ChannelStatusTranslator(DriveParametersContainer parameters)
        {
            parametersContainer = parameters;
        }

        /// <summary>
        /// Checks if the translator can translate device status to channel status
        /// </summary>
        /// <param name="status">the status of the device</param>
        /// <param name="channelInfo">the channel information</param>
        /// <returns>true if the status can be translated by this translator</returns>
        public virtual bool CanTranslate(int status, IChannelInfo channelInfo)
        {
            try
            {
                // The lookup is only a probe: any exception from the container means this board
                // platform has no parameters, and the translation is refused.
                var parameters = parametersContainer[channelInfo.BoardPlatform];
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the description from the channel information object
        /// </summary>
        /// <param name="channelInfo">the channel information</param>
        /// <returns>the description based on the connection state</returns>
        public virtual string GetDescription(IChannelInfo channelInfo)
        {
            // Fault has no case of its own here, so it falls through to the default description,
            // as does any other value.
            switch (channelInfo.ChannelStatus)
            {
                case ChannelStatus.ConnectionLost:
                    return Translator.Translate(pRs5crxoe8rOMb5xe5.M3P1ND8RRYDgLEtUQs.gK9m1S31Gi(446));

                case ChannelStatus.NotRunning:
                    return Translator.Translate(pRs5crxoe8rOMb5xe5.M3P1ND8RRYDgLEtUQs.gK9m1S31Gi(530));

                case ChannelStatus.WarningRunning:
                    return Translator.Translate(pRs5crxoe8rOMb5xe5.M3P1ND8RRYDgLEtUQs.gK9m1S31Gi(596));

                case ChannelStatus.WarningNotRunning:
                    return Translator.Translate(pRs5crxoe8rOMb5xe5.M3P1ND8RRYDgLEtUQs.gK9m1S31Gi(680));

                case ChannelStatus.Running:
                    return Translator.Translate(pRs5crxoe8rOMb5xe5.M3P1ND8RRYDgLEtUQs.gK9m1S31Gi(770));

                case ChannelStatus.Unknown:
                    return Translator.Translate(pRs5crxoe8rOMb5xe5.M3P1ND8RRYDgLEtUQs.gK9m1S31Gi(840));

                default:
                    return Translator.Translate(pRs5crxoe8rOMb5xe5.M3P1ND8RRYDgLEtUQs.gK9m1S31Gi(872));
            }
        }

        /// <summary>
        /// Translates a drive status to channel status
        /// </summary>
        /// <param name="status">the status</param>
        /// <param name="channelInfo">the channel information</param>
        /// <param name="checkConnectionLost">whether to check for connection lost status or not</param>
        /// <returns>a new channel status based on the low level status</returns>
        public virtual ChannelStatus Translate(int status, IChannelInfo channelInfo, bool checkConnectionLost)
        {
            // Unlike CanTranslate, this does not catch a failed parameter lookup, so callers
            // should check CanTranslate first.
            return Translate(status, parametersContainer[channelInfo.BoardPlatform], checkConnectionLost);
        }

        /// <summary>
        /// Translates a drive status to channel status
        /// </summary>
        /// <param name="status">the status</param>
        /// <param name="parameters">the device parameters</param>
        /// <param name="checkConnectionLost">whether to check for connection lost status or not</param>
        /// <returns>a new channel status based on the low level status</returns>
        public static ChannelStatus Translate(int status, IDriveParameters parameters, bool checkConnectionLost)
        {
            // An unknown board has no meaningful masks, so the status word is not examined at all.
            if (parameters.BoardPlatform == BoardPlatformType.Unknown)
            {
                return ChannelStatus.Unknown;
            }

            // All four flags are read from the same status word using the board's own masks. A bit
            // counts as set if any bit under its mask is set, so a mask of zero never matches.
            var connectionLost = (status & parameters.ConnectionLostMask) != 0;
            var faultCode = (status & parameters.FaultMask) != 0;
            bool hasAlarm = (status & parameters.AlarmMask) != 0;
            bool hasRunValue = (status & parameters.RunningMask) != 0;
            // Checked in a fixed order, so the first match wins: connection lost (only when
            // requested), then fault, then alarm, then run state. With all masks 0x01 and status
            // 0x01, the result is ConnectionLost if checkConnectionLost is true, otherwise Fault.
            if (checkConnectionLost && connectionLost)
            {
                return ChannelStatus.ConnectionLost;
            }

            if (faultCode)
            {
                return ChannelStatus.Fault;
            }

            // An alarm does not stop the run state from being reported; it is kept as the Warning
            // variant of running or not running.
            if (hasAlarm)
            {
                return hasRunValue
                    ? ChannelStatus.WarningRunning
                    : ChannelStatus.WarningNotRunning;
            }

            // No flag at all set in the status word yields NotRunning, not Unknown.
            return hasRunValue
                ? ChannelStatus.Running
                : ChannelStatus.NotRunning;
        }
    }
}
