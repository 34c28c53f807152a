/*
 * Pairs a file name with a data stream in a new ZipStream, returning null instead of throwing when
 * either input is missing.
 */
using Core.Lib.Files.Zip;
using System.IO;

namespace Core.Common
{
    public sealed class CompressionHelper
    {
        private CompressionHelper() { }

        public static ZipStream ConvertToZipStream(string fileName, Stream data)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;

            // Stream.Null is rejected the same as null.
            if (data == null || data == Stream.Null)
                return null;

            ZipStream compress = new ZipStream();
            compress.FileName = fileName;
            compress.Stream = data;

            return compress;
        }
    }
}
