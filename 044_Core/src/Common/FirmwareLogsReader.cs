/*
 * Narrows the drive reader to firmware log files and places them under the localized firmware logs
 * folder. Folders are still descended, but only files whose names end in ".log", in any letter
 * case, are collected. Everything else about discovery, renaming and reading is inherited.
 */
using System.Text.RegularExpressions;

using Core.Interfaces;
using Core.Lib.Files;
using Core.Lib.Interface;

namespace Core.Common
{
    internal class FirmwareLogsReader : DriveFilesReader, IFirmwareLogsReader
    {
        private Regex _firmwareLoggerAddress;

        public FirmwareLogsReader(IServer server, IDriveFileSystem driveFileSystem, System.IO.Abstractions.IFileSystem fileSystem,
            IFileNameGenerator fileNameGenerator)
            : base(server, driveFileSystem, fileSystem, fileNameGenerator)
        {
            // The firmware's log files.
            _firmwareLoggerAddress = new Regex(@"\.log$", RegexOptions.IgnoreCase);
        }

        protected override string DriveInitialDirectory
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get => Tag.Localize("Config.Folder.DeviceData.DriveInitial");
        }

        protected override string OutputFolderName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get => Tag.Localize("Config.Folder.FirmwareLogs");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal override bool IsAcceptable(string value)
        {
            // The base check runs first, so empty and Crash entries are rejected before a Crash
            // folder could be descended.
            if (!base.IsAcceptable(value))
            {
                return false;
            }

            // Folders must pass this filter, or DiscoverFiles would not recurse and only top-level
            // logs would be found.
            if (IsFolder(value))
            {
                return true;
            }

            return _firmwareLoggerAddress.IsMatch(value);
        }
    }
}
