/*
 * Reads firmware version information from one of three sources: a connected drive through the
 * server, a firmware package, or a standalone version file. Each source's bytes, stream or path
 * goes to the same injected version-file parser. Each public method wraps the outcome in a
 * CyvefenFirmwareVersionCheckResult carrying a success flag, a localized message and, only on
 * success, the parsed data. Drive and version-file failures are logged and turned into the same
 * "not fetched" translation instead of being thrown. The package path has no catch around its
 * reader and parser calls.
 */
namespace FirmwareManager.CYVEFEN
{
    using System;
    using System.IO;
    using System.IO.Abstractions;
    using System.Runtime.CompilerServices;

    using Core.Lib.Interface;

    internal class CyvefenFirmwareVersionProvider : ICyvefenFirmwareVersionProvider
    {
        private readonly IFileSystem m_FileSystem;
        private readonly ICyvefenFirmwareUploaderConstraints m_Constraints;
        private readonly ICyvefenPackageReader m_FirmwarePackageReader;
        private readonly ICyvefenVersionInformationFileParser m_VersionFileParser;
        private readonly ILocalizationProvider m_LocalizationProvider;
        private readonly ICustomLogger m_Logger;
        private readonly IServer m_Server;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CyvefenFirmwareVersionProvider(ICustomLogger logger, ILocalizationProvider localizationProvider, IFileSystem fileSystem, IServer server, ICyvefenVersionInformationFileParser cyvefenVersFileParser, ICyvefenPackageReader cyvefenPackageReader, ICyvefenFirmwareUploaderConstraints cyvefenConstraints)
        {
            this.m_Logger = logger;
            this.m_LocalizationProvider = localizationProvider;
            this.m_VersionFileParser = cyvefenVersFileParser;
            this.m_Constraints = cyvefenConstraints;
            this.m_FirmwarePackageReader = cyvefenPackageReader;
            this.m_FileSystem = fileSystem;
            this.m_Server = server;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CyvefenFirmwareVersionCheckResult FetchVersionInfoData(IDrive drive)
        {
            // Null, disconnected or unauthenticated drives fail before the server is touched. The
            // short-circuit keeps drive.IsConnected from being read when drive is null.
            if (drive == null || !drive.IsConnected || !drive.IsUserAuthenticated)
            {
                this.m_Logger.Warn("Drive \"Ping\" failed!");

                return new CyvefenFirmwareVersionCheckResult(false, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-not-fetch"));
            }

            try
            {
                byte[] fileBytes = null;

                if (this.m_Server.ReadFile(drive.Channel, drive.DriveNode, this.m_Constraints.DriveName, this.m_Constraints.FileType, "00.00.00.00", ref fileBytes) != 0 || fileBytes == null)
                {
                    return this.GetErrorFirmwareInfo(drive);
                }

                // An empty buffer is rejected here, so the parser only ever receives at least one
                // byte.
                if (fileBytes.Length == 0)
                {
                    return this.GetErrorFirmwareInfo(drive);
                }

                CyvefenVersInfoData fileContent = this.m_VersionFileParser.ParseFile(fileBytes);

                if (fileContent != null)
                {
                    return new CyvefenFirmwareVersionCheckResult(true, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-fetched"), fileContent);
                }

                // A parse that returns null falls out of the try to the generic failure at the
                // end. This path logs the drive identifier directly rather than through
                // GetErrorFirmwareInfo.
                this.m_Logger.Warn("Parsed version file and got no data: " + GetDriveIdentifier(drive));
            }
            catch (Exception ex)
            {
                // Building the error result writes its own warning before the exception text is
                // logged, so each caught exception produces two log entries.
                CyvefenFirmwareVersionCheckResult errorResult = this.GetErrorFirmwareInfo(drive);
                this.m_Logger.Error(ex.ToString());

                return errorResult;
            }

            return new CyvefenFirmwareVersionCheckResult(false, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-not-fetch"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CyvefenFirmwareVersionCheckResult FetchVersionInfoData(string firmwarePackagePath)
        {
            Stream content;

            // Initialize must run before IsInitialized and GetContent are used. An uninitialized
            // reader returns the failure result without any log entry.
            this.m_FirmwarePackageReader.Initialize(firmwarePackagePath);

            if (this.m_FirmwarePackageReader.IsInitialized)
            {
                content = this.m_FirmwarePackageReader.GetContent("00.00.00.00");

                // Missing content is signalled by the Stream.Null instance, compared by reference,
                // not by a null return.
                if (content == Stream.Null)
                {
                    this.m_Logger.Warn("Version file content not found in firmware package!");

                    return new CyvefenFirmwareVersionCheckResult(false, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-not-fetch"));
                }
            }
            else
            {
                return new CyvefenFirmwareVersionCheckResult(false, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-not-fetch"));
            }

            // content is always assigned here because the else branch returns. The stream is
            // handed to the parser and not disposed in this method.
            CyvefenVersInfoData fileContent = this.m_VersionFileParser.ParseFile(content);

            if (fileContent != null)
            {
                return new CyvefenFirmwareVersionCheckResult(true, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-fetched"), fileContent);
            }

            this.m_Logger.Warn("Parsed version file and got no data: " + firmwarePackagePath);

            return new CyvefenFirmwareVersionCheckResult(false, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-not-fetch"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CyvefenFirmwareVersionCheckResult FetchVersionInfoDataFromVersionFile(string versionFilePath)
        {
            // Empty and whitespace-only paths are rejected the same way as null, even though the
            // log text mentions only null.
            if (string.IsNullOrWhiteSpace(versionFilePath))
            {
                this.m_Logger.Warn("\"versionFilePath\" is null, skipping fetch!");

                return new CyvefenFirmwareVersionCheckResult(false, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-not-fetch"));
            }

            // Existence is checked through the injected IFileSystem rather than System.IO.File.
            // The parser then receives the path itself and not the file's bytes.
            if (this.m_FileSystem.File.Exists(versionFilePath))
            {
                CyvefenVersInfoData fileContent = this.m_VersionFileParser.ParseFile(versionFilePath);

                if (fileContent != null)
                {
                    return new CyvefenFirmwareVersionCheckResult(true, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-fetched"), fileContent);
                }

                this.m_Logger.Warn("Parsed version file and got no data: " + versionFilePath);
            }
            else
            {
                this.m_Logger.Warn("The file doesn't exist in the file system: \"" + versionFilePath + "\"");
            }

            return new CyvefenFirmwareVersionCheckResult(false, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-not-fetch"));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetDriveIdentifier(object e)
        {
            if (e == null)
            {
                return string.Empty;
            }

            // For a drive on channel 1, node 3 named Axis gives "Channel: 1, DN: 3, Name: Axis".
            return string.Format("Channel: {0}, DN: {1}, Name: {2}", ((IBaseDrive)e).Channel, ((IBaseDrive)e).DriveNode, ((IBaseDrive)e).Name);
        }

        /// <summary>
        /// Shared failure path for the drive-based fetch: it logs the drive identifier and returns
        /// the standard failure result with no version data attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CyvefenFirmwareVersionCheckResult GetErrorFirmwareInfo(IDrive drive)
        {
            this.m_Logger.Warn("Version fetch failed: " + GetDriveIdentifier(drive));

            return new CyvefenFirmwareVersionCheckResult(false, this.m_LocalizationProvider.GetTranslation("common-msg-version-firmware-version-not-fetch"));
        }
    }
}
