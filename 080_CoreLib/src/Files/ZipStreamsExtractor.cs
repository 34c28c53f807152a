/*
 * Opens a zip archive with System.IO.Compression and copies each entry into its own MemoryStream
 * before the archive is closed. Fill does the copy, closes the entry stream and rewinds the copy.
 */
using Core.Lib.Files.Zip;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;

namespace Core.Lib.Files
{
    public class ZipStreamsExtractor
    {
        public static IEnumerable<ZipStream> Extract(string zipFilePath)
        {
            // Entries are listed by name. Each Stream is a fresh MemoryStream holding a copy
            // of the entry content, positioned at its start.
            List<ZipStream> result = new List<ZipStream>();

            // While this flag is false every entry is taken. Only when it is true are entries
            // limited to names ending in ".parameters".
            bool zipEntriesExist = false;

            using (ZipArchive archive = ZipFile.Open(zipFilePath, ZipArchiveMode.Read))
            {

                ZipArchiveEntry[] selection = zipEntriesExist ?
                    archive.Entries.Where(p => Regex.Match(p.FullName, "\\.parameters$").Success).ToArray() :
                    archive.Entries.ToArray();

                // The query runs fully inside the using block, because entry streams can only be
                // opened while the archive is still open.
                result.AddRange(
                    from entry in selection
                    let ms = new MemoryStream()
                    let s = entry.Open()
                    select new ZipStream
                    {
                        FileName = entry.FullName,
                        Stream = Fill(s, ms)
                    }).ToList();
            }

            return result;
        }

        /// <summary>
        /// Disposes the source after copying and rewinds the target, so the returned stream starts
        /// at position 0.
        /// </summary>
        private static MemoryStream Fill(Stream source, MemoryStream target)
        {
            using (source)
            {
                source.CopyTo(target);
            }
            target.Position = 0;
            return target;
        }
    }
}
