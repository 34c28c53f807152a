/*
 * Pairs an archive entry name with an in-memory copy of its content. Dispose releases that stream.
 */
using Core.Lib.Interface;
using System.IO;
using System.Security.Cryptography;

namespace Core.Lib.Files.Zip
{
    public class ZipStream
    {
        public string FileName { get; set; }

        public MemoryStream Stream { get; set; }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }
}
