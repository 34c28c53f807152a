/*
 * Native data types, each a single bit from 0x0001 to 0x0100, with None at 0 and Error at 0x8000.
 */
namespace Core.Lib.Interface
{
    public enum ParameterNativeDataType
    {
        None   = 0x0000,
        Int16  = 0x0001,
        UInt16 = 0x0002,
        Int32  = 0x0004,
        UInt32 = 0x0008,
        Float  = 0x0010,
        UTF8   = 0x0020,
        UInt8  = 0x0040,
        BIT32  = 0x0080,
        X80_Integer = 0x0100,
        Error  = 0x8000
    }
}
