/*
 * Reads a flash script stream line by line and, for each supported placeholder found, stores the
 * text that follows it on that line under the placeholder's mapped data file name. Initialize
 * rebuilds the mapping on every call and stops reading once each placeholder has a value.
 * GetDataFileName then looks up by that data file name and returns null when nothing was found.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Concrete implementation of the <see cref="IFlashScriptMapper"/> interface
    /// </summary>
    internal class FlashScriptMapper : IFlashScriptMapper
    {
        private readonly Dictionary<string, string> _supportedFilenames;
        private readonly ICustomLogger _logger;
        private Dictionary<string, string> _mappingDictionary;

        public FlashScriptMapper(ICustomLogger logger)
        {
            _supportedFilenames = new Dictionary<string, string>
            {
                { "%(FILENAME1)", "flashdata.bin" },
                { "%(FILENAME2)", "flashdata2.bin" },
                { "%(FILENAME3)", "flashdata3.bin" },
                { "%(KEEPALIVE_FILENAME)", "KeepAlive.bin" },
                { "%(JUMPADD)", "8000008" }
            };

            _mappingDictionary = new Dictionary<string, string>();
            _logger = logger;
        }

        /// <summary>
        /// Entries are only added under the five fixed values, so equal counts mean each
        /// placeholder was matched at least once.
        /// </summary>
        public bool IsInitialized => _mappingDictionary.Count == _supportedFilenames.Count;

        public string GetDataFileName(string fsoFileName)
        {
            return _mappingDictionary.ContainsKey(fsoFileName) ? _mappingDictionary[fsoFileName] : null;
        }

        public void Initialize(Stream flashScriptFileContent)
        {
            _mappingDictionary = new Dictionary<string, string>();

            // The mapping is left empty here, so IsInitialized reports false.
            if (flashScriptFileContent == Stream.Null || flashScriptFileContent == null)
            {
                _logger.Error("There is no valid flash script to be read on input.");
                return;
            }

            // Rewinding includes content the caller already read, and requires a seekable stream.
            flashScriptFileContent.Position = 0;
            // Disposing the reader also closes the caller's stream.
            using (StreamReader sr = new StreamReader(flashScriptFileContent))
            {
                string row = null;
                while ((row = sr.ReadLine()) != null)
                {
                    if (IsInitialized)
                        break;

                    ReadRow(row);
                }
            }
        }

        private void ReadRow(string e)
        {
            // If the row is empty, continues to next row
            if (string.IsNullOrWhiteSpace(e))
                return;

            foreach (var filetouse in _supportedFilenames)
            {
                int pos = e.IndexOf(filetouse.Key, StringComparison.OrdinalIgnoreCase);

                if (pos == -1)
                    continue;

                // For example, the row "load %(filename1) fw_a.hex" matches case-insensitively and
                // stores "fw_a.hex" under "flashdata.bin". A later match overwrites it.
                _mappingDictionary[filetouse.Value] = e.Substring(pos + filetouse.Key.Length)?.Trim() ?? string.Empty;
            }
        }
    }
}
