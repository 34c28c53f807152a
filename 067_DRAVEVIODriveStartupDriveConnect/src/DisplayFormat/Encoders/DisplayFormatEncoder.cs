/*
 * Turns a user-entered text value into the raw value stored for a DisplayUnit, choosing a
 * converter by the unit's DisplayFormat. The constructor fills a table of converters keyed by
 * format, then builds two lookup tables: VT_ type names to .NET types, and .NET types to VarEnum
 * codes. Encode makes the decimal separator invariant, looks up the converter, passes it the text,
 * the unit's DataType and the format, and wraps any failure in a DisplayFormatEncodeException.
 * Numeric formats scale by a power of ten, index and pointer formats pack dot-separated fields
 * into a uint, and text, date, time, duration and version formats pack into a uint or a byte
 * array.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Encoders
{
    public class DisplayFormatEncoder : IDisplayFormatEncoder
    {
        /// <summary>
        /// The order matters: the deconverters dictionary must exist before RegisterDeConverters
        /// calls Add on it. The two type tables are built afterwards and do not depend on the
        /// converters.
        /// </summary>
        public DisplayFormatEncoder()
        {
            deconverters = new Dictionary<DisplayFormatEnum, Func<string,Type, DisplayFormatEnum, object>>();

            RegisterDeConverters();

            RegisterStringToDotnetTypes();
            RegisterDotnetTypesToOpcdaTypes();
        }

        /// <summary>
        /// Returns whatever the chosen converter returns, so the result type depends on the format:
        /// a uint, a byte array, the input string, or the result of ValueUtils.ConvertTo for the
        /// unit's DataType.
        /// </summary>
        public object Encode(DisplayUnit displayUnit, string value)
        {
            // A null unit or a format with no registered converter fails here, before the try
            // block, so this ArgumentException reaches the caller unwrapped. The null-conditional
            // in the message still lets a message be built for a null unit.
            if (null == displayUnit ||
                !deconverters.ContainsKey(displayUnit.DisplayFormat))
            {
                throw new ArgumentException($"No Display encoding converter present for DisplayFormat {displayUnit?.DisplayFormat}", nameof(displayUnit));
            }

            var deconverter = deconverters[displayUnit.DisplayFormat];

            try
            {
                // Values are parsed with the invariant culture, so the decimal separator
                // of the current culture is replaced with the invariant one.
                string sep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                // Under a culture whose decimal separator is a comma, "1,5" becomes "1.5" here.
                // Under the invariant culture both separators are ".", so Replace changes nothing.
                // The replacement runs for every format, including text formats. A null value
                // throws at Replace, inside the try, and so is wrapped below.
                string sep1 = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
                value = value.Replace(sep, sep1);

                // The converter receives the unit's DataType as its target type. Several
                // converters ignore it and always return uint.
                return deconverter(value, displayUnit.DataType, displayUnit.DisplayFormat);
            }
            catch (Exception e)
            {
                // Any exception from the separator replacement or from the converter is rethrown
                // with the original kept as the inner exception.
                throw new DisplayFormatEncodeException(
                    $"The value '{value}' can not be encoded to type {displayUnit.DisplayFormat}",
                    e);
            }
        }

        /// <summary>
        /// Maps each supported display format to a converter taking (text, target type, format). It
        /// is protected so subclasses can register further formats through RegisterDeConverter.
        /// </summary>
        protected Dictionary<DisplayFormatEnum, Func<string, Type, DisplayFormatEnum, object>> deconverters;

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key. A format can therefore be
        /// registered only once, and a subclass cannot replace a converter through this method.
        /// </summary>
        protected void RegisterDeConverter(DisplayFormatEnum type, Func<string, Type, DisplayFormatEnum, object> converter)
        {
            deconverters.Add(type, converter);
        }

        /// <summary>
        /// A factor of 1 leaves integer targets unscaled. "42" with an int DataType stays 42.
        /// </summary>
        protected object EncodeIntegerDecimals0(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 1);
        }

        protected object EncodeIntegerDecimals1(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 10);
        }

        protected object EncodeIntegerDecimals10(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 1000000000);
        }

        protected object EncodeIntegerDecimals2(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 100);
        }

        protected object EncodeIntegerDecimals3(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 1000);
        }

        protected object EncodeIntegerDecimals4(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 10000);
        }

        protected object EncodeIntegerDecimals5(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 100000);
        }

        protected object EncodeIntegerDecimals6(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 1000000);
        }

        protected object EncodeIntegerDecimals7(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 10000000);
        }

        protected object EncodeIntegerDecimals8(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 100000000);
        }

        protected object EncodeIntegerDecimals9(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return EncodeIntegerDecimalsCommon(value, type, displayFormat, 1000000000);
        }

        /// <summary>
        /// The text is parsed as a double in the invariant culture. Float and double targets get
        /// that value directly. Every other target gets the value multiplied by div and is then
        /// converted to the unit's DataType.
        /// </summary>
        protected object EncodeIntegerDecimalsCommon(string value, Type type, DisplayFormatEnum displayFormat, uint div)
        {
            double v;

            value = value.Trim();

            // Because Encode has already replaced the culture separator, "." is the decimal point
            // here. Empty or non-numeric text throws FormatException, which Encode wraps.
            v = Convert.ToDouble(value, CultureInfo.InvariantCulture);

            // Floating-point targets keep their fraction, so the decimals factor is not applied to
            // them.
            if ((type == typeof(float))
                || (type == typeof(double)))
            {
                return ValueUtils.ConvertTo(type, v);
            }

            // With factor 100 and an int DataType, "1.25" becomes 125.0 before conversion to int.
            v *= div;

            return ValueUtils.ConvertTo(type, v);
        }

        /// <summary>
        /// Ignores the type and format arguments. The whole text goes to BinaryConverter.ToUInt32,
        /// and the result is a uint whatever the unit's DataType.
        /// </summary>
        protected object EncodePackedBooleanBin(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return BinaryConverter.ToUInt32(value);
        }

        /// <summary>
        /// Like the binary variant, but the text is read through HexConverter, and the result is
        /// always a uint.
        /// </summary>
        protected object EncodePackedBooleanHex(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return HexConverter.ToUInt32(value);
        }

        /// <summary>
        /// Packs "parameter.index" into a uint: the index is ORed into the low bits and the
        /// parameter is shifted up by 8.
        /// </summary>
        protected object EncodeParameterIndex(string value, Type type, DisplayFormatEnum displayFormat)
        {
            UInt32 result = 0x00000000;

            value = value.Trim();

            // Only plain digits, one dot, then digits are accepted after trimming. Signs, spaces
            // around the dot or extra parts do not match, and the result is then 0.
            Regex expression = new Regex(@"^(?<parameter>\d+)\.(?<index>\d+)$");
            Match match = expression.Match(value);

            if (match != null && match.Success)
            {
                result |= Convert.ToUInt32(match.Groups["index"].Value);
                // "12.3" gives 3 | (12 << 8) = 0x0C03 = 3075.
                result |= (UInt32)(Convert.ToUInt32(match.Groups["parameter"].Value) << 8);
            }

            return result;
        }

        /// <summary>
        /// Extends the parameter.index packing with an optional "[n]" suffix that chooses a VarEnum
        /// code for bits 16 and up. The packed value is returned as a double. Text that does not
        /// match is handed to ValueUtils.ConvertTo with the unit's DataType.
        /// </summary>
        protected object EncodeParameterIndexDataType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            UInt32 result = 0x00000000;

            value = value.Trim();

            Regex expression = new Regex(@"^(?<parameter>\d+)\.(?<index>\d+)(\[(?<datatype>\d+)\]){0,1}$");
            Match match = expression.Match(value);

            if (match != null && match.Success)
            {
                result |= Convert.ToUInt32(match.Groups["index"].Value);
                result |= (Convert.ToUInt32(match.Groups["parameter"].Value) << 8);

                int v;
                // With no suffix the group is empty, TryParse fails and v stays 0, so the default
                // branch (VT_I1) is taken.
                int.TryParse(match.Groups["datatype"].Value, out v);
                switch (v)
                {
                    case 32:
                        // The VarEnum values are VT_VARIANT = 12, VT_I4 = 3 and VT_I1 = 16.
                        // "12.3[16]" gives 0x0C03 | (3 << 16) = 0x00030C03, and "12.3" gives
                        // 0x00100C03.
                        result |= (ushort)System.Runtime.InteropServices.VarEnum.VT_VARIANT << 16;
                        break;
                    case 16:
                        result |= (ushort)System.Runtime.InteropServices.VarEnum.VT_I4 << 16;
                        break;
                    default:
                        result |= (ushort)System.Runtime.InteropServices.VarEnum.VT_I1 << 16;
                        break;
                }
            }
            else
            {
                // Non-matching text is passed unparsed to ValueUtils.ConvertTo with the unit's
                // DataType.
                return ValueUtils.ConvertTo(type, value);
            }

            // The uint is handed to ValueUtils.ConvertTo with a double target, not the unit's
            // DataType.
            return ValueUtils.ConvertTo(typeof(double), result);
        }

        /// <summary>
        /// Registered for the hex string format as well. The trimmed-free text goes straight to
        /// ValueUtils.ConvertTo with the unit's DataType.
        /// </summary>
        protected object EncodePasscodeMask(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return ValueUtils.ConvertTo(type, value);
        }

        /// <summary>
        /// Packs "parameter.index" like EncodeParameterIndex, but starts from 0x40000000, so bit 30
        /// is set in every packed result. The result is returned as a double.
        /// </summary>
        protected object EncodeValuePointer(string value, Type type, DisplayFormatEnum displayFormat)
        {
            value = value.Trim();

            Regex expression = new Regex(@"^(?<parameter>\d+)\.(?<index>\d+)$");
            Match match = expression.Match(value);

            if (match != null && match.Success)
            {
                UInt32 result = 0x40000000;

                result |= Convert.ToUInt32(match.Groups["index"].Value);
                // "12.3" gives 0x40000000 | 0x0C03 = 0x40000C03.
                result |= (UInt32)(Convert.ToUInt32(match.Groups["parameter"].Value) << 8);

                if (match.Groups["flag"] != null && match.Groups["flag"].Value == "1")
                {
                    result |= 0x10000000;
                }

                return ValueUtils.ConvertTo(typeof(double), result);
            }
            else
            {
                // Non-matching text goes unparsed to ValueUtils.ConvertTo with the unit's
                // DataType.
                return ValueUtils.ConvertTo(type, value);
            }
        }


        /// <summary>
        /// Packs "parameter.index.bit" with bit 30 preset: the index goes in the low bits, the
        /// parameter is shifted by 8, and the bit index is shifted by 16.
        /// </summary>
        protected object EncodeBitPointer(string value, Type type, DisplayFormatEnum displayFormat)
        {
            UInt32 result = 0x40000000;

            value = value.Trim();

            Regex expression = new Regex(@"^(?<parameter>\d+)\.(?<index>\d+)\.(?<bitindex>\d+)$");
            Match match = expression.Match(value);

            if (match != null && match.Success)
            {
                result |= Convert.ToUInt32(match.Groups["index"].Value);
                result |= (UInt32)(Convert.ToUInt32(match.Groups["parameter"].Value) << 8);
                // "12.3.5" gives 0x40000000 | (5 << 16) | (12 << 8) | 3 = 0x40050C03.
                result |= (Convert.ToUInt32(match.Groups["bitindex"].Value) << 16);

                if (match.Groups["flag"] != null && match.Groups["flag"].Value == "1")
                {
                    result |= 0x10000000;
                }

                return ValueUtils.ConvertTo(typeof(double), result);
            }
            else
            {
                // Text with a different shape is passed unparsed to ValueUtils.ConvertTo with the
                // unit's DataType.
                return ValueUtils.ConvertTo(type, value);
            }
        }

        /// <summary>
        /// Called once from the constructor. Several formats share a converter: both bitmask binary
        /// formats and all packed-boolean formats reuse the binary or hex packed-boolean
        /// converters, and the hex string format reuses EncodePasscodeMask.
        /// </summary>
        protected void RegisterDeConverters()
        {
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_0, EncodeIntegerDecimals0);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_1, EncodeIntegerDecimals1);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_10, EncodeIntegerDecimals10);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_2, EncodeIntegerDecimals2);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_3, EncodeIntegerDecimals3);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_4, EncodeIntegerDecimals4);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_5, EncodeIntegerDecimals5);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_6, EncodeIntegerDecimals6);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_7, EncodeIntegerDecimals7);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_8, EncodeIntegerDecimals8);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_INTEGER_DECIMALS_9, EncodeIntegerDecimals9);

            RegisterDeConverter(DisplayFormatEnum.BASETYPE_PACKED_BOOLEAN_BIN, EncodePackedBooleanBin);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_PACKED_BOOLEAN_HEX, EncodePackedBooleanHex);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_DINTBITMASK_BIN, EncodePackedBooleanBin);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_DINTBITMASK_HEX, EncodePackedBooleanHex);

            RegisterDeConverter(DisplayFormatEnum.BASETYPE_STRINGID, EncodeStringIDType);

            RegisterDeConverter(DisplayFormatEnum.BASETYPE_BITMASK_HEX8, EncodeHex8MaskType);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_BITMASK_UINT8, EncodeUint8MaskType);

            RegisterDeConverter(DisplayFormatEnum.BASETYPE_BITPOINTER, EncodeBitPointer);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_PARAMETERINDEX, EncodeParameterIndex);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_PARAMETERINDEX_DATATYPE, EncodeParameterIndexDataType);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_VALUEPOINTER, EncodeValuePointer);

            // Asciiz
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_STRING_ASCII, EncodeStringAsciiType);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_STRING_UTF8, EncodeStringUtf8Type);

            RegisterDeConverter(DisplayFormatEnum.BASETYPE_STRING_SHORT_UTF8, EncodeShortStringUtf8Type);

            // Ascii5
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_STRING_ASCII5, EncodeAscii5Type);

            // Hex
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_STRING_HEX, EncodePasscodeMask);

            // Other
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_DATE, EncodeDateType);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_FORMAT_SHORT_DATE, EncodeShortDateType);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_TIME, EncodeTimeType);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_DURATION, EncodeDurationType);
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_STRING_VERSION, EncodeVersionType);

            // Specials
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_PACKEDBOOLEAN_HEX, EncodePackedBooleanHex);
            // The binary bool mask format is decoded as binary, the hex packed-boolean format as
            // hex.
            RegisterDeConverter(DisplayFormatEnum.BASETYPE_BOOLBITMASK_BIN, EncodePackedBooleanBin);
        }

        /// <summary>
        /// Packs four dash-separated decimal numbers into the four bytes of a uint, the first
        /// number in the highest byte. Text that does not match yields 0.
        /// </summary>
        protected object EncodeUint8MaskType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            UInt32 result = 0x00000000;

            value = value.Trim();

            // Each part is one to three decimal digits. Whitespace may come before each dash, but
            // not after it. An optional "0x" prefix is accepted, yet the digits are still read as
            // decimal.
            Regex expression = new Regex(@"^(0x){0,1}(?<value1>\d{1,3})\s*-(0x){0,1}(?<value2>\d{1,3})\s*-(0x){0,1}(?<value3>\d{1,3})\s*-(0x){0,1}(?<value4>\d{1,3})\s*$");
            Match match = expression.Match(value);
            if (match != null && match.Success)
            {
                result |= Convert.ToUInt32(match.Groups["value1"].Value) << 24;
                result |= Convert.ToUInt32(match.Groups["value2"].Value) << 16;
                result |= Convert.ToUInt32(match.Groups["value3"].Value) << 8;
                // "1-2-3-40" gives 0x01020328 (40 = 0x28).
                result |= Convert.ToUInt32(match.Groups["value4"].Value);
            }

            return result;
        }

        /// <summary>
        /// Same layout as EncodeUint8MaskType, but each part is exactly two hex digits.
        /// </summary>
        protected object EncodeHex8MaskType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            UInt32 result = 0x00000000;

            value = value.Trim();

            // The character class is lowercase only, so "0A-FF-00-10" does not match and yields 0,
            // while "0a-ff-00-10" yields 0x0AFF0010.
            Regex expression = new Regex(@"^(0x){0,1}(?<value1>[0-9a-f]{2})\s*-(0x){0,1}(?<value2>[0-9a-f]{2})\s*-(0x){0,1}(?<value3>[0-9a-f]{2})\s*-(0x){0,1}(?<value4>[0-9a-f]{2})\s*$");
            Match match = expression.Match(value);
            if (match != null && match.Success)
            {
                result |= Convert.ToUInt32(match.Groups["value1"].Value, 16) << 24;
                result |= Convert.ToUInt32(match.Groups["value2"].Value, 16) << 16;
                result |= Convert.ToUInt32(match.Groups["value3"].Value, 16) << 8;
                result |= Convert.ToUInt32(match.Groups["value4"].Value, 16);
            }

            return result;
        }

        /// <summary>
        /// Parses the trimmed text as an unsigned integer in the current culture. Empty, negative
        /// or non-numeric text throws, and Encode wraps the exception.
        /// </summary>
        protected object EncodeStringIDType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            return Convert.ToUInt32(value.Trim());
        }

        /// <summary>
        /// Packs the characters big-endian into a uint, the first character in the highest used
        /// byte. Four characters fill it, and an empty string gives 0.
        /// </summary>
        protected object EncodeStringAsciiType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            char[] chars = value.ToCharArray();
            uint result = 0;
            // For "AB", bitCnt starts at 8, so 'A' (0x41) lands in bits 8–15 and 'B' (0x42) in
            // bits 0–7, giving 0x4142.
            int bitCnt = 8 * (chars.Length - 1);

            foreach (char c in chars)
            {
                result |= (uint)(c << bitCnt);

                bitCnt -= 8;
            }

            return result;
        }

        /// <summary>
        /// Builds a byte array: two length bytes, high byte first, followed by the UTF-8 bytes of
        /// the text. This is the one converter here that returns an array.
        /// </summary>
        protected object EncodeStringUtf8Type(string value, Type type, DisplayFormatEnum displayFormat)
        {
            char[] vals = value.ToCharArray();
            byte[] inArray;
            byte[] outArray;

            inArray = Encoding.UTF8.GetBytes(vals);
            outArray = new byte[inArray.Length + 2];

            // The prefix is value.Length, the count of UTF-16 chars. "Hi" gives {0x00, 0x02, 0x48,
            // 0x69}.
            outArray[0] = (byte)((value.Length >> 8) & 0xff);
            outArray[1] = (byte)(value.Length & 0xff);

            for (int i = 0; i < inArray.Length; i++)
            {
                if (2 + i < outArray.Length)
                {
                    outArray[2 + i] = inArray[i];
                }
            }

            return outArray;
        }

        /// <summary>
        /// Uses the same big-endian character packing as EncodeStringAsciiType, so "AB" also gives
        /// 0x4142 here.
        /// </summary>
        protected object EncodeShortStringUtf8Type(string value, Type type, DisplayFormatEnum displayFormat)
        {
            char[] chars = value.ToCharArray();

            uint result = 0;
            int bitCnt = 8 * (chars.Length - 1);

            foreach (char c in chars)
            {
                result |= (uint)(c << bitCnt);

                bitCnt -= 8;
            }

            return result;
        }

        /// <summary>
        /// Packs characters six bits apart after subtracting 47 from each, with the first character
        /// highest. The top bit is then set, so any result, even for an empty string, is at least
        /// 0x80000000.
        /// </summary>
        protected object EncodeAscii5Type(string value, Type type, DisplayFormatEnum displayFormat)
        {
            char[] chars = value.ToCharArray();
            uint result = 0x00000000;
            ushort bitsPerChar = 6;
            // For one character the shift is 1. For two characters the shifts are 7 then 1.
            int bitShl = bitsPerChar * (chars.Length - 1) + 1;

            // Each character is packed into 6 bits, the first character in the highest bits
            foreach (char c in chars)
            {
                // Tracing "A": 65 - 47 = 18, and 18 << 1 = 36 = 0x24, so the final value is
                // 0x80000024.
                result |= (c - 47u) << bitShl;

                bitShl -= bitsPerChar;
            }

            // Set the highest bit
            result |= (uint)(0x80000000);

            return result;
        }

        /// <summary>
        /// Returns the whole number of days from 1 January 1980 to the parsed date, read in the
        /// current culture. Text that fails to parse gives 0.
        /// </summary>
        protected object EncodeDateType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            uint result = 0x00000000;

            value = value.Trim();
            DateTime origin = new DateTime(1980, 01, 01);

            DateTime newDate;
            if (DateTime.TryParse(value, out newDate))
            {
                // "1980-01-11" gives a 10-day span, so the result is 10.
                var ts = newDate - origin;
                result = (uint)ts.Days;
            }

            return result;
        }

        /// <summary>
        /// Puts the month in the low byte and the day in the next byte, read with the invariant
        /// culture. The year is dropped, and text that fails to parse gives 0.
        /// </summary>
        protected object EncodeShortDateType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            uint result = 0x00000000;

            value = value.Trim();
            DateTime newDate;

            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out newDate))
            {
                result |= (UInt32)(newDate.Month);
                // "03/15/2020" gives 3 | (15 << 8) = 0x0F03 = 3843.
                result |= (UInt32)((newDate.Day) << 8);
            }

            return result;
        }

        /// <summary>
        /// Returns the seconds from midnight to the parsed time. Text without a date is placed on
        /// the current day by DateTime.TryParse. Unparseable text gives 0.
        /// </summary>
        protected object EncodeTimeType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            uint result = 0x00000000;

            DateTime newDate;
            TimeSpan ts;

            value = value.Trim();

            if (DateTime.TryParse(value, out newDate))
            {
                // Round-tripping through the short date string in the current culture gives
                // midnight of the same day, the reference point for the span.
                DateTime tmp = DateTime.Parse(newDate.ToShortDateString());
                // An exact midnight is moved to the next day, so it encodes as 86400 rather than
                // 0. "12:30:00" gives 45000.
                if (tmp.Equals(newDate))
                {
                    newDate = newDate.AddDays(1);
                }

                ts = newDate - tmp;
                result = (uint)ts.TotalSeconds;
            }

            return result;
        }

        /// <summary>
        /// Converts a "days hours minutes" text into total minutes. Each part is optional, and text
        /// that does not match yields 0.
        /// </summary>
        protected object EncodeDurationType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            uint result = 0x00000000;

            value = value.Trim();

            // Units are recognised by their first letter (d, h, m) followed by any word
            // characters. Parts may be separated by whitespace, commas or periods, and an empty
            // string matches with a result of 0.
            Regex expression = new Regex(@"^((?<days>\d+)\s*d\w*)?[\s,.]*((?<hours>\d+)\s*h\w*)?[\s,.]*((?<minutes>\d+)\s*m\w*)?$");
            Match match = expression.Match(value);
            if (match != null && match.Success)
            {
                result += match.Groups["minutes"].Success ? Convert.ToUInt32(match.Groups["minutes"].Value) : 0;
                result += match.Groups["hours"].Success ? Convert.ToUInt32(match.Groups["hours"].Value) * 60 : 0;
                // "1d 2h 30m" gives 30 + 2·60 + 1·1440 = 1590.
                result += match.Groups["days"].Success ? Convert.ToUInt32(match.Groups["days"].Value) * 60 * 24 : 0;
            }

            return result;
        }

        /// <summary>
        /// Packs four numbers separated by "." or "-" into the bytes of a uint, the first number
        /// highest. Text that does not match yields 0.
        /// </summary>
        protected object EncodeVersionType(string value, Type type, DisplayFormatEnum displayFormat)
        {
            uint result = 0x00000000;
            Regex expression = new Regex(@"^(?<value1>\d+)\s*[.-]\s*(?<value2>\d+)\s*[.-]\s*(?<value3>\d+)\s*[.-]\s*(?<value4>\d+)$");

            value = value.Trim();

            Match match = expression.Match(value);
            if (match != null && match.Success)
            {
                result |= Convert.ToUInt32(match.Groups["value1"].Value) << 24;
                result |= Convert.ToUInt32(match.Groups["value2"].Value) << 16;
                result |= Convert.ToUInt32(match.Groups["value3"].Value) << 8;
                result |= Convert.ToUInt32(match.Groups["value4"].Value);
            }

            return result;
        }

        #region DataType Data Transformations

        /// <summary>
        /// Maps VT_ type names, including the "|VT_ARRAY" forms, to .NET types. It is filled by
        /// RegisterStringToDotnetTypes in the constructor.
        /// </summary>
        protected Dictionary<string, Type> string2TypeMapping;

        /// <summary>
        /// Null, blank or VT_EMPTY (compared after trimming, case-insensitive) give null. Any other
        /// name must match a key exactly, including case and spacing, or an ArgumentException is
        /// thrown.
        /// </summary>
        protected Type String2Type(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return null;
            }

            if (string.Equals("VT_EMPTY", input.Trim().ToUpper()))
            {
                return null;
            }

            if (string2TypeMapping.ContainsKey(input))
            {
                return string2TypeMapping[input];
            }

            throw new ArgumentException(@"Invalid DataType char in ParameterDataProvider.CreateParameter().DataType");
        }

        /// <summary>
        /// Adds 14 scalar names and 15 array names. Array names are the element name plus
        /// "|VT_ARRAY". VT_VARIANT appears only in its array form, mapped to object[].
        /// </summary>
        private void RegisterStringToDotnetTypes()
        {
            string2TypeMapping = new Dictionary<string, Type>();

            string2TypeMapping.Add("VT_BOOL", typeof(bool));
            string2TypeMapping.Add("VT_I1", typeof(sbyte));
            string2TypeMapping.Add("VT_I2", typeof(short));
            string2TypeMapping.Add("VT_I4", typeof(int));
            string2TypeMapping.Add("VT_I8", typeof(long));
            string2TypeMapping.Add("VT_UI1", typeof(byte));
            string2TypeMapping.Add("VT_UI2", typeof(ushort));
            string2TypeMapping.Add("VT_UI4", typeof(uint));
            string2TypeMapping.Add("VT_UI8", typeof(ulong));
            string2TypeMapping.Add("VT_R4", typeof(float));
            string2TypeMapping.Add("VT_R8", typeof(double));              
            string2TypeMapping.Add("VT_CY", typeof(decimal));
            string2TypeMapping.Add("VT_DATE", typeof(DateTime));
            string2TypeMapping.Add("VT_BSTR", typeof(string));

            string2TypeMapping.Add("VT_BOOL|VT_ARRAY", typeof(bool[]));
            string2TypeMapping.Add("VT_I1|VT_ARRAY", typeof(sbyte[]));
            string2TypeMapping.Add("VT_I2|VT_ARRAY", typeof(short[]));
            string2TypeMapping.Add("VT_I4|VT_ARRAY", typeof(int[]));
            string2TypeMapping.Add("VT_I8|VT_ARRAY", typeof(long[]));
            string2TypeMapping.Add("VT_UI1|VT_ARRAY", typeof(byte[]));
            string2TypeMapping.Add("VT_UI2|VT_ARRAY", typeof(ushort[]));
            string2TypeMapping.Add("VT_UI4|VT_ARRAY", typeof(uint[]));
            string2TypeMapping.Add("VT_UI8|VT_ARRAY", typeof(ulong[]));
            string2TypeMapping.Add("VT_R4|VT_ARRAY", typeof(float[]));
            string2TypeMapping.Add("VT_R8|VT_ARRAY", typeof(double[]));
            string2TypeMapping.Add("VT_CY|VT_ARRAY", typeof(decimal[]));
            string2TypeMapping.Add("VT_DATE|VT_ARRAY", typeof(DateTime[]));
            string2TypeMapping.Add("VT_BSTR|VT_ARRAY", typeof(string[]));
            string2TypeMapping.Add("VT_VARIANT|VT_ARRAY", typeof(object[]));
        }

        /// <summary>
        /// The reverse direction: .NET types to VarEnum codes. It is filled by
        /// RegisterDotnetTypesToOpcdaTypes in the constructor.
        /// </summary>
        protected Dictionary<Type, VarEnum> DotnetTypeToOpcMapping;

        /// <summary>
        /// A null type maps to VT_EMPTY. A type missing from the table throws ArgumentException
        /// rather than returning a default.
        /// </summary>
        private VarEnum DotnetType2VarEnum(Type type)
        {
            if (type == null)
            {
                return VarEnum.VT_EMPTY;
            }

            if (DotnetTypeToOpcMapping.ContainsKey(type))
            {
                return DotnetTypeToOpcMapping[type];
            }

            throw new ArgumentException(@"Parameter with the given TypeCode can not be handled.");
        }

        /// <summary>
        /// Array types combine the element code with the VT_ARRAY flag by bitwise OR. For example,
        /// int[] becomes VT_I4 | VT_ARRAY = 3 | 0x2000 = 0x2003.
        /// </summary>
        private void RegisterDotnetTypesToOpcdaTypes()
        {
            DotnetTypeToOpcMapping = new Dictionary<Type, VarEnum>();

            DotnetTypeToOpcMapping.Add(typeof(short), VarEnum.VT_I2);
            DotnetTypeToOpcMapping.Add(typeof(int), VarEnum.VT_I4);
            DotnetTypeToOpcMapping.Add(typeof(long), VarEnum.VT_I8);
            DotnetTypeToOpcMapping.Add(typeof(byte), VarEnum.VT_UI1);
            DotnetTypeToOpcMapping.Add(typeof(ushort), VarEnum.VT_UI2);
            DotnetTypeToOpcMapping.Add(typeof(uint), VarEnum.VT_UI4);
            DotnetTypeToOpcMapping.Add(typeof(ulong), VarEnum.VT_UI8);
            DotnetTypeToOpcMapping.Add(typeof(float), VarEnum.VT_R4);
            DotnetTypeToOpcMapping.Add(typeof(double), VarEnum.VT_R8);
            DotnetTypeToOpcMapping.Add(typeof(bool), VarEnum.VT_BOOL);
            DotnetTypeToOpcMapping.Add(typeof(sbyte), VarEnum.VT_I1);
            DotnetTypeToOpcMapping.Add(typeof(decimal), VarEnum.VT_CY);
            DotnetTypeToOpcMapping.Add(typeof(DateTime), VarEnum.VT_DATE);
            DotnetTypeToOpcMapping.Add(typeof(string), VarEnum.VT_BSTR);

            DotnetTypeToOpcMapping.Add(typeof(short[]), VarEnum.VT_I2 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(int[]), VarEnum.VT_I4 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(long[]), VarEnum.VT_I8 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(byte[]), VarEnum.VT_UI1 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(ushort[]), VarEnum.VT_UI2 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(uint[]), VarEnum.VT_UI4 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(ulong[]), VarEnum.VT_UI8 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(float[]), VarEnum.VT_R4 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(double[]), VarEnum.VT_R8 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(bool[]), VarEnum.VT_BOOL | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(sbyte[]), VarEnum.VT_I1 | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(decimal[]), VarEnum.VT_CY | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(DateTime[]), VarEnum.VT_DATE | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(string[]), VarEnum.VT_BSTR | VarEnum.VT_ARRAY);
            DotnetTypeToOpcMapping.Add(typeof(object[]), VarEnum.VT_VARIANT | VarEnum.VT_ARRAY);
        }
        #endregion
    }
}
