/*
 * Declares a checksum contract that is reset, fed bytes or text, and read as a 32-bit value. It
 * also declares a streaming codec that takes input chunks, is finished once, and hands output back
 * through DataAvailable callbacks.
 */
namespace UffTool.ZLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Text;

    public interface ChecksumGenerator
    {
        void Reset();
        void Update(byte[] data);
        void Update(byte[] data, int offset, int count);
        void Update(string data);
        void Update(string data, Encoding encoding);

        uint Value { get; }
    }

    public interface Codec
    {
        event DataAvailableHandler DataAvailable;

        void Add(byte[] data);
        void Add(byte[] data, int offset, int count);
        void Finish();

        uint Checksum { get; }
    }

    /// <summary>
    /// The output is the count bytes starting at startIndex in data, not the whole array.
    /// </summary>
    public delegate void DataAvailableHandler(byte[] data, int startIndex, int count);
}
