/*
 * Produces an FsoFirmwareVersionCheckResult from FSO_VERS.dat version data taken from one of three
 * sources: a connected, authenticated drive read through the server, a firmware package opened
 * with the package reader, or a version file on disk. Each path hands the raw content to the
 * shared version-file parser. Any failure becomes a result with false and the localized failure
 * text, while success carries the parsed data and the localized success text. Known failures are
 * logged as warnings and returned as a result, not raised to the caller.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    internal class FsoFirmwareVersionProvider : IFsoFirmwareVersionProvider
    {
        /// <summary>
        /// Localization key for the failure message used by every failing branch in this class.
        /// </summary>
        private const string FailedTranslationXpath = "/FirmwareManager/FSO/FirmwareVersionCheckingFailed";

        private readonly IFileSystem fileSystem;

        private readonly IFsoFirmwareUploaderConstraints fsoConstraints;

        private readonly IFsoPackageReader fsoPackageReader;

        private readonly IFsoVersionInformationFileParser fsoVersFileParser;

        private readonly ILocalizationProvider localizationProvider;

        private readonly ICustomLogger logger;

        private readonly IServer server;

        /// <summary>
        /// Dependencies are only stored here; no reading happens until one of the fetch methods is
        /// called.
        /// </summary>
        public FsoFirmwareVersionProvider(
            ICustomLogger logger,
            ILocalizationProvider localizationProvider,
            IFileSystem fileSystem,
            IServer server,
            IFsoVersionInformationFileParser fsoVersFileParser,
            IFsoPackageReader fsoPackageReader,
            IFsoFirmwareUploaderConstraints fsoConstraints)
        {
            this.localizationProvider = localizationProvider;
            this.fileSystem = fileSystem;
            this.server = server;
            this.fsoVersFileParser = fsoVersFileParser;
            this.fsoPackageReader = fsoPackageReader;
            this.fsoConstraints = fsoConstraints;
            this.logger = logger;
        }

        public FsoFirmwareVersionCheckResult FetchVersionInfoData(IUiDrive drive)
        {
            // A drive that is missing, disconnected or not user-authenticated is rejected before
            // any server call, with the standard failure result.
            if (drive == null || !drive.IsConnected || !drive.IsUserAuthenticated)
            {
                logger.Warn("Unable to FetchVersInfoData - drive was null.");
                return new FsoFirmwareVersionCheckResult(
                    false,
                    localizationProvider.GetTranslation(FailedTranslationXpath));
            }

            try
            {
                // Reads FSO_VERS.dat from the drive name and file type given by the FSO
                // constraints; the return code reports the outcome and the bytes come back through
                // the out parameter.
                var result = server.ReadFile(
                    drive.Channel,
                    drive.DriveNode,
                    fsoConstraints.DriveName,
                    fsoConstraints.FileType,
                    "FSO_VERS.dat",
                    out var fileContent);

                // Any non-zero return code from the server is treated as a read failure.
                if (result != 0)
                {
                    return LogWarningAndReturnFailureResult(drive);
                }
                // A missing or empty buffer is also a read failure; the parser itself still
                // rejects content shorter than its fixed record length.
                if (fileContent == null || fileContent.Length == 0)
                {
                    return LogWarningAndReturnFailureResult(drive);
                }

                // The byte-array overload returns null on null or short input instead of throwing,
                // which leads to the parse-failure branch.
                var data = fsoVersFileParser.ParseFile(fileContent);
                if (data == null)
                {
                    logger.Warn($"Error while parsing file 'FSO_VERS.dat' from drive {GetDriveAddressAndName(drive)}");
                    return new FsoFirmwareVersionCheckResult(
                        false,
                        localizationProvider.GetTranslation(FailedTranslationXpath));
                }

                return new FsoFirmwareVersionCheckResult(
                    true,
                    localizationProvider.GetTranslation("/FirmwareManager/FSO/FirmwareVersionCheckingSuccess"),
                    data);
            }
            catch (Exception e)
            {
                // The failure result is built first, so the warning naming the drive is logged
                // before the full exception text is logged as an error.
                var emptyResult = LogWarningAndReturnFailureResult(drive);
                logger.Error(e.ToString());
                return emptyResult;
            }
        }

        /// <summary>
        /// The reader is initialized with the package path first, and its IsInitialized flag then
        /// decides whether the package could be opened at all.
        /// </summary>
        public FsoFirmwareVersionCheckResult FetchVersionInfoData(string firmwarePackagePath)
        {
            fsoPackageReader.Initialize(firmwarePackagePath);
            if (!fsoPackageReader.IsInitialized)
            {
                return new FsoFirmwareVersionCheckResult(
                    false,
                    localizationProvider.GetTranslation(FailedTranslationXpath));
            }

            var file = fsoPackageReader.GetContent("FSO_VERS.dat");
            // Stream.Null is compared by reference, so only the shared empty stream counts as a
            // missing entry; any other empty stream passes this check and is rejected later by the
            // parser's length check.
            if (file == Stream.Null)
            {
                logger.Warn("Unable to read FSO_VERS.dat");
                return new FsoFirmwareVersionCheckResult(
                    false,
                    localizationProvider.GetTranslation(FailedTranslationXpath));
            }

            // The stream overload reads the record from the start of this stream and closes it
            // through its BinaryReader.
            var data = fsoVersFileParser.ParseFile(file);
            if (data == null)
            {
                logger.Warn($"Error while parsing file 'FSO_VERS.dat' from {firmwarePackagePath}");
                return new FsoFirmwareVersionCheckResult(
                    false,
                    localizationProvider.GetTranslation(FailedTranslationXpath));
            }

            return new FsoFirmwareVersionCheckResult(
                true,
                localizationProvider.GetTranslation("/FirmwareManager/FSO/FirmwareVersionCheckingSuccess"),
                data);
        }

        public FsoFirmwareVersionCheckResult FetchVersionInfoDataFromVersionFile(string versionFilePath)
        {
            // Blank paths and paths that the file-system abstraction reports as absent both fail
            // early with a warning, before the parser is called.
            if (string.IsNullOrWhiteSpace(versionFilePath))
            {
                logger.Warn("Unable to FetchVersInfoData - version file path was null or empty.");
                return new FsoFirmwareVersionCheckResult(
                    false,
                    localizationProvider.GetTranslation(FailedTranslationXpath));
            }

            if (!fileSystem.File.Exists(versionFilePath))
            {
                logger.Warn($"Unable to FetchVersInfoData - {versionFilePath} doesn't exist.");
                return new FsoFirmwareVersionCheckResult(
                    false,
                    localizationProvider.GetTranslation(FailedTranslationXpath));
            }

            // The path overload opens the file itself and returns null on any I/O or format error.
            var data = fsoVersFileParser.ParseFile(versionFilePath);
            if (data == null)
            {
                logger.Warn($"Error while parsing file 'FSO_VERS.dat' from {versionFilePath}");
                return new FsoFirmwareVersionCheckResult(
                    false,
                    localizationProvider.GetTranslation(FailedTranslationXpath));
            }

            return new FsoFirmwareVersionCheckResult(
                true,
                localizationProvider.GetTranslation("/FirmwareManager/FSO/FirmwareVersionCheckingSuccess"),
                data);
        }

        /// <summary>
        /// Builds the drive label used in log messages: for example, channel 1, node 3 and name "X"
        /// give "{1}{3} X", because the tripled braces emit literal braces around each value. A
        /// null drive gives an empty string.
        /// </summary>
        private static string GetDriveAddressAndName(IUiDrive drive)
        {
            if (drive == null)
            {
                return string.Empty;
            }

            return $"{{{drive.Channel}}}{{{drive.DriveNode}}} {drive.Name}";
        }

        /// <summary>
        /// Shared failure path for drive reads: it logs which drive could not supply FSO_VERS.dat
        /// and returns the localized failure result.
        /// </summary>
        private FsoFirmwareVersionCheckResult LogWarningAndReturnFailureResult(IUiDrive drive)
        {
            logger.Warn($"Error while reading file 'FSO_VERS.dat' from drive {GetDriveAddressAndName(drive)}");
            return new FsoFirmwareVersionCheckResult(
                false,
                localizationProvider.GetTranslation(FailedTranslationXpath));
        }
    }
}
