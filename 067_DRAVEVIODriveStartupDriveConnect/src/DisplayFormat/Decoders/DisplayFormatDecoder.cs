namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Decoders
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;

    using Api.DisplayFormat;

    using Core.Lib;
    using Core.Lib.Converters;

    using static Core.Lib.Converters.UInt32Converter;

    /// <summary>
    /// Responsible for decode.
    /// </summary>
    public class DisplayFormatDecoder : IDisplayFormatDecoder
    {
        #region Fields

        /// <summary>
        /// The converters.
        /// </summary>
        protected Dictionary<DisplayFormatEnum, Func<object, string>> converters =
            new Dictionary<DisplayFormatEnum, Func<object, string>>();

        /// <summary>
        /// The display format description fetcher.
        /// </summary>
        protected IDisplayFormatDescriptionFetcher displayFormatDescriptionFetcher;

        /// <summary>
        /// The type 2 string mapping.
        /// </summary>
        protected Dictionary<Type, string> type2StringMapping;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayFormatDecoder"/> class.
        /// </summary>
        public DisplayFormatDecoder()
        {
            this.type2StringMapping = new Dictionary<Type, string>();
            this.displayFormatDescriptionFetcher = new UnicosDisplayFormatDescriptionFetcher();
            // Converters are registered before the type mapping is filled. Both run during
            // construction, so virtual members that subclasses override must not rely on state set
            // after this point.
            this.RegisterConverters();
            this.InitializeMapping();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets a value indicating whether is display format value required.
        /// </summary>
        public virtual bool IsDisplayFormatValueRequired => true;

        /// <summary>
        /// Gets the packed boolean hex format.
        /// </summary>
        protected virtual string PackedBooleanHexFormat => "{0:X}";

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Decodes the specified value.
        /// </summary>
        /// <param name="value">Object to decode to string format</param>
        /// <returns>String representation.</returns>
        public virtual string Decode(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString();
        }

        /// <summary>
        ///     Decodes the specified display unit.
        /// </summary>
        /// <param name="displayUnit">The display unit.</param>
        /// <param name="value">The value.</param>
        /// <returns>The specified string representation if value.</returns>
        /// <exception cref="System.ArgumentException">No converter is registered for the display format.</exception>
        public virtual string Decode(DisplayUnit displayUnit, object value)
        {
            // Every DisplayFormatEnum value that callers pass must have an entry from
            // RegisterConverters, otherwise this throws ArgumentException.
            if (!this.converters.ContainsKey(displayUnit.DisplayFormat))
            {
                throw new ArgumentException("No converter for display format = "
                                            + displayUnit.DisplayFormat, nameof(displayUnit));
            }

            return this.converters[displayUnit.DisplayFormat](value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the display format description.
        /// </summary> 
        /// <param name="displayUnit">The display unit.</param>
        /// <returns> The display format description. </returns>
        public string GetDisplayFormatDescription(DisplayUnit displayUnit)
        {
            return this.displayFormatDescriptionFetcher.GetDisplayFormatDescription(displayUnit);
        }

        /// <summary>
        /// The decode ascii 5 type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeAscii5Type(object value)
        {
            // Five 6-bit characters are read from bits 30..1. Bit 0 must be clear and bit 23 must
            // be set, otherwise the result is an empty string.
            var numberAsBits = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();

            var mustBeZeroBit = numberAsBits & 1;
            // Bit 23 lies inside the second character group (bits 19..24), so it also affects that
            // character's value.
            var mustBeSetBit = numberAsBits & 0x800000; // bit 23

            // bit 0 must be zero
            if (mustBeZeroBit != 0)
            {
                return string.Empty;
            }

            var startBitNumber = 25;

            while (startBitNumber >= 0)
            {
                // Each 6-bit group is offset from '/', so group 1 gives '0' and group 18 gives
                // 'A'. The shifts run 25, 19, 13, 7, 1, so bit 0 and bit 31 are never part of a
                // character.
                var charBits = (char)('/' + ((numberAsBits >> startBitNumber) & 0x3F));
                stringBuilder.Append($"{charBits}");

                startBitNumber -= 6;
            }

            // This is checked only after the loop, but any failure still returns an empty string
            // rather than a partial one.
            if (mustBeSetBit == 0)
            {
                return string.Empty;
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        ///     The decode binary 32.
        /// </summary>
        /// <param name="value">Value to be converted.</param>
        /// <returns>String representation of decoded value.</returns>
        protected string DecodeBinary32(object value)
        {
            uint number = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();
            int bitsInGroup = 0;
            // All 32 bits are printed, most significant first, with a space after every fourth
            // bit. This includes a trailing space after the last group.
            for (int i = 31; i >= 0; i--)
            {
                if (((number >> i) & 1) == 0)
                {
                    stringBuilder.Append("0");
                }
                else
                {
                    stringBuilder.Append("1");
                }

                bitsInGroup++;
                if (bitsInGroup % 4 == 0)
                {
                    stringBuilder.Append(" ");
                    bitsInGroup = 0;
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The decode binary 7.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeBinary7(object value)
        {
            var valueAsBits = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();
            const int DigitMaxIndex = 7;
            int bitsInGroup = 0;

            // Eight bits (7..0) are printed in two groups of four, each followed by a space.
            for (int i = DigitMaxIndex; i >= 0; i--)
            {
                stringBuilder.Append(((valueAsBits >> i) & 0x01) == 0 ? "0" : "1");
                bitsInGroup++;
                if (bitsInGroup % 4 == 0)
                {
                    stringBuilder.Append(" ");
                    bitsInGroup = 0;
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The decode bit pointer.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeBitPointer(object value)
        {
            var valueAsBits32 = ConvertToUInt32(value);

            // Byte 1 is the selector. When it is zero, the whole value is shown as a plain
            // unsigned number.
            var time = valueAsBits32 >> 8 & 0xFF;

            if (time == 0)
            {
                return valueAsBits32.ToString();
            }

            var bitLow = valueAsBits32 & 0xFF;
            var bitHigh = valueAsBits32 >> 16 & 0xFF;
            var minToMaxSelected = (valueAsBits32 >> 28 & 0x1) == 0x1;
            // Example: 0x10030507 gives byte1 5, byte0 7, byte2 3, and bit 28 set, so the result
            // is "5, 7, 3+".
            return $"{time}, {bitLow}, {bitHigh}{(minToMaxSelected ? "+" : string.Empty)}";
        }

        /// <summary>
        /// The decode date type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeDateType(object value)
        {
            var valueAsBits32 = ConvertToUInt32(value);
            var startDate = new DateTime(1980, 1, 1);

            // The value counts whole days from 1980-01-01, so 1 gives 1980-01-02T00:00:00.000000.
            // A count that passes year 9999 makes AddDays throw ArgumentOutOfRangeException.
            var date = startDate.AddDays(valueAsBits32);

            var delimiter = string.Empty;
            // No culture is passed, so the current culture supplies the time separator.
            return date.ToString("yyyy-MM-dd" + delimiter + "T" + delimiter + "HH:mm:ss.ffffff");
        }

        /// <summary>
        /// The decode duration type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeDurationType(object value)
        {
            var valueAsBits32 = ConvertToUInt32(value);
            var startDate = new DateTime(1980, 1, 1);

            // The value counts minutes. Example: 1500 gives "1:01:00". The day count is unpadded
            // and grows without limit.
            var date = startDate.AddMinutes(valueAsBits32);
            var duration = date - startDate;

            return $"{duration.Days}:{duration.Hours:00}:{duration.Minutes:00}";
        }

        /// <summary>
        ///     The DecodeHex8 mask type.
        /// </summary>
        /// <param name="value">The Value to decode to string format </param>
        /// <returns>String decoded from input value.</returns>
        protected string DecodeHex8MaskType(object value)
        {
            var valueAsBits32 = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();
            var stringFormats = new[] { "{0:X2}", "{0:X2}", "{0:X2}", "{0:X2}" };
            string delimiter = string.Empty;
            for (int i = 0, j = 24; j >= 0; i++, j -= 8)
            {
                // The four bytes are emitted high to low as two-digit hexadecimal numbers.
                var byteAsBits = (valueAsBits32 >> j) & 0xFF;
                stringBuilder.Append(string.Format(stringFormats[i], byteAsBits));
                if (j > 1)
                {
                    stringBuilder.Append(delimiter);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The decode integer decimals 0.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals0(object value) =>
            Convert.ToDouble(value).ToString("F0");

        /// <summary>
        /// The decode integer decimals 1.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals1(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 10u);

        /// <summary>
        /// The decode integer decimals 10.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals10(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 1000000000u);

        /// <summary>
        /// The decode integer decimals 2.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals2(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 100u);

        /// <summary>
        /// The decode integer decimals 3.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals3(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 1000u);

        /// <summary>
        /// The decode integer decimals 4.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals4(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 10000u);

        /// <summary>
        /// The decode integer decimals 5.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals5(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 100000u);

        /// <summary>
        /// The decode integer decimals 6.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals6(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 1000000u);

        /// <summary>
        /// The decode integer decimals 7.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals7(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 10000000u);

        /// <summary>
        /// The decode integer decimals 8.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals8(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 100000000u);

        /// <summary>
        /// The decode integer decimals 9.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimals9(object value) =>
            this.DecodeIntegerDecimalsCommon(value, 1000000000u);

        /// <summary>
        /// The decode integer decimals common.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="div">
        /// The div.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeIntegerDecimalsCommon(object value, uint div)
        {
            // (int)Math.Log10(div) counts the zeros of a power of ten, for example 1000 gives 3
            // and so "F3". Output uses the current culture's decimal separator.
            string format = "F" + (int)Math.Log10(div);
            double val = Convert.ToDouble(value);
            // Integer raw values are treated as scaled by div, while float and double are treated
            // as already scaled. With div 100, raw 12345 gives "123.45", but 123.45f stays 123.45.
            if (value.GetType() != typeof(float) && value.GetType() != typeof(double))
            {
                val /= Math.Pow(10, (int)Math.Log10(div));
            }

            return val.ToString(format);
        }

        /// <summary>
        /// The decode packed boolean bin.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodePackedBooleanBin(object value)
        {
            var valueAsBits = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();
            // Only the low 16 bits are shown, with no grouping. Example: 0x12345 gives
            // "0010001101000101".
            for (int i = 15; i >= 0; i--)
            {
                stringBuilder.Append(((valueAsBits >> i) & 0x1) == 0
                                         ? "0"
                                         : "1");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The decode packed boolean hex.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodePackedBooleanHex(object value)
        {
            var converted = ConvertToUInt32(value);

            // The output pattern comes from the overridable PackedBooleanHexFormat, so subclasses
            // change the hex layout there.
            return string.Format(this.PackedBooleanHexFormat, converted);
        }

        /// <summary>
        /// The decode parameter index.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeParameterIndex(object value)
        {
            double intValue = Convert.ToDouble(value);
            var groupDelimiter = string.Empty;
            // The group is the value divided by 256 and the parameter is the remainder. Example:
            // 1027 gives group 4 and parameter 3, so "4.3". Fractions are truncated by the uint
            // casts.
            uint groupId = (uint)(intValue / 256);
            uint paramId = (uint)(intValue - groupId * 256u);
            var result = $"{groupId:D}{groupDelimiter}.{paramId}";

            return result;
        }

        /// <summary>
        /// The decode parameter index data type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeParameterIndexDataType(object value)
        {
            var valueAsBits32 = ConvertToUInt32(value);

            // Byte 0 is the index, byte 1 the group and byte 2 a VarEnum code. Byte 3 is ignored.
            var paramIndex = valueAsBits32 & 0xFF;
            var groupId = (valueAsBits32 >> 8) & 0xFF;
            var dataType = (VarEnum)((valueAsBits32 >> 16) & 0xFF);

            // When the data type byte maps to no system type, the raw number is returned instead
            // of the pointer text.
            if (dataType.GetSystemType() == null)
            {
                return valueAsBits32.ToString();
            }

            var groupDelimiter = string.Empty;
            string unit;
            // Only VT_VARIANT and VT_I1 get their own label, and every other recognized type is
            // shown as "UI4". Example: 0x00030402 with VT_I4 (3) gives "4.2 / UI4".
            switch (dataType)
            {
                case VarEnum.VT_VARIANT:
                    unit = "VAR";
                    break;
                case VarEnum.VT_I1:
                    unit = "I1";
                    break;
                default:
                    unit = "UI4";
                    break;
            }

            return $"{groupId}{groupDelimiter}.{paramIndex} / {unit}";
        }

        /// <summary>
        /// The decode passcode mask.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodePasscodeMask(object value)
        {
            // The output is always six asterisks, whatever the value, so the stored passcode never
            // reaches the text.
            return new string('*', 6);
        }

        /// <summary>
        /// The decode short date type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeShortDateType(object value)
        {
            var valueAsBits32 = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();
            var dateDelimiter = string.Empty;
            for (int i = 8; i >= 0; i -= 8)
            {
                // Only the two low bytes are used, high byte first, each padded to two digits.
                // Example: 0x0C1F gives "12" then "31".
                var byteAsBits = (valueAsBits32 >> i) & 0xFF;
                stringBuilder.Append($"{byteAsBits:D2}");
                if (i > 1)
                {
                    stringBuilder.Append(dateDelimiter);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The decode short string utf 8 type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeShortStringUtf8Type(object value)
        {
            var numberAsBits = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();
            for (int i = 24; i >= 0; i -= 8)
            {
                // The four bytes become characters, high byte first. Zero bytes stay in the result
                // as '\0' characters.
                var charBits = (char)((numberAsBits >> i) & 0xFF);
                stringBuilder.Append($"{charBits}");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The decode string ascii type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeStringAsciiType(object value)
        {
            var numberAsBits = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();
            for (int i = 24; i >= 0; i -= 8)
            {
                // The four bytes become characters, high byte first. Zero bytes stay in the result
                // as '\0' characters.
                var charBits = (char)((numberAsBits >> i) & 0xFF);
                stringBuilder.Append($"{charBits}");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The decode string utf 8 type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeStringUtf8Type(object value)
        {
            // The value must be a byte[], otherwise the cast throws InvalidCastException.
            var bytesAsInput = (byte[])value;
            // When the first byte is zero and there are at least two bytes, the first two bytes
            // are skipped. A two-byte input then yields an empty string.
            if (bytesAsInput.Length > 1 && bytesAsInput[0] == 0)
            {
                return new string(Encoding.UTF8.GetChars(bytesAsInput, 2, bytesAsInput.Length - 2));
            }

            return new string(Encoding.UTF8.GetChars(bytesAsInput, 0, bytesAsInput.Length));
        }

        /// <summary>
        /// The decode time type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeTimeType(object value)
        {
            var valueAsBits32 = ConvertToUInt32(value);
            var startDate = new DateTime(1980, 1, 1);

            // The value counts seconds from 1980-01-01, so 3600 gives 1980-01-01T01:00:00. The
            // uint range fits within DateTime.
            var date = startDate.AddSeconds(valueAsBits32);

            string quote = "\"";
            // The quotes make T a literal in the custom format. InvariantCulture keeps ':' as the
            // separator.
            return date.ToString(
                "yyyy-MM-dd" + quote + "T" + quote + "HH:mm:ss",
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The decode uint 8 mask type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeUint8MaskType(object value)
        {
            var valueAsBits32 = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();
            var stringFormats = new[] { "{0}", "{0}", "{0}", "{0}" };
            string delimiter = string.Empty;
            for (int i = 0, j = 24; j >= 0; i++, j -= 8)
            {
                // The four bytes are emitted high to low as decimal numbers.
                var byteAsBits = (valueAsBits32 >> j) & 0xFF;
                stringBuilder.Append(string.Format(stringFormats[i], byteAsBits));
                if (j > 1)
                {
                    stringBuilder.Append(delimiter);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The decode value pointer.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeValuePointer(object value)
        {
            var valueAsBits32 = ConvertToUInt32(value);
            var bitSelection = (valueAsBits32 >> 28 & 0x1) != 0;
            var bitIndex = valueAsBits32 >> 8 & 0xFF;
            var valueIndex = valueAsBits32 & 0xFF;

            // Byte 1 is the selector here too, and zero falls back to the raw decimal number.
            // Example: 0x10000A14 gives "10, 20+".
            if (bitIndex == 0)
            {
                return valueAsBits32.ToString();
            }

            return $"{bitIndex}, {valueIndex}{(bitSelection ? "+" : string.Empty)}";
        }

        /// <summary>
        /// The decode version.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="stringFormats">
        /// The string formats.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeVersion(object value, string[] stringFormats)
        {
            var valueAsBits32 = ConvertToUInt32(value);
            var stringBuilder = new StringBuilder();
            var versionSnippetDelimiter = string.Empty;
            for (int i = 0, j = 24; j >= 0; i++, j -= 8)
            {
                // Byte i is taken from shift 24 - 8i and printed with stringFormats[i], so the
                // array must hold at least four entries.
                var byteAsBits = (valueAsBits32 >> j) & 0xFF;
                stringBuilder.Append(string.Format(stringFormats[i], byteAsBits));
                if (j > 1)
                {
                    stringBuilder.Append(versionSnippetDelimiter);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The decode version type.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeVersionType(object value)
        {
            // The second byte is padded to two digits. Example: 0x01020304 yields the pieces "1",
            // "02", "3", "4".
            string[] stringFormats = { "{0:D}", "{0:D2}", "{0}", "{0}" };

            return this.DecodeVersion(value, stringFormats);
        }

        /// <summary>
        /// The decode version type in simple format.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string DecodeVersionTypeInSimpleFormat(object value)
        {
            // Same byte order as DecodeVersionType, with the second byte padded to two digits.
            string[] stringFormats = { "{0:D}", "{0:D2}", "{0:D}", "{0:D}" };

            return this.DecodeVersion(value, stringFormats);
        }

        /// <summary>
        /// The register converter.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="converter">
        /// The converter.
        /// </param>
        /// <summary>
        /// The raw value as the 32 bits it carries (see Core.Lib's UInt32Converter).
        /// </summary>
        private static uint ConvertToUInt32(object value) => value.ConvertToUInt32();

        protected void RegisterConverter(DisplayFormatEnum type, Func<object, string> converter)
        {
            // Dictionary.Add throws on a repeated key, so a format can be registered only once. A
            // subclass that adds a format already registered here will fail in the constructor.
            this.converters.Add(type, converter);
        }

        /// <summary>
        /// The register converters.
        /// </summary>
        protected void RegisterConverters()
        {
            this.RegisterConverter(DisplayFormatEnum.na_00, this.DecodeIntegerDecimals0);
            this.RegisterConverter(DisplayFormatEnum.Decimals_01, this.DecodeIntegerDecimals1);
            this.RegisterConverter(DisplayFormatEnum.Decimals_02, this.DecodeIntegerDecimals2);
            this.RegisterConverter(DisplayFormatEnum.Decimals_03, this.DecodeIntegerDecimals3);
            this.RegisterConverter(DisplayFormatEnum.Decimals_04, this.DecodeIntegerDecimals4);
            this.RegisterConverter(DisplayFormatEnum.Decimals_05, this.DecodeIntegerDecimals5);
            this.RegisterConverter(DisplayFormatEnum.Decimals_06, this.DecodeIntegerDecimals6);
            this.RegisterConverter(DisplayFormatEnum.Decimals_07, this.DecodeIntegerDecimals7);
            this.RegisterConverter(DisplayFormatEnum.Decimals_08, this.DecodeIntegerDecimals8);
            this.RegisterConverter(DisplayFormatEnum.Decimals_09, this.DecodeIntegerDecimals9);
            this.RegisterConverter(DisplayFormatEnum.Decimals_10, this.DecodeIntegerDecimals10);
            this.RegisterConverter(DisplayFormatEnum.Binary_7, this.DecodeBinary7);
            this.RegisterConverter(DisplayFormatEnum.Binary_16, this.DecodePackedBooleanBin);
            this.RegisterConverter(DisplayFormatEnum.Hex_16, this.DecodePackedBooleanHex);
            this.RegisterConverter(DisplayFormatEnum.Binary_addr, this.DecodePackedBooleanBin);
            this.RegisterConverter(DisplayFormatEnum.Hex_addr, this.DecodePackedBooleanHex);
            this.RegisterConverter(DisplayFormatEnum.Binary_32, this.DecodeBinary32);
            this.RegisterConverter(DisplayFormatEnum.Packed_Hex_16, this.DecodePackedBooleanHex);
            this.RegisterConverter(DisplayFormatEnum.ASCII_5, this.DecodeAscii5Type);
            this.RegisterConverter(DisplayFormatEnum.String_ASCII, this.DecodeStringAsciiType);
            this.RegisterConverter(DisplayFormatEnum.Short_String_UTF8, this.DecodeShortStringUtf8Type);
            this.RegisterConverter(DisplayFormatEnum.String_UTF8, this.DecodeStringUtf8Type);
            this.RegisterConverter(DisplayFormatEnum.Value_Pointer, this.DecodeValuePointer);
            this.RegisterConverter(DisplayFormatEnum.Bit_Pointer, this.DecodeBitPointer);
            this.RegisterConverter(DisplayFormatEnum.Passcode_Mask, this.DecodePasscodeMask);
            this.RegisterConverter(DisplayFormatEnum.UInt8_IP_Mask, this.DecodeUint8MaskType);
            this.RegisterConverter(DisplayFormatEnum.Hex8_IP_Mask, this.DecodeHex8MaskType);
            this.RegisterConverter(DisplayFormatEnum.Version, this.DecodeVersionType);
            this.RegisterConverter(DisplayFormatEnum.SimpleVersion, this.DecodeVersionTypeInSimpleFormat);
            this.RegisterConverter(DisplayFormatEnum.Param_Index, this.DecodeParameterIndex);
            this.RegisterConverter(DisplayFormatEnum.Param_Index_Data_Type, this.DecodeParameterIndexDataType);
            this.RegisterConverter(DisplayFormatEnum.Date, this.DecodeDateType);
            this.RegisterConverter(DisplayFormatEnum.Short_Date, this.DecodeShortDateType);
            this.RegisterConverter(DisplayFormatEnum.Time, this.DecodeTimeType);
            this.RegisterConverter(DisplayFormatEnum.Duration, this.DecodeDurationType);
        }

        private void InitializeMapping()
        {
            // Keys must be unique, because Dictionary.Add throws on a second entry for the same
            // type.
            type2StringMapping.Add(typeof(float), "REAL");
            type2StringMapping.Add(typeof(double), "DOUBLE");
            type2StringMapping.Add(typeof(decimal), "DECIMAL");
            type2StringMapping.Add(typeof(sbyte), "SINT");
            type2StringMapping.Add(typeof(byte), "USINT");
            type2StringMapping.Add(typeof(ushort), "UINT");
            type2StringMapping.Add(typeof(short), "INT");
            type2StringMapping.Add(typeof(uint), "UDINT");
            type2StringMapping.Add(typeof(int), "DINT");
            type2StringMapping.Add(typeof(ulong), "ULINT");
            type2StringMapping.Add(typeof(long), "LINT");
            type2StringMapping.Add(typeof(bool), "BOOL");
            type2StringMapping.Add(typeof(DateTime), "DateTime");
            type2StringMapping.Add(typeof(string), "STRING");
            type2StringMapping.Add(typeof(float[]), "REAL_ARRAY");
            type2StringMapping.Add(typeof(double[]), "DOUBLE_ARRAY");
            type2StringMapping.Add(typeof(decimal[]), "DECIMAL_ARRAY");
            type2StringMapping.Add(typeof(sbyte[]), "SINT_ARRAY");
            type2StringMapping.Add(typeof(byte[]), "USINT_ARRAY");
            type2StringMapping.Add(typeof(ushort[]), "UINT_ARRAY");
            type2StringMapping.Add(typeof(short[]), "INT_ARRAY");
            type2StringMapping.Add(typeof(uint[]), "UDINT_ARRAY");
            type2StringMapping.Add(typeof(int[]), "DINT_ARRAY");
            type2StringMapping.Add(typeof(ulong[]), "ULINT_ARRAY");
            type2StringMapping.Add(typeof(long[]), "LINT_ARRAY");
            type2StringMapping.Add(typeof(bool[]), "BOOL_ARRAY");
            type2StringMapping.Add(typeof(DateTime[]), "DATETIME_ARRAY");
            type2StringMapping.Add(typeof(string[]), "STRING_ARRAY");
            type2StringMapping.Add(typeof(object[]), "VARIANT_ARRAY");
        }

        /// <summary>
        /// The type 2 string.
        /// </summary>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        protected string Type2String(Type input)
        {
            // A null type maps to "EMPTY". Lookups match the exact type only, so a derived or
            // unlisted type gives "UNKNOWN".
            if (input == null) return "EMPTY";

            return type2StringMapping.ContainsKey(input) ? type2StringMapping[input] : "UNKNOWN";
        }

        #endregion
    }
}
