/*
 * Builds the fallback board for drives no specific builder recognises. It never claims support but
 * is marked default, so BoardFactory reaches it only on its fallback path. The board gets a
 * connected channel with no display-format conversion. Its board and drive types come from the
 * software version when that can be read.
 */
using Core.Lib.Interface;
using System;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Boards;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Builders
{
    public class UnknownBoardBuilder : BoardBuilder
    {
        public UnknownBoardBuilder(DriveParametersContainer boardParameters, ISoftwareInfoProvider softwareProvider, IDSLoggerManager loggerManager, IDriveStatusTranslator driveStatusTranslator) : base(boardParameters, softwareProvider, BoardPlatformType.NVRAM, loggerManager, driveStatusTranslator)
        {

        }

        /// <summary>
        /// Marks this as the builder BoardFactory falls back to when no other builder yields a
        /// board.
        /// </summary>
        public override bool IsDefault => true;

        public override Board BuildBoard(IDeviceDrive drive, IServer server)
        {
            UnknownBoard result;
            result = new UnknownBoard(m_parameters, drive);
            var channelInfo = ByChannelName(drive.Name);
            channelInfo.ChannelStatus = ChannelStatus.Connected;
            result.Channel = channelInfo;

            // Convert to the proper display formats
            channelInfo.DisplayFormatDecoder = new DisplayFormat.Decoders.NoDisplayFormatDecoder();
            channelInfo.DisplayFormatEncoder = new DisplayFormat.Encoders.NoDisplayFormatEncoder();

            ISoftwareInfo softwareInfo = null;

            string swOrBootVer;
            // Any exception while reading the version is swallowed and treated as no version, so
            // an unreadable device still yields a board.
            try
            {
                swOrBootVer = GetSoftwarePackageVersion(server, channelInfo);
            }
            catch
            {
                swOrBootVer = null;
            }

            // A version read as " 1.2 " is stored as "1.2"; a failed read stores an empty string.
            channelInfo.SoftwareVersion = swOrBootVer?.Trim() ?? string.Empty;

            // The lookup is skipped when no version was read; if it yields null, both types below
            // become the Unknown resource string.
            if (swOrBootVer != null)
                softwareInfo = SoftwareProvider.GetSoftware(channelInfo.SoftwareVersion);

            channelInfo.BoardType = softwareInfo?.BoardType ?? Resources.Strings.Unknown;
            channelInfo.DriveType = softwareInfo?.DriveType ?? Resources.Strings.Unknown;
            channelInfo.DongleId = ReadDongleId(server, channelInfo);
            return result;
        }

        /// <summary>
        /// Always false, so this builder is used only as the default.
        /// </summary>
        public override bool SupportsBoardCreation(IDeviceDrive drive, IServer server) => false;
    }
}
