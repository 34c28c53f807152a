/*
 * Compression levels and flush modes carry zlib's own numbers, and Default is -1, which lets the
 * library choose the level.
 */
namespace UffTool.ZLib
{
    public enum CompressLevel
    {
        Best = 9,
        Default = -1,
        Fastest = 1,
        None = 0
    }

    internal enum FlushTypes
    {
        Block = 5,
        Finish = 4,
        Full = 3,
        None = 0,
        Partial = 1,
        Sync = 2
    }
}
