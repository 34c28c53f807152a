/*
 * Turns a drive's connected, fault, warning and running flags into a ChannelStatus, and a
 * channel's status into a translated text. GetDescription folds all statuses into three texts:
 * unknown, running and not running.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using Core.Lib.Interface;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    public class DriveStatusTranslator : IDriveStatusTranslator
    {
        public virtual string GetDescription(IChannelInfo channelInfo)
        {
            if (channelInfo == null)
                return Translator.Translate("STR_ChannelStatus_Unknown");
            if (channelInfo.ChannelStatus == ChannelStatus.Unknown)
                return Translator.Translate("STR_ChannelStatus_Unknown");
            if (channelInfo.ChannelStatus == ChannelStatus.Running)
                return Translator.Translate("STR_ChannelStatus_Running");
            if (channelInfo.ChannelStatus == ChannelStatus.WarningNotRunning)
                return Translator.Translate("STR_ChannelStatus_NotRunning");
            // Warning statuses are described by their running part only, so WarningRunning reads
            // as running.
            if (channelInfo.ChannelStatus == ChannelStatus.WarningRunning)
                return Translator.Translate("STR_ChannelStatus_Running");
            if (channelInfo.ChannelStatus == ChannelStatus.NotRunning)
                return Translator.Translate("STR_ChannelStatus_NotRunning");
            if(channelInfo.ChannelStatus == ChannelStatus.ConnectionLost)
            {
                return Translator.Translate("STR_ChannelStatus_NotRunning");
            }
            // Any status without its own branch, such as Fault, gets the not-running text.
            return Translator.Translate("STR_ChannelStatus_NotRunning");
        }

        public virtual ChannelStatus Translate(IDeviceDrive drive)
        {
            if (drive == null)
                return ChannelStatus.Unknown;

            // A disconnected drive is ConnectionLost whatever its other flags say.
            if (drive.IsConnected)
            {
                // Fault is checked before warning, so a drive with both flags set yields Fault.
                if (drive.IsFault)
                {
                    return ChannelStatus.Fault;
                }

                if (drive.IsWarning)
                {
                    if (drive.IsRunning)
                    {
                        return ChannelStatus.WarningRunning;
                    }
                    return ChannelStatus.WarningNotRunning;
                }

                if (drive.IsRunning)
                {
                    return ChannelStatus.Running;
                }
            }
            else
            {
                return ChannelStatus.ConnectionLost;
            }

            // Reached only for a connected drive with no fault, no warning and not running.
            return ChannelStatus.NotRunning;
        }
    }
}
