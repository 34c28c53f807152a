namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    /// <summary>
    /// Represents the display format of parameter. There are listed all the possible display formats that can be set for parameter in the drive.
    /// </summary>
    public enum DisplayFormatEnum
    {
        /// <summary>
        /// Each IntegerDecimalsN value equals N, so the value is the number of decimals, from 0 to
        /// 10.
        /// </summary>
        IntegerDecimals0 = 0,
        IntegerDecimals1 = 1,
        IntegerDecimals2 = 2,
        IntegerDecimals3 = 3,
        IntegerDecimals4 = 4,
        IntegerDecimals5 = 5,
        IntegerDecimals6 = 6,
        IntegerDecimals7 = 7,
        IntegerDecimals8 = 8,
        IntegerDecimals9 = 9,
        IntegerDecimals10 = 10,
        PackedBooleanBin = 20,
        PackedBooleanHex = 21,
        Bin = 22,
        Hex = 23,
        ParameterIndexDataType = 26,
        BitPointer = 27,
        ValuePointer = 28,
        ParameterIndex = 29,
        Uint8Mask = 30,
        Hex8Mask = 31,
        PasscodeMask = 32,
        StringAscii = 34,
        StringUtf8 = 35,
        ShortStringUtf8 = 36,
        Version = 37,
        StringID = 38,
        StringAscii5 = 39,
        Date = 40,
        ShortDate= 41,
        Time = 42,
        Duration = 43,
        /// <summary>
        /// These last values sit outside the main range at 100, 101 and 1037. Never index arrays by
        /// this enum.
        /// </summary>
        Binary7 = 100,
        Hex24 = 101,
        VersionSimpleFormat = 1037
    }
}
