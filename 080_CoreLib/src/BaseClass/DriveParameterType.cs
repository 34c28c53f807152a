namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Unknown is 0; members up to StringAscii5 are implicit, so inserting one shifts all later
    /// values before IQ1.
    /// </summary>
    public enum DriveParameterType
    {
        Unknown = 0,
        Decimal,
        Double,
        Hex,
        Binary,
        Time,
        Date,
        TimeOfDay,
        TextList,
        DiscreteList,
        BitPointer,
        ParameterPointer,
        Version,
        Uint8Mask,
        Hex8Mask,
        ShortDate,
        Duration,
        ParameterIndex,
        HourCounter,
        ParameterIndexAndDataType,
        PasscodeMask,
        StringASCII,
        StringUTF8,
        ShortStringUTF8,
        StringID,
        StringAscii5,
        /// <summary>
        /// IQ1 to IQ31 use 100 plus the IQ number, matching ACSX80DisplayFormatEnum.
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
        // Types the parameter browser's adapters, columns and views give (Core).
        Datalink,
        VisiWord,
        IpAddress,
        Bin16,
        Button,
        REFERENCE_PARAMETER_MAP,
        Dsp402
    }
}
