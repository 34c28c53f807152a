/*
 * Collects the files under one device's drive directory and returns them as named streams for a
 * zip archive. Read builds a per-device prefix from channel and node, appends the subclass's
 * DriveInitialDirectory, and walks the server's listings recursively through DiscoverFiles,
 * descending into entries that end in a backslash. Each address found has the prefix stripped.
 * ConvertFileName then maps it to an entry name under OutputFolderName, and the drive file system
 * opens it. Subclasses supply both folder names and may narrow IsAcceptable to filter entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;

using Core.Interfaces;
using Core.Lib.Files;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;

namespace Core.Common
{
    internal abstract class DriveFilesReader : IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// Owned by this reader: Dispose(bool) disposes it and clears it.
        /// </summary>
        private IDriveFileSystem _driveFileSystem;

        private IFileNameGenerator _fileNameGenerator;
        private IFileSystem _fileSystem;
        private IServer _server;

        protected abstract string DriveInitialDirectory { get; }

        protected abstract string OutputFolderName { get; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DriveFilesReader(IServer server, IDriveFileSystem driveFileSystem, IFileSystem fileSystem,
            IFileNameGenerator fileNameGenerator)
        {
            _fileSystem = fileSystem;
            _fileNameGenerator = fileNameGenerator;

            _server = server;
            _driveFileSystem = driveFileSystem;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<ZipStream> Read(int channel, int node)
        {
            var res = new List<ZipStream>();

            // A negative channel or node returns an empty list without querying the server.
            if (channel < 0 || node < 0)
            {
                return res;
            }

            // The prefix is kept apart because every discovered address begins with it, and it is
            // stripped again below.
            var build = CreateInitialDirectoryAddress(channel, node);
            var initialDirectoryAddress = build + DriveInitialDirectory;

            // Concatenation never yields null, so this is true only when both the prefix and the
            // initial directory are empty.
            if (string.IsNullOrEmpty(initialDirectoryAddress))
            {
                return res;
            }

            var exisitedFilesAddresses = DiscoverFiles(initialDirectoryAddress);

            foreach (var exisitedFilesAddress in exisitedFilesAddresses)
            {
                // For example, with prefix "dev\" and initial directory "logs\", the address
                // "dev\logs\a\b.log" becomes "logs\a\b.log". The drive file system reads this path
                // together with channel and node.
                var exisitedFilesAddressNoHeadAddress =
                    RemoveAtBeginning(exisitedFilesAddress, build);
                if (!string.IsNullOrEmpty(exisitedFilesAddressNoHeadAddress))
                {
                    // Continuing the example, "logs\" is stripped and the entry name becomes
                    // OutputFolderName, separator, "a", separator, "b.log". An empty result skips
                    // the file.
                    var zipAddress =
                        ConvertFileName(exisitedFilesAddressNoHeadAddress);
                    if (!string.IsNullOrEmpty(zipAddress))
                    {
                        var stream =
                            _driveFileSystem.ReadFileAsStream(channel, node,
                                exisitedFilesAddressNoHeadAddress);
                        // Stream.Null marks a file that could not be opened. Streams that are kept
                        // are handed to the caller inside the ZipStream entries and are not
                        // disposed here.
                        if (stream != Stream.Null)
                        {
                            res.Add(new ZipStream
                            {
                                FileName = zipAddress,
                                Stream = stream
                            });
                        }
                    }
                }
            }

            return res;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal static string CreateInitialDirectoryAddress(int channel, int node)
        {
            // The localized format string receives channel and node as its arguments 0 and 1.
            return string.Format(Tag.Localize("Config.Folder.DeviceData"), channel, node);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal static bool IsFolder(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // In the server's listings, folders are marked by a trailing backslash.
            return value.EndsWith("\\", StringComparison.OrdinalIgnoreCase);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal static string RemoveAtBeginning(string value, string toRemove)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (string.IsNullOrEmpty(toRemove))
            {
                return value;
            }

            // The match ignores case, but the removal counts characters of toRemove. The remainder
            // therefore keeps the casing of value: "ABCdef" minus "abc" gives "def".
            if (!value.StartsWith(toRemove, StringComparison.OrdinalIgnoreCase))
            {
                return value;
            }

            return value.Remove(0, toRemove.Length);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal string ConvertFileName(string filePathAndName)
        {
            // A path that does not start with the initial directory passes through unchanged.
            var relativePath = RemoveAtBeginning(filePathAndName, DriveInitialDirectory);
            if (string.IsNullOrEmpty(relativePath))
            {
                return string.Empty;
            }

            var builder = new StringBuilder(OutputFolderName);
            builder.Append(_fileSystem.Path.DirectorySeparatorChar);

            var parent = _fileSystem.Path.GetDirectoryName(relativePath);
            // Splitting on both separators and dropping empty parts removes leading, trailing and
            // doubled separators. Each folder name is cleaned on its own, so the separators
            // appended below survive the cleaning.
            var path = parent?
                .Split(new[]
                {
                    _fileSystem.Path.DirectorySeparatorChar,
                    _fileSystem.Path.AltDirectorySeparatorChar
                })
                .Where(x => !string.IsNullOrEmpty(x));
            // A null parent adds no folder levels, so the file goes straight under
            // OutputFolderName.
            if (path != null)
            {
                foreach (var subPath in path)
                {
                    builder.Append(_fileNameGenerator.RemoveInvalidCharacters(subPath));
                    builder.Append(_fileSystem.Path.DirectorySeparatorChar);
                }
            }

            var name = _fileSystem.Path.GetFileName(relativePath);
            // A path ending in a separator has no file name, so it produces no entry.
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            builder.Append(_fileNameGenerator.RemoveInvalidCharacters(name));

            return builder.ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal List<string> DiscoverFiles(string directoryAddress)
        {
            List<string> result = new List<string>();

            // Only a string array counts as a listing; any other value, or an empty array, means
            // the directory has no entries.
            var exisitedFilesAddresses = _server.ReadValue(directoryAddress) as string[];
            if (exisitedFilesAddresses == null || exisitedFilesAddresses.Length == 0)
            {
                return result;
            }

            foreach (var loggerFileAddress in exisitedFilesAddresses)
            {
                if (!IsAcceptable(loggerFileAddress))
                {
                    continue;
                }

                // Entries are names relative to the directory. Because folder names end in a
                // backslash, the concatenation is itself a directory address that the recursion
                // can list.
                var newAddress = directoryAddress + loggerFileAddress;
                if (IsFolder(loggerFileAddress))
                {
                    // Recursion depth follows the folder nesting. Files from subfolders are added
                    // in the same order the listing gives.
                    var discoveredFiles = DiscoverFiles(newAddress);
                    if (discoveredFiles != null)
                    {
                        result.AddRange(discoveredFiles);
                    }

                    continue;
                }

                result.Add(newAddress);
            }

            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal virtual bool IsAcceptable(string value)
        {
            // "Crash", with or without a trailing backslash, is rejected at every level. The
            // comparison is ordinal and case-sensitive.
            if (string.Equals(value, "Crash\\"))
            {
                return false;
            }

            if (string.Equals(value, "Crash"))
            {
                return false;
            }

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_driveFileSystem != null)
                {
                    _driveFileSystem.Dispose();
                    _driveFileSystem = null;
                }

                _fileSystem = null;
                _server = null;
            }

            _disposed = true;
        }
    }
}
