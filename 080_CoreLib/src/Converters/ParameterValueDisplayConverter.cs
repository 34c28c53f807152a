/*
 * Turns a raw parameter value into display text, either as a fixed-decimal string through a format
 * table or as a hexadecimal, binary or integer string chosen by a display type. The hex and binary
 * paths share one layout. The value first goes through GetValueAsUInt32. It is then zero-padded on
 * the left to a multiple of four digits, given its prefix, and split by spaces into four-digit
 * groups counted from the right.
 */
using Core.Lib.BaseClass;
using System;
using System.Linq;
using System.Text;

namespace Core.Lib.Converters
{
    /// <summary>
    /// 數字轉換器
    /// </summary>
    public static class ParameterValueDisplayConverter
    {
        /// <summary>
        /// 以int32型態，保留十進位小數位數
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static string ConvertNumericToString(object value, int decimals, bool useErrorFormat = true)
        {
            // The format comes from GetFormatString, so an out-of-range decimals value yields the
            // error text, which has no placeholder and is returned without the number.
            return string.Format(GetFormatString(decimals, useErrorFormat), Convert.ToDouble(value));
        }

        /// <summary>
        /// 以int32型態，保留十進位小數位數
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static string GetFormatString(int decimals, bool useErrorFormat = true)
        {
            // Decimals index DecimalFormats directly, so valid values run from zero to one less
            // than its length.
            if (decimals >= 0 && decimals < ParameterViewModelConsts.DecimalFormats.Length)
            {
                return ParameterViewModelConsts.DecimalFormats[decimals];
            }

            if (useErrorFormat)
            {
                return "Parameter View Design Error.";
            }
            else
            {
                return "Parameter View Design Error.";
            }
        }

        /// <summary>
        /// 依顯示類型，決定顯示方式
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string ConvertNumericToString(object value, CustomDisplayFormatType type, bool mask = true)
        {
            // A null value gives null rather than text, before any conversion is tried.
            if (value == null)
            {
                return null;
            }

            switch (type)
            {
                case CustomDisplayFormatType.Hexadecimal:
                    return FormatHexNumber(value, "0x", false, true);
                case CustomDisplayFormatType.Binary:
                    return FormatBinaryNumber(value, "0b", true);
                case CustomDisplayFormatType.Integer:
                    // Masking and then casting keeps the low 32 bits as a signed number, so an
                    // input of 4294967295 prints as -1.
                    Int32 intValue =  (Int32) GetValueAsUInt32(value, mask);
                    return intValue.ToString();
                default:
                    break;
            }

            //其餘都顯示原始值
            return value.ToString();
        }

        /// <summary>Prefix of a number shown in binary.</summary>
        public const string FormatModeBinary = "0b";

        /// <summary>
        /// 格式化为二进制字符串
        /// </summary>
        public static string FormatBinaryNumber(object inputValue, string prefix = "0b", bool mask = true)
        {
            var value = Convert.ToString(GetValueAsUInt32(inputValue, mask), 2);

            int padding = value.Length % 4;

            StringBuilder result = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(prefix))
            {
                result.Append(prefix);
            }

            // 补齐前导零
            if (padding != 0)
            {
                // Pads on the left to whole groups of four bits: 31 gives 11111, remainder 1, so
                // three zeros are added to make 00011111.
                result.Append("0000".Substring(0, 4 - padding));
            }

            result.Append(value);

            // Subtracting three gives one less than the number of four-digit groups, with or
            // without the two-character prefix; 0b00011111 has length 10, so one space goes in at
            // index 6, giving 0b0001 1111.
            int numberOfSpaces = (result.Length - 3) / 4;

            for (int i = 0; i < numberOfSpaces; i++)
            {
                // Each space already inserted lengthens the text by one, so i is subtracted as
                // well as the group offset.
                int insertPosition = result.Length - (i + 1) * 4 - i;
                result.Insert(insertPosition, " ");
            }

            return result.ToString();
        }

        /// <summary>
        /// 格式化为十六进制字符串
        /// </summary>
        public static string FormatHexNumber(object parameterValue, string prefix = "0x", bool makeUpper = false, bool mask = true)
        {
            // 转换为十六进制字符串
            var value = Convert.ToString(GetValueAsUInt32(parameterValue, mask), 16);

            if (makeUpper)
            {
                value = value.ToUpperInvariant();
            }

            StringBuilder result = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(prefix))
            {
                result.Append(prefix);
            }

            int padding = value.Length % 4;

            // 计算数字前应该添加多少个0
            int numberOfLeadingZeros = 0;
            if (padding != 0)
            {
                // Hex digits are padded to groups of four too, so 0x12345 becomes 0x0001 2345 and
                // 255 becomes 0x00ff.
                numberOfLeadingZeros = 4 - padding;
            }

            // 补齐前导零
            result.Append("0000".Substring(0, numberOfLeadingZeros));

            result.Append(value);

            // 计算需要插入空格的位置
            int numberOfSpaces = (result.Length - 3) / 4;

            for (int i = 0; i < numberOfSpaces; i++)
            {
                int insertPosition = result.Length - (i + 1) * 4 - i;
                result.Insert(insertPosition, " ");
            }

            return result.ToString();
        }


        /// <summary>
        /// 檢查是否要將值以Int32模式Mask成4byte值
        /// </summary> 
        private static long GetValueAsUInt32(object value, bool mask)
        {
            var x = Convert.ToInt64(value);

            if (mask)
            {
                // Keeps only the low 32 bits, so -1 becomes 4294967295 and shows as 0xffffffff;
                // without the mask a negative long renders as 64-bit two's complement.
                return x & 0xFFFFFFFF;
            }
            else
            {
                return x;
            }

        }
    }
}
