/*
 * An extension that turns any object into a UInt32. It first tries to parse the value's text, then
 * falls back to casting Int64, Int32, Int16 or SByte, and throws FormatException for anything
 * else, such as the double 3.5; null throws ArgumentNullException.
 */
using System;

namespace Core.Lib.Converters
{
    /// <summary>
    /// 處理各種數字的轉換  將Object值，轉為UInt32。
    /// </summary>
    public static class UInt32Converter
    {


        /// <summary>
        /// 將Object值，轉為UInt32。先不做MASK處理
        /// </summary> 
        public static UInt32 ConvertToUInt32(this object value)
        {
            UInt32 result;
                 
            if (value is null)
            {
                throw new ArgumentNullException();
            }


            //若來源可用.ToString()就可轉UInt32，先不管型別，直接轉UInt32
            if (UInt32.TryParse(value.ToString(), out result))
            { 
                return result;
            }


            Type valueType = value.GetType();

            // Negative values, and Int64 values above the UInt32 range, reach these casts, which
            // wrap: -5 as Int32 gives 4294967291.
            if (valueType == typeof(Int64)) {
                return (UInt32) (Int64)value;
            } else if (valueType == typeof(Int32)) {
                return (UInt32) (Int32)value;
            } else if (valueType == typeof(Int16))
            {
                return (UInt32)(Int16)value;
            }
            else if (valueType == typeof(SByte))
            {
                return (UInt32)(SByte)value;
            }

            throw new FormatException();
        }
         
         
    }
}
