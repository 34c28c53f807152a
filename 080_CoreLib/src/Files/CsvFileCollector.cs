/*
 * Writes text files through an injected IFileSystem, so the file system can be substituted.
 * CsvWriteLines joins lines with CRLF and hands the text to CsvCreateAndWrite, which creates the
 * file and writes it as UTF-16. Failures are logged and rethrown.
 */
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;

namespace Core.Lib.Files
{
    public class CsvFileCollector
    {
        private readonly IFileSystem fileSystem;
        private readonly ICustomLogger logger;

        public CsvFileCollector(IFileSystem fileSystem, ICustomLogger logger)
        {
            this.fileSystem = fileSystem;
            this.logger = logger;
        }


        /// <summary>
        /// File.Create replaces an existing file. The writer uses Encoding.Unicode, and disposing
        /// it also closes the underlying file stream.
        /// </summary>
        public void CsvCreateAndWrite(string fileName, string content)
        {
            try
            {
                var fileStream = this.fileSystem.File.Create(fileName);
                using (var streamReader = new StreamWriter(fileStream, Encoding.Unicode))
                {
                    streamReader.Write(content);
                }
            }
            catch (Exception e)
            {
                logger.Error("CsvFileCollector.CsvCreateAndWrite: Exception:: " + e.Message);
                // The error is logged and then rethrown unchanged, so callers still see the
                // original exception.
                throw;
            }
        }



        public void CsvWriteLines(string fileName, List<string> contentLines)
        {
            var content = "";

            foreach (var contentLine in contentLines)
            {
                // Every line, including the last, ends with CRLF. Example: ["a", "b"] becomes
                // "a\r\nb\r\n", and an empty list gives empty content.
                content += contentLine + "\r\n";
            }

            this.CsvCreateAndWrite(fileName, content);
        }
    }
}
