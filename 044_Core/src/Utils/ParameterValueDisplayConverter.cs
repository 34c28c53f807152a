/*
 * Turns a parameter value into display text according to a CustomDisplayFormatType. Hexadecimal
 * and binary forms keep only the low 32 bits, pad on the left to a multiple of four digits and
 * separate groups of four with spaces. The version form prints the low 32 bits as a signed
 * integer, and the other formats use ToString.
 */
using System;
using System.Linq;
using System.Text;

using Core.Lib.BaseClass;
namespace Core.Utils {
    public static class ParameterValueDisplayConverter {
        public static string ConvertToString(object value, CustomDisplayFormatType type) {
            switch (type) {
                case CustomDisplayFormatType.Hexadecimal:
                    return FormatHexNumber(value);
                case CustomDisplayFormatType.Binary:
                    return FormatBinaryNumber(value);
                case CustomDisplayFormatType.Version:
                    { 
                    // Casting the masked value to int makes values with bit 31 set negative, so
                    // 0x80000000 prints as -2147483648.
                    var num = (int)(Convert.ToInt64(value) & 0xFFFFFFFF);
                    
                        return  num.ToString();
                    }
                case CustomDisplayFormatType.DecimalAsString:
                case CustomDisplayFormatType.StringAsDecimal:
                case CustomDisplayFormatType.None:
                default:
                    return value.ToString();
            }
        }

        public static string FormatBinaryNumber(object parameterValue) {
            // Masking with 0xFFFFFFFF turns a negative input into its 32-bit pattern, so -1 gives
            // thirty-two ones.
            string binary = Convert.ToString( (Convert.ToInt64(parameterValue) & 0xFFFFFFFF), 2);
            StringBuilder retString = new StringBuilder();
            retString.Append("");
            int addZeroCount = 0;
            int firstGroupLength = (binary.Length) % 4;
            if (firstGroupLength != 0)
                addZeroCount = 4 - firstGroupLength;
            retString.Append("000".Substring(0, addZeroCount));
            retString.Append(binary);
            // groupCount is the number of four-digit groups minus one: for 0x1F, "11111" is padded
            // to "00011111", giving (8-3)/4 = 1 space.
            int groupCount = (retString.Length - 3) / 4;
            for (int i = 0; i < groupCount; i++) {
                // Spaces go in from the right, and spaceAdded skips the i spaces already inserted,
                // so for twelve digits they land at 8, then 4.
                int spaceAdded = (i + 1) * 4 + i;
                int insertLocation = retString.Length - spaceAdded;
                retString.Insert(insertLocation, " ");
            }
            return retString.ToString();
        }

        public static string FormatHexNumber(object parameterValue) {
            // Hex digits come out lowercase: 255 gives "ff", padded to "00ff" with no space, and
            // -1 gives "ffff ffff".
            string hex = Convert.ToString(Convert.ToInt64(parameterValue) & 0xFFFFFFFF, 16);
            StringBuilder retString = new StringBuilder();
            retString.Append("");
            int addZeroCount = 0;
            int firstGroupLength = (hex.Length) % 4;
            if (firstGroupLength != 0)
                addZeroCount = 4 - firstGroupLength;
            retString.Append("000".Substring(0, addZeroCount));
            retString.Append(hex);
            int groupCount = (retString.Length - 3) / 4;
            for (int i = 0; i < groupCount; i++) {
                int spaceAdded = (i + 1) * 4 + i;
                int insertLocation = retString.Length - spaceAdded;
                retString.Insert(insertLocation, " ");
            }
            return retString.ToString();
        }
    }
}
