/*
 * Codes for how a drive parameter's value is typed and shown, from plain numbers through dates,
 * lists, pointers, masks and strings.
 */
namespace ExternalApi.Enums
{
    public enum DriveParameterType
    {
        /// <summary>
        /// Zero marks an unknown type; the other values run from 1 to 25 without gaps.
        /// </summary>
        Unknown = 0,
        Decimal = 1,
        Double = 2,
        Hex = 3,
        Binary = 4,
        Time = 5,
        Date = 6,
        TimeOfDay = 7,
        TextList = 8,
        DiscreteList = 9,
        BitPointer = 10,
        ParameterPointer = 11,
        Version = 12,
        Uint8Mask = 13,
        Hex8Mask = 14,
        ShortDate = 15,
        Duration = 16,
        ParameterIndex = 17,
        HourCounter = 18,
        ParameterIndexAndDataType = 19,
        PasscodeMask = 20,
        StringASCII = 21,
        StringUTF8 = 22,
        ShortStringUTF8 = 23,
        StringID = 24,
        StringAscii5 = 25,
    }
}
