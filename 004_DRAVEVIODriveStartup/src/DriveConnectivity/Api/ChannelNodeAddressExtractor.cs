using System;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.CommonUtils;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    /// Class for extracting addresses of connected drive.
    /// 
    /// This class is to deal with some (mostly legacy) inconsistencies, e.g. in some cases
    /// we have 'Opc/Drive/Channel1' while in others we have 'Opc/Channel1/Drive'. 
    /// </summary>
    public class ChannelNodeAddressExtractor
    {
        /// <summary>
        /// Extracts the node address from the channel name. 
        /// 
        /// For a channel name 'Channel1/Drive' the method returns
        /// OpcBoardIdentifier containig BoardName = 'Channel1' and ChannelName = 'Drive'.
        /// </summary>
        /// <param name="channelName">the channel name, e.g. 'Channel1/Drive'</param>
        /// <returns>the <see cref="OpcBoardIdentyfier"/> instance or <c>null</c> if the extraction fails</returns>
        /// <exception cref="ArgumentNullException"><paramref name="channelName"/> is <c>null</c></exception>
        public static OpcBoardIdentyfier ExtractAddress(string channelName, IDSLoggerManager loggerManager)
        {
            if (channelName == null)
            {
                throw new ArgumentNullException("channelName");
            }

            if (DriveConnectivityRegexes.ChannelNodeRegex.IsMatch(channelName))
            {
                var regexGroups = DriveConnectivityRegexes.ChannelNodeRegex.Match(channelName).Groups;
                var boardName = regexGroups["boardName"].Value;
                var channelOpcName = regexGroups["channelName"].Value;
                // The board and channel parts are joined with no separator, so 'Channel1' and
                // 'Drive' become 'Channel1Drive'; this joined form is what OpcBoardIdentyfier
                // validates and parses.
                var address = boardName + channelOpcName;
                // A path can match the regex and still fail here. That case is logged as an
                // invalid address, not as an invalid input path, so the two failures can be told
                // apart in the log.
                if (OpcBoardIdentyfier.IsValid(address))
                {
                    loggerManager.LogInfo(Logging.API_ExtractNodeAddress_ExtractedAddress, new[] { address });
                    return OpcBoardIdentyfier.Parse(address);
                }
                else
                {
                    loggerManager.LogWarning(Logging.API_ExtractNodeAddress_InvalidAddress, new[] { address });
                    return null;
                }
            }

            // The pattern is logged together with the rejected path so the mismatch can be
            // diagnosed from the log alone.
            loggerManager.LogWarning(Logging.API_ExtractNodeAddress_InvalidInputPath, new object[] { DriveConnectivityRegexes.ChannelNodeRegex, channelName });

            return null;
        }

        /// <summary>
        /// Extracts the complete node address from the channel name. 
        /// 
        /// For a channel name 'Opc/Channel1/Driver1' the method returns
        /// OpcBoardIdentifier containig BoardName = 'Channel1' and ChannelName = 'Driver' and Address = 1.
        /// </summary>
        /// <param name="channelName">the channel name, e.g. 'Opc/Channel1/Driver1'</param>
        /// <returns>the <see cref="FullOpcBoardIdentifier"/> instance or <c>null</c> if the extraction fails</returns>
        /// <exception cref="ArgumentNullException"><paramref name="channelName"/> is <c>null</c></exception>
        public static FullOpcBoardIdentifier ExtractFullAddress(string channelName, IDSLoggerManager loggerManager)
        {
            if (channelName == null)
            {
                throw new ArgumentNullException("channelName");
            }

            if (DriveConnectivityRegexes.DriveChannelNodeRegex.IsMatch(channelName))
            {
                // Unlike ExtractAddress, nothing is taken from the regex groups. The whole channel
                // name, prefix included, goes to FullOpcBoardIdentifier, and the regex only acts
                // as a gate.
                var address = channelName;
                if (FullOpcBoardIdentifier.IsValid(address))
                {
                    loggerManager.LogInfo(Logging.API_ExtractFullNodeAddressAndAddress_ExtractedAddress, new[] { channelName });
                    return FullOpcBoardIdentifier.Parse(address);
                }
                else
                {
                    loggerManager.LogWarning(Logging.API_ExtractFullNodeAddressAndAddress_InvalidAddress, new[] { channelName });
                    return null;
                }
            }

            // This reuses the invalid-input-path message from ExtractAddress, so both methods log
            // path mismatches under the same entry.
            loggerManager.LogWarning(Logging.API_ExtractNodeAddress_InvalidInputPath, new object[] { DriveConnectivityRegexes.DriveChannelNodeRegex, channelName });

            return null;
        }
    }
}
