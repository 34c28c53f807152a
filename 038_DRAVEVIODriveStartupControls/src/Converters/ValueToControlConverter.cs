/*
 * Turns a FormattedValue's stored text into a display string. Packed boolean, hex and bin formats
 * come back as decimal numbers, other text passes through, and null text becomes empty.
 */
using System;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using Core.Lib.Converters;


namespace DRAVEVIO.DriveStartup.Controls.Converters
{
    public static class ValueToControlConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertToBinary(FormattedValue value)
        {
            int intValue;
            uint uintValue;

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // In packed boolean binary format the stored text holds binary digits, parsed base 2: "101" returns "5".
            // Non-binary text throws FormatException.
            if (value.DisplayUnit.DisplayFormat == DisplayFormatEnum.PackedBooleanBin)
            {
                intValue = Convert.ToInt32(value.Value, 2);
                return intValue.ToString();
            }

            // Both Hex and Bin text go through the hex parser. If parsing fails, control falls to
            // the pass-through path below instead of throwing.
            if (value.DisplayUnit.DisplayFormat == DisplayFormatEnum.Hex ||
                value.DisplayUnit.DisplayFormat == DisplayFormatEnum.Bin)
            {
                uintValue = 0;
                if (HexConverter.TryParseFromHex(value.Value, out uintValue))
                {
                    return uintValue.ToString();
                }
            }

            // Reached by other formats and by failed hex parses. Null text becomes empty, so
            // callers never receive null.
            if (string.IsNullOrEmpty(value.Value))
            {
                return string.Empty;
            }

            return value.Value;
        }
    }
}
