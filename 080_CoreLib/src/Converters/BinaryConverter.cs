using Core.Lib.Extensions;
using System;
using System.Text.RegularExpressions;

namespace Core.Lib.Converters
{
    /// <summary>
    /// 處理real binary data時的轉換常用程式碼
    /// </summary>
    public static class BinaryConverter
    {

        /// <summary>
        /// 二進制代表前綴：0b
        /// </summary>
        public const string Prefix = "0b";


        /// <summary>
        /// 驗證字符串是否為UInt32二进制格式
        /// </summary>
        public static bool IsProperFormat(string value)
        {
            // Passing null throws ArgumentNullException from the regex.
            return binaryRegex.IsMatch(value);
        }

        /// <summary>
        /// Requires a 0b or 0B prefix followed by at least one 0, 1 or space; length is not
        /// checked, so over 32 digits passes here and fails on conversion.
        /// </summary>
        private static Regex binaryRegex =
            new Regex(@"^0[Bb][01 ]{1,}$", RegexOptions.Compiled);

        /// <summary>
        /// Converts a string that represents a binary number to its integer representation
        /// </summary>
        /// <param name="binaryAsString">Binary number represented as a string. This value can start with the 0b prefix</param>
        /// <returns>UInt32 representation of the given string</returns>
        public static uint ToUInt32(string binaryAsString)
        {

            if (string.IsNullOrWhiteSpace(binaryAsString))
            {
                return 0;
            }

            string stringToConvert = binaryAsString.RemoveWhiteSpaces();
            if (string.IsNullOrWhiteSpace(stringToConvert))
            {
                return 0;
            }

            // 判斷是否有binary前置
            if (stringToConvert.StartsWith(Prefix))
            {
                stringToConvert = stringToConvert.Substring(Prefix.Length);
            }

            // Throws FormatException for other characters and OverflowException beyond 32 bits.
            return Convert.ToUInt32(stringToConvert, 2);
        }



        /// <summary>
        /// 轉換二進字符串為UInt32值
        /// </summary> 
        public static bool TryParseFromBinary(string binaryAsString, out uint result)
        {
            // Conversion failures such as more than 32 digits are caught and reported as false
            // with result 0.
            try
            {
                if (string.IsNullOrWhiteSpace(binaryAsString))
                {
                    result = 0;
                    return false;
                }

                if (IsProperFormat(binaryAsString))
                {
                    result = ToUInt32(binaryAsString);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            }
            catch
            {
                result = 0;
                return false;
            }
        }


    }
}
