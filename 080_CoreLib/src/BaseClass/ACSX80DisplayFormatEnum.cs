/*
 * Lists the display format codes for parameter values, and each member has an explicit number.
 */
namespace Core.Lib.BaseClass
{
    public enum ACSX80DisplayFormatEnum
    {
        /// <summary>
        /// The codes are not contiguous: 1–8, 10–19, 24–25, 33 and 44–100 have no member, so
        /// casting such an integer gives an unnamed value that no case for a named member will
        /// match.
        /// </summary>
        Float0 = 0,
        Float9 = 9,
        PackedBooleanBinary = 20,
        PackedBooleanHex = 21,
        Binary = 22,
        Hex = 23,
        ParameterIndexAndDataType = 26, // Do not show it to the user, for editable parameters "0" is set as format instead of 26.
        BitPointer = 27,
        ValuePointer = 28,
        ParameterIndex = 29,
        Uint8Mask = 30,
        Hex8Mask = 31,
        PasscodeMask = 32,
        StringASCII = 34,
        StringUTF8 = 35,
        ShortStringUTF8 = 36,
        Version = 37,
        StringID = 38,
        StringAscii5 = 39,
        Date = 40,
        DateShort = 41,
        TimeOfDay = 42,
        Duration = 43,
        /// <summary>
        /// Each IQn member equals 100 plus n, so IQ15 is 115, and the range runs from IQ1 = 101 to
        /// IQ31 = 131.
        /// </summary>
        IQ1 = 101,
        IQ2 = 102,
        IQ3 = 103,
        IQ4 = 104,
        IQ5 = 105,
        IQ6 = 106,
        IQ7 = 107,
        IQ8 = 108,
        IQ9 = 109,
        IQ10 = 110,
        IQ11 = 111,
        IQ12 = 112,
        IQ13 = 113,
        IQ14 = 114,
        IQ15 = 115,
        IQ16 = 116,
        IQ17 = 117,
        IQ18 = 118,
        IQ19 = 119,
        IQ20 = 120,
        IQ21 = 121,
        IQ22 = 122,
        IQ23 = 123,
        IQ24 = 124,
        IQ25 = 125,
        IQ26 = 126,
        IQ27 = 127,
        IQ28 = 128,
        IQ29 = 129,
        IQ30 = 130,
        IQ31 = 131,
    }
}
