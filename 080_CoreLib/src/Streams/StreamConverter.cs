/*
 * Copies a whole stream into a new MemoryStream from its start and then restores the source's
 * original position. ToArray builds on ToMemoryStream and disposes the intermediate buffer once
 * its bytes are taken.
 */
using System.IO;

namespace Core.Lib.Streams
{
    public class StreamConverter : IStreamConverter
    {
        public byte[] ToArray(Stream source)
        {
            using (MemoryStream memoryStream = ToMemoryStream(source))
            {
                // A null source yields a null MemoryStream, so the result is null too.
                return memoryStream?.ToArray();
            }
        }

        public MemoryStream ToMemoryStream(Stream source)
        {
            if (source != null)
            {
                long position = source.Position;
                // Rewinding makes the copy include everything the caller had already read; setting
                // Position requires a seekable source.
                source.Position = 0;
                try
                {
                    var memoryStream = new MemoryStream();
                    source.CopyTo(memoryStream);
                    memoryStream.Position = 0;
                    return memoryStream;
                }
                finally
                {
                    source.Position = position;
                }
            }
            return null;
        }
    }
}
