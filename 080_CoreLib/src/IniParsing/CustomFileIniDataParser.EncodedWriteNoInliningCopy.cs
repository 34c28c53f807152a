/*
 * Writes parsed INI data to a file in a caller-chosen text encoding, going through the file-system
 * abstraction instead of the disk directly. Bad arguments are logged as warnings, and the call
 * returns without opening the file.
 */
using IniParser;
using IniParser.Model;
using IniParser.Model.Formatting;
using System.IO;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using System.Text;
using Core.Lib.Interface;

namespace Core.Lib.IniParsing {
    internal partial class CustomFileIniDataParser: FileIniDataParser {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteFile(string filePath, IniData parsedData, IIniDataFormatter formatter, Encoding fileEncoding) {
            // Each guard returns early, so a missing path, missing data or missing encoding leaves
            // any existing file as it was.
            if(string.IsNullOrWhiteSpace(filePath)) {
                logger.Warn("filePath was empty");
                return;
            }
            if(parsedData == null) {
                logger.Warn("parsedData was empty");
                return;
            }
            if(fileEncoding == null) {
                logger.Warn("no encoding provided, use FileIniDataParser.WriteFile(filePath, iniData instead");
                return;
            }
            // FileMode.Create overwrites an existing file. The inner writer is disposed first,
            // which flushes its buffer before the stream closes.
            using(Stream fs = fileSystem.File.Open(filePath, FileMode.Create, FileAccess.Write)) {
                using(StreamWriter sw = new StreamWriter(fs, fileEncoding)) {
                    // Without a formatter, the two-argument WriteData overload writes with its
                    // default formatting.
                    if(formatter != null) {
                        this.WriteData(sw, parsedData, formatter);
                    } else {
                        this.WriteData(sw, parsedData);
                    }
                }
            }
        }
    }
}
