using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;
using IniParser.Model.Formatting;
using Core.Lib.Interface;

namespace Core.Lib.IniParsing
{
    /// <summary>
    /// Provides custom parsing of .ini files.
    /// </summary>
    /// <remarks>
    /// Important note: if your version of the parsing library comes with its own version of
    /// FileIniDataParser then disregard this class.  Simply switch back to using their version
    /// since that class is tried and tested.
    /// </remarks>
    internal partial class CustomFileIniDataParser : FileIniDataParser
    {
        /// <summary>
        /// Writes a .ini file.
        /// </summary>
        /// <param name="filePath">The file path to write to.</param>
        /// <param name="parsedData">The data to write.</param>
        /// <param name="formatter">Modifies the format of output.</param>
        /// <param name="fileEncoding">The file encoding.</param>
        public void WriteFile(string filePath, IniData parsedData, IIniDataFormatter formatter, Encoding fileEncoding)
        {
            // Each invalid argument logs a warning and returns before the file is opened, so an
            // existing file is left untouched.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                logger.Warn("Attempt was made to save to an empty file path");
                return;
            }

            if (parsedData == null)
            {
                logger.Warn("Atempt was made to write null Ini data");
                return;
            }

            if (fileEncoding == null)
            {
                logger.Warn("Attempt was made to write with a null file encoding");
                return;
            }

            // FileMode.Create truncates an existing file. Going through fileSystem lets tests swap
            // in a fake file system.
            Stream stream = fileSystem.File.Open(filePath, FileMode.Create, FileAccess.Write);
            try
            {
                // Disposing the writer also closes the stream. The finally block disposes it
                // again, which still covers an exception thrown while the writer is being
                // constructed.
                using (StreamWriter file = new StreamWriter(stream, fileEncoding))
                {
                    // A null formatter is allowed and falls back to the base class's default
                    // formatting.
                    if (formatter != null)
                        WriteData(file, parsedData, formatter);
                    else
                        WriteData(file, parsedData);
                }
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
        }
    }
}
