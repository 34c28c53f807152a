/*
 * Lists internal value types numbered 0 to 9 in declaration order, so reserved is 8 and IQ24 is 9.
 */
namespace UffTool.Sections
{
    using UffTool;
    using UffTool.UffSections;

    public enum eInternalType
    {
        uint16,
        int16,
        uint32,
        int32,
        value_pointer,
        real32,
        bit_pointer,
        IQ16,
        reserved,
        IQ24
    }
}
