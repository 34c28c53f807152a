using IniParser;
using IniParser.Model.Configuration;
using IniParser.Model.Formatting;
using System.IO;
using System.IO.Abstractions;
using System.Text;

namespace Core.Lib.IniParsing
{
    /// <summary>
    /// This class overrides the writing capability of the base parser FileIniDataParser
    /// We want the INI file to be encoded in UTF-8 by default.
    /// Base parser encodes it in ASCII.
    /// Hence we override the WriteFile function and pass this encoding information.
    /// </summary>
    internal partial class CustomFileIniDataParser : FileIniDataParser
    {
        /// <summary>
        /// Overriden function for file writing.
        /// UTF-8 encoding is hardcoded here
        /// </summary>
        /// <param name="filePath">Path to the File to be written</param>
        /// <param name="parsedData">Parsed INI Data reference</param>
        /// <param name="formatter">The format to be used in writing the INI file</param>
        public new void WriteFile(string filePath, IniParser.Model.IniData parsedData, IIniDataFormatter formatter)
        {
            // An empty path or missing data returns quietly without touching any file, and the
            // caller gets no error.
            if (string.IsNullOrEmpty(filePath))
                return;

            if (null == parsedData)
                return;

            // FileMode.Create truncates an existing file, so the old content is lost even if
            // writing fails later. Going through fileSystem lets tests swap in a fake file system.
            using (Stream fileStream = this.fileSystem.File.Open(filePath, FileMode.Create, FileAccess.Write))
            {
                // UTF8 writes a byte order mark at the start of the file, so readers see the
                // encoding without guessing.
                Encoding inputEncoding = Encoding.UTF8;

                using (var writer = new StreamWriter(fileStream, inputEncoding))
                {
                    // A null formatter falls back to the base class default layout.
                    if (formatter != null)
                        WriteData(writer, parsedData, formatter);
                    else
                        WriteData(writer, parsedData);
                }
            }
        }
    }
}
