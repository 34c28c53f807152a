/*
 * Reads a zip archive through the Ionic.Zip library and returns every entry as a ZipStream that
 * holds an in-memory copy of its content. The localization provider is only stored by the
 * constructor.
 */
using System.Collections.Generic;
using System.IO;
using Core.Lib.Interface;
using Ionic.Zip;

namespace Core.Lib.Files.Zip
{
    /// <summary>
    /// The class to compress and decompress zip files
    /// </summary>
    public class Compressor
    {
        private ILocalizationProvider _localization;

        public Compressor(ILocalizationProvider localization)
        {
            _localization = localization;
        }

        /// <summary>
        /// Returns one ZipStream per archive entry, in archive order. The caller owns the returned
        /// MemoryStreams.
        /// </summary>
        public List<ZipStream> Decompress(string fileName, string password = null)
        {
            var ret = new List<ZipStream>();

            // ------- .NET Zip Extraction --------
            using(ZipFile zip = ZipFile.Read(fileName))
            {
                // The password is set only when one is given, and it applies to the extractions
                // that follow.
                if (password != null)
                {
                    zip.Password = password;
                }

                foreach (var entry in zip.Entries)
                {
                    var stream = new MemoryStream();
                    entry.Extract(stream);
                    // Each stream is rewound after extraction so that readers start at the entry's
                    // first byte.
                    stream.Position = 0;
                    ret.Add(new ZipStream
                    {
                        FileName = entry.FileName,
                        Stream = stream
                    });
                }
            }

            return ret;
        }


    }
}
