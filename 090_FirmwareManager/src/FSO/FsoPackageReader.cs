/*
 * Loads a firmware package into memory as a list of archive entries. It first tries the file as a
 * plain archive, and if that yields nothing, it decrypts the file with a configured key and then
 * decompresses it. After loading, the flash script entry is read through GetContent and passed to
 * the flash script mapper. Initialization counts as successful only when the mapper reports that
 * it is initialized. GetContent maps an FSO file name to an entry, decrypts that entry with a
 * second key, and returns Stream.Null instead of failing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Core.Interfaces;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using Core.Lib.Streams;

namespace FirmwareManager.FSO
{
    /// <summary>
    ///   Provides the ability to read firmware data which is compatible with fso
    /// </summary>
    internal class FsoPackageReader : IFsoPackageReader
    {
        private const string flashScriptName = "flash.cmd";
        /// <summary>
        /// These are the names of configuration settings looked up through the settings provider,
        /// not the key values themselves.
        /// </summary>
        private const string fsoContentKey = "FsoContentKey";
        private const string fsoSecretKey = "FsoSecretKey";
        private readonly ICompressor compressor;
        private readonly IFileSystem fileSystem;
        private readonly IFlashScriptMapper flashScriptParser;
        private readonly ICustomLogger logger;
        private readonly IConfigurationSettingsProvider settingsProvider;
        private readonly IStreamConverter streamConverter;
        private readonly IStreamProtection streamProtection;

        private bool disposedValue;
        /// <summary>
        /// The reader owns these entry streams; Clear disposes them before the list is replaced or
        /// released.
        /// </summary>
        private List<ZipStream> fsoFirmwareFiles = new List<ZipStream>();

        public FsoPackageReader(
            ICompressor compressor,
            IFileSystem fileSystem,
            IFlashScriptMapper flashScriptParser,
            IConfigurationSettingsProvider settingsProvider,
            IStreamProtection streamProtection,
            IStreamConverter streamConverter,
            ICustomLogger logger)
        {
            this.streamConverter = streamConverter;
            this.streamProtection = streamProtection;
            this.settingsProvider = settingsProvider;
            this.flashScriptParser = flashScriptParser;
            this.compressor = compressor;
            this.fileSystem = fileSystem;
            this.logger = logger;
        }

        public string FirmwarePackageName { get; private set; }

        public bool IsInitialized { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public Stream GetContent(string fsoFileName)
        {
            // The mapper can turn an FSO name into a data file name. When it returns null, the
            // requested name is used as it is.
            var fileName = flashScriptParser.GetDataFileName(fsoFileName) ?? fsoFileName;

            // The match is on the end of the entry path and ignores case, so "CPU1FIRM.bin" finds
            // an entry such as "firmware/cpu1firm.bin". The first matching entry wins.
            var foundFile = fsoFirmwareFiles.FirstOrDefault(x => x.FileName.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
            if (foundFile?.Stream == null)
            {
                return Stream.Null;
            }

            try
            {
                // The entry is copied into a memory stream and decrypted with the content key. A
                // null result or any exception becomes Stream.Null, so callers never get null.
                return streamProtection.Decrypt(streamConverter.ToMemoryStream(foundFile.Stream), settingsProvider[fsoContentKey]) ?? Stream.Null;
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
                return Stream.Null;
            }
        }

        public void Initialize(string firmwarePath)
        {
            // Clearing first means a failed call leaves no entries from an earlier package and
            // leaves IsInitialized false.
            Clear();

            if (string.IsNullOrWhiteSpace(firmwarePath))
            {
                logger.Warn("Unable to FetchVersInfoData - package path was null or empty.");
                return;
            }

            if (!fileSystem.File.Exists(firmwarePath))
            {
                logger.Warn($"Unable to FetchVersInfoData - {firmwarePath} doesn't exist.");
                return;
            }

            FirmwarePackageName = firmwarePath;
            fsoFirmwareFiles = ReadFilesContents();

            // The flash script is found by the same suffix lookup. If it is missing, the mapper
            // gets Stream.Null, and IsInitialized then depends on how the mapper handles that.
            flashScriptParser.Initialize(GetContent(flashScriptName));

            IsInitialized = flashScriptParser.IsInitialized;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Clear();
                }

                disposedValue = true;
            }
        }

        private void Clear()
        {
            FirmwarePackageName = string.Empty;
            IsInitialized = false;
            if (fsoFirmwareFiles == null)
            {
                return;
            }

            // Each entry stream is disposed before the list is emptied, so memory held by the
            // previous package is released.
            fsoFirmwareFiles.ForEach(x => x.Dispose());
            fsoFirmwareFiles.Clear();
        }

        private List<ZipStream> ReadFilesContents()
        {
            try
            {
                // The package is tried first as an unencrypted archive. It is decrypted only when
                // this returns null or no entries.
                var firmwareFiles = compressor.Decompress(FirmwarePackageName, false);

                if (firmwareFiles != null && firmwareFiles.Count > 0)
                {
                    return firmwareFiles;
                }

                using (var firmwareFileStream = fileSystem.File.Open(FirmwarePackageName, FileMode.Open, FileAccess.Read))
                {
                    var memoryStream = streamProtection.Decrypt(firmwareFileStream, settingsProvider[fsoSecretKey]);
                    // If decryption yields null, an empty list is returned. Then no content is
                    // found and initialization depends on the mapper alone.
                    return memoryStream == null? new List<ZipStream>() : compressor.Decompress(memoryStream, false);
                }
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
                // Any failure while reading gives an empty list, so Initialize goes on and
                // GetContent returns Stream.Null for every name.
                return new List<ZipStream>();
            }
        }
    }
}
