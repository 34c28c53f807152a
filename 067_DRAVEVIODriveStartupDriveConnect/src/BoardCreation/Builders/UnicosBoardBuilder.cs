/*
 * Builds a board for drives on the Unicos platform and fills in the channel information that
 * describes that board. SupportsBoardCreation first checks that the configured platform is Unicos
 * and that the device is supported. BuildBoard then wraps the drive, sets status and
 * display-format codecs on its channel, and obtains a software version through the base class. It
 * uses that version to look up board and drive types and finally reads a dongle id.
 * ReadSoftwarePackageVersion decodes version parameters with the channel's decoder, so the decoder
 * has to be assigned before any version read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Interface;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Boards;
using DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Decoders;
using DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Encoders;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Builders
{
    /// <summary>
    ///     Class responsible for building a main control board.
    /// </summary>
    public class UnicosBoardBuilder : BoardBuilder
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="UnicosBoardBuilder"/> class.
        /// </summary>
        /// <param name="boardParameters">
        ///     Board parameters.
        /// </param>
        /// <param name="softwareProvider">
        ///     Software provider.
        /// </param>
        /// <param name="loggerManager">
        ///     Logger manager.
        /// </param>
        /// <param name="driveStatusTranslator">
        ///     Drive status translator.
        /// </param>
        public UnicosBoardBuilder(
            DriveParametersContainer boardParameters,
            ISoftwareInfoProvider softwareProvider,
            IDSLoggerManager loggerManager,
            IDriveStatusTranslator driveStatusTranslator)
            : base(boardParameters, softwareProvider, BoardPlatformType.Unicos, loggerManager, driveStatusTranslator)
        {
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public override Board BuildBoard(IDeviceDrive drive, IServer server)
        {
            UnicosBoard board = new UnicosBoard(m_parameters, drive);
            ChannelInfo channelInfo = ByChannelName(drive.Name);
            board.Channel = channelInfo;
            // When the board has no drive, the status word falls back to 0.
            channelInfo.Status = (int)(board.Drive?.GetDriveStatusWord() ?? 0);
            channelInfo.ChannelStatus = DriveStatusTranslator.Translate(board.Drive);
            // The decoder is assigned here, before the version is fetched, because version
            // decoding reads channel.DisplayFormatDecoder.
            channelInfo.DisplayFormatDecoder = new DisplayFormatDecoder();
            channelInfo.DisplayFormatEncoder = new DisplayFormatEncoder();
            string softwarePackageVersion = null;
            // Any exception from the version read is treated the same as having no version.
            try
            {
                softwarePackageVersion = GetSoftwarePackageVersion(server, channelInfo);
            }
            catch
            {
                softwarePackageVersion = null;
            }
            // With no version, no board is built, and the null return tells the caller that
            // nothing was created for this drive.
            if (softwarePackageVersion == null)
            {
                m_loggerManager.LogInformation("BuildDriveSpecificBoard with OPC Server Drive: " + drive.Name);
                return null;
            }

            // Surrounding whitespace is removed before the version is stored and used as the
            // software lookup key.
            channelInfo.SoftwareVersion = softwarePackageVersion.Trim();
            try
            {
                ISoftwareInfo si = (ISoftwareInfo) SoftwareProvider.GetSoftware(channelInfo.SoftwareVersion);
                // A lookup that returns null aborts the build, but a lookup that throws keeps the
                // board and records placeholder types instead.
                if (si != null)
                {
                    channelInfo.BoardType = si.BoardType;
                    channelInfo.DriveType = si.DriveType;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                channelInfo.BoardType = "Unkown";
                channelInfo.DriveType = "Unkown";
            }

            channelInfo.DongleId = ReadDongleId(server, channelInfo);
            return board;
        }

        /// <inheritdoc />
        public override bool SupportsBoardCreation(IDeviceDrive drive, IServer server)
        {
            // Only a builder configured for the Unicos platform accepts any drive.
            if (m_parameters.BoardPlatform != BoardPlatformType.Unicos)
            {
                return false;
            }

            return IsDeviceSupported(drive.Name, drive, BoardPlatformType.Unicos.ToString());
        }

        protected override string ReadSoftwarePackageVersion(IServer server, ChannelInfo channel)
        {
            // The separator starts empty so that the first decoded version has no leading newline;
            // it becomes "\n" once text has been appended.
            StringBuilder result = new StringBuilder();
            string separator = string.Empty;
            using (IEnumerator<ParameterAddress> versionParameterEnumerator = m_parameters.SwPackageVersion.GetEnumerator())
            {
                while (versionParameterEnumerator.MoveNext())
                {
                    OpcAddress versionAddress = (OpcAddress) versionParameterEnumerator.Current.ToOpcParameterFormat(channel);
                    object versionRaw = ReadInternal(server, versionAddress);
                    // Addresses that return no value are skipped, so only readable versions take
                    // part.
                    if (versionRaw == null)
                    {
                        continue;
                    }

                    result.Append(separator);
                    // The license is read from the version address with the FdLicense suffix, and
                    // any value that is not a uint skips this entry.
                    uint? license = ReadInternal(server, (OpcAddress) versionAddress.Suffix(Constants.FdLicense)) as uint?;
                    if (!license.HasValue)
                    {
                        continue;
                    }

                    // The license value is used as the display format, with CubeStatus decoded as
                    // Custom.
                    DisplayFormatEnum displayFormat = (DisplayFormatEnum)license.Value;
                    if (displayFormat == DisplayFormatEnum.CubeStatus)
                    {
                        displayFormat = DisplayFormatEnum.Custom;
                    }

                    // The display unit combines the raw value's runtime type with the chosen
                    // format, and the decoded result is cast to string.
                    DisplayUnit displayUnit = new DisplayUnit(versionRaw.GetType(), displayFormat);
                    string versionText = (string)channel.DisplayFormatDecoder.Decode(displayUnit, versionRaw);
                    result.Append(versionText);
                    separator = "\n";
                }
            }

            // For example, if the first address reads null and the second decodes to text, the
            // result is that text alone; if nothing was appended, null is returned instead of an
            // empty string.
            if (result.Length <= 0)
            {
                return null;
            }

            return result.ToString();
        }

        #endregion
    }
}
