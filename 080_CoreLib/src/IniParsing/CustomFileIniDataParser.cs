namespace Core.Lib.IniParsing
{
    using System.IO;
    using System.IO.Abstractions;
    using Core.Lib.Interface;
    using IniParser;
    using IniParser.Model;
    using IniParser.Model.Formatting;
    using IniParser.Parser;

    /// <summary>
    /// An INI file parser for reading and writing data into a INI file.
    /// </summary>
    internal partial class CustomFileIniDataParser : FileIniDataParser
    {
        private readonly IFileSystem fileSystem;
        private readonly ICustomLogger Logger;

        public CustomFileIniDataParser(IFileSystem fileSystem, IniDataParser parser, ICustomLogger logger)
            : base(parser)
        {
            this.fileSystem = fileSystem;
            Logger = logger;
        }

        /// <summary>
        /// Write formatted data.
        /// </summary>
        /// <param name="filePath">A file path to an INI file.</param>
        /// <param name="parsedData">Contains INI file samples and INI file configurations.</param>
        /// <param name="formatter">The INI file formatter.</param>
        /// <param name="fileEncoding">The INI file encoding.</param>
        public void WriteFile(string filePath, IniData parsedData, IIniDataFormatter formatter, System.Text.Encoding fileEncoding)
        {
            // Each guard returns without writing or throwing, so a bad argument leaves any
            // existing file untouched and only logs a warning.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                Logger.Warn("IniFile path is null or empty, saving is not possible.");
                return;
            }

            if (parsedData == null)
            {
                Logger.Warn("IniData is null, saving is not possible.");
                return;
            }

            if (fileEncoding == null)
            {
                Logger.Warn("IniFile encoding is null, saving is not possible.");
                return;
            }

            // FileMode.Create truncates an existing file, so the whole INI content is rewritten
            // rather than appended.
            using (Stream fileStream = fileSystem.File.Open(filePath, FileMode.Create, FileAccess.Write))
            {
                // Disposing the writer flushes it before the outer using closes the stream.
                using (StreamWriter outStreamWriter = new StreamWriter(fileStream, fileEncoding))
                {
                    // A null formatter is allowed and falls back to the parser's default
                    // formatting.
                    if (formatter != null)
                    {
                        WriteData(outStreamWriter, parsedData, formatter);
                    }
                    else
                    {
                        WriteData(outStreamWriter, parsedData);
                    }
                }
            }
        }
    }
}
