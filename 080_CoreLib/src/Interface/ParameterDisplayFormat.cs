/*
 * Display formats for parameter values, each numbered explicitly. Some literals are hexadecimal
 * and some decimal, and the numbers are not contiguous. Casting an unlisted number still yields a
 * value, but that value matches no named case.
 */
namespace Core.Lib.Interface
{
    public enum ParameterDisplayFormat
    {
        /// <summary>
        /// Integer and Decimal1 to Decimal9 take the values 0 to 9.
        /// </summary>
        Integer = 0,
        Decimal1 = 1,
        Decimal2 = 2,
        Decimal3 = 3,
        Decimal4 = 4,
        Decimal5 = 5,
        Decimal6 = 6,
        Decimal7 = 7,
        Decimal8 = 8,
        Decimal9 = 9,
        PackedBinary = 0x14,
        PackedHex = 0x15,
        Binary = 0x16,
        Hex = 0x17,
        TypeParameterIndex = 0x1A,
        /// <summary>
        /// Decimal literals sit between hexadecimal neighbours: BitPointer 27 is 0x1B, ValuePointer
        /// 28 is 0x1C and MaskUint8 30 is 0x1E.
        /// </summary>
        BitPointer = 27,
        ValuePointer = 28,
        ParameterIndex = 0x1D,
        MaskUint8 = 30,
        MaskHex8 = 0x1F,
        MaskPasscode = 0x20,
        StringASCII = 0x22,
        StringUTF8 = 0x23,
        StringShortUTF8 = 0x24,
        Version = 0x25,
        StringID = 0x26,
        StringASCII5 = 0x27,
        DateLong = 40,
        DateShort = 0x29,
        Time = 0x2A,
        Duration = 0x2B,
        Time24h = 0x2C,
        /// <summary>
        /// IQ1 to IQ31 run from 0x65 to 0x83, so IQn equals 100 + n; for example, IQ10 is 100 + 10
        /// = 110.
        /// </summary>
        IQ1 = 0x65,
        IQ2 = 0x66,
        IQ3 = 0x67,
        IQ4 = 0x68,
        IQ5 = 0x69,
        IQ6 = 0x6A,
        IQ7 = 0x6B,
        IQ8 = 0x6C,
        IQ9 = 0x6D,
        IQ10 = 110,
        IQ11 = 0x6F,
        IQ12 = 0x70,
        IQ13 = 0x71,
        IQ14 = 0x72,
        IQ15 = 0x73,
        IQ16 = 0x74,
        IQ17 = 0x75,
        IQ18 = 0x76,
        IQ19 = 0x77,
        IQ20 = 120,
        IQ21 = 0x79,
        IQ22 = 0x7A,
        IQ23 = 0x7B,
        IQ24 = 0x7C,
        IQ25 = 0x7D,
        IQ26 = 0x7E,
        IQ27 = 0x7F,
        IQ28 = 0x80,
        IQ29 = 0x81,
        IQ30 = 130,
        IQ31 = 0x83
    }
}
