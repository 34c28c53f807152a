/*
 * Turns any source stream into either a byte array or a MemoryStream.
 */
using System.IO;

namespace Core.Lib.Streams
{
    public interface IStreamConverter
    {
        byte[] ToArray(Stream source);
        MemoryStream ToMemoryStream(Stream source);
    }
}
