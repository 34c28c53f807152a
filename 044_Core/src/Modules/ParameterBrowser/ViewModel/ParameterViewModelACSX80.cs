/*
 * Converts between raw drive parameter values and their text form for ACSX80 drives, in both
 * directions. ConvertToValue parses user text by checking prefixes first ("16#", "2#", TRUE/FALSE,
 * ".", "$") and then the parameter's Type. The Format overrides turn raw unsigned values back into
 * text. All pointer handling goes through NewParameterPointer, which picks the pointer class from
 * the wrapped parameter's Type. So pointer parsing and formatting only work for the four pointer
 * and index types, and throw for any other. Index folds the instance number into the high bits so
 * that several instances of one parameter get distinct indexes.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Globalization;
using System.Linq;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    /// <summary>
    /// Overrides the base parameter view model's parsing and formatting hooks with ACSX80
    /// encodings; the three constructors only forward to the base class.
    /// </summary>
    public class ParameterViewModelACSX80 : ParameterViewModel
    {
        public ParameterViewModelACSX80(IDriveParameterSource parentParameterSource, IDriveParameter parameter) : base(parentParameterSource, parameter) { }
        public ParameterViewModelACSX80(IDriveParameterSource parentParameterSource) : base(parentParameterSource) { }
        public ParameterViewModelACSX80(IDriveParameter parameter) : base(parameter) { }

        /// <summary>
        /// Example: parameter index 0x0105 with UniqueInstanceNumber 2 gives 0x0105 + (2 &lt;&lt;
        /// 16) = 0x20105. A null or zero instance number returns the plain index.
        /// </summary>
        public override int Index
        {
            get
            {
                if (UniqueInstanceNumber != null && UniqueInstanceNumber > 0)
                    return ((IDriveParameter)Parameter).Index + ((int)UniqueInstanceNumber << 16);
                else
                    return ((IDriveParameter)Parameter).Index;
            }
            // The value is stored as given, with no instance bits removed. It is silently dropped
            // when Parameter is not a DriveParameter.
            set
            {
                if (Parameter is DriveParameter driveParameter)
                    driveParameter.Index = value;
            }
        }

        /// <summary>
        /// Any exception from a branch reaches the outer catch, so unparsable text yields null
        /// rather than throwing. The order of the checks matters: for example, "$01.02" is taken by
        /// the "$" binary branch before the Hex8Mask type check is reached.
        /// </summary>
        public override object ConvertToValue(string valueString, IDriveParameter driveParameter)
        {
            try
            {
                // Only uppercase "H" is removed, and it is removed everywhere in the string;
                // TimeOfDay text keeps it.
                if (driveParameter.Type != DriveParameterType.TimeOfDay)
                {
                    valueString = valueString.Replace("H", string.Empty);
                }
                if (valueString.StartsWith("16#", true, CultureInfo.InvariantCulture))
                {
                    // Example: "16#1A" gives 26 as a uint. The prefix check ignores case.
                    return Convert.ToUInt32(valueString.Substring(3), 16);
                }
                else if (valueString.StartsWith("2#", true, CultureInfo.InvariantCulture))
                {
                    return Convert.ToUInt32(valueString.Substring(2), 2);
                }
                else if (valueString.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase))
                {
                    // TRUE and FALSE are stored as pointer values. NewParameterPointer returns
                    // null for types other than the pointer and index types, which throws here
                    // and gives null.
                    var p = NewParameterPointer();
                    p.SetParameterBooleanValue(true);
                    return p.Value;
                }
                else if (valueString.Equals("FALSE", StringComparison.InvariantCultureIgnoreCase))
                {
                    var p = NewParameterPointer();
                    p.SetParameterBooleanValue(false);
                    return p.Value;
                }
                else if (valueString.StartsWith(".", true, CultureInfo.InvariantCulture))
                {
                    return ConvertToBitPointer(valueString).Value;
                }
                else if (valueString.StartsWith("$", true, CultureInfo.InvariantCulture))
                {
                    return ConvertBinaryStringToValue(valueString);
                }
                else if (driveParameter.Type == DriveParameterType.Uint8Mask)
                    return FormatUint8Mask(valueString);
                else if (driveParameter.Type == DriveParameterType.Hex8Mask)
                    return FormatHex8Mask(valueString);
                else if (driveParameter.Type == DriveParameterType.Version)
                {
                    var valueArray = valueString.Split('.');
                    if (valueArray.Length == 2)
                    {
                        // Example: "3.12" gives 3 * 256 + 12 = 780. Any other number of parts
                        // gives null.
                        return (Convert.ToUInt32(valueArray[0]) * 256) + Convert.ToUInt32(valueArray[1]);
                    }
                    return null;
                }
                else if (driveParameter.Type == DriveParameterType.Duration)
                {
                    var valueArray = valueString.Split(':');
                    if (valueArray.Length == 3)
                    {
                        try
                        {
                            uint hour = Convert.ToUInt32(valueArray[0]);
                            hour = hour > 24 ? 24 : hour;
                            // The result is in seconds and the hour is capped at 24. Example:
                            // "25:10:05" gives 24 * 3600 + 10 * 60 + 5 = 87005.
                            return hour * 3_600 + Convert.ToUInt32(valueArray[1]) * 60 + Convert.ToUInt32(valueArray[2]);
                        }
                        catch
                        {
                            // Only this inner catch returns 0; a wrong part count returns null
                            // instead.
                            return 0;
                        }
                    }
                    return null;
                }
                else if (driveParameter.Type == DriveParameterType.TimeOfDay)
                {
                    char[] delimiters = new char[] { ' ', ':' };
                    // Splitting on both space and colon accepts text such as "1 02:03", which
                    // gives 1 * 1440 + 2 * 60 + 3 = 1563.
                    var valueArray = valueString.Split(delimiters);
                    if (valueArray.Length == 3)
                    {
                        var minTotal = Convert.ToUInt32(valueArray[0]) * 1_440 + Convert.ToUInt32(valueArray[1]) * 60 + Convert.ToUInt32(valueArray[2]);
                        // The sum is capped, not rejected. Example: "46 00:00" sums to 66240 and
                        // returns 65535.
                        if (minTotal > UInt16.MaxValue)
                        {
                            return UInt16.MaxValue;
                        }
                        return minTotal;
                    }
                    return null;
                }
                else if (driveParameter.Type >= DriveParameterType.IQ1 && driveParameter.Type <= DriveParameterType.IQ31)
                {
                    // IQ1 maps to format 1, and each later enum member adds one. This relies on
                    // IQ1 to IQ31 being consecutive in the enum.
                    var iqNumber = new IQNumber((uint)1 + ((uint)driveParameter.Type - (uint)DriveParameterType.IQ1));
                    // When SetValue reports failure, the method returns null rather than a raw
                    // value.
                    if (iqNumber.SetValue(valueString))
                        return iqNumber.GetRawValue();
                    return null;
                }
                else
                {
                    ValueListItem valueListItem = null;
                    if (ValueList != null)
                        valueListItem = ValueList.FirstOrDefault(p => p.Name.Replace("H", string.Empty).ToUpper() == valueString.ToUpper());
                    if (valueListItem != null)
                    {
                        return valueListItem.Value;
                    }
                    else
                    {
                        var v = valueString;
                        // A decimal comma is accepted by turning it into a point before the
                        // invariant-culture parse.
                        if (v.Contains(','))
                            v = v.Replace(',', '.');

                        try
                        {
                            return Convert.ToDouble(v, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            // Text that is not a number falls back to the parameter's current
                            // value, so the caller gets the old value back unchanged.
                            return driveParameter.Value;
                        }

                    }
                }
            }
            catch
            {
                return null;
            }
        }

        public override BitPointer NewParameterPointer()
        {
            // The four recognised types each map to their own pointer class. Any other type, or a
            // Parameter that is not an IDriveParameter, gives null.
            if ((Parameter as IDriveParameter)?.Type == DriveParameterType.ParameterIndex)
                return new ParameterPointer16BitACSX80();
            else if ((Parameter as IDriveParameter)?.Type == DriveParameterType.ParameterIndexAndDataType)
                return new ParameterPointerIndexDatatypeACSX80();
            else if ((Parameter as IDriveParameter)?.Type == DriveParameterType.ParameterPointer)
                return new ParameterPointerACSX80();
            else if ((Parameter as IDriveParameter)?.Type == DriveParameterType.BitPointer)
                return new BitPointerACSX80();
            else
                return null;
        }

        /// <summary>
        /// This overload mirrors the one above, but the pointer is built from an existing raw
        /// value.
        /// </summary>
        public override BitPointer NewParameterPointer(uint value)
        {
            if ((Parameter as IDriveParameter)?.Type == DriveParameterType.ParameterIndex)
                return new ParameterPointer16BitACSX80(value);
            else if ((Parameter as IDriveParameter)?.Type == DriveParameterType.ParameterIndexAndDataType)
                return new ParameterPointerIndexDatatypeACSX80(value);
            else if ((Parameter as IDriveParameter)?.Type == DriveParameterType.ParameterPointer)
                return new ParameterPointerACSX80(value);
            else if ((Parameter as IDriveParameter)?.Type == DriveParameterType.BitPointer)
                return new BitPointerACSX80(value);
            else
                return null;
        }

        protected override BitPointer ConvertToBitPointer(string value)
        {
            int parameterIndex;
            int groupIndex;
            int bitIndex = 0;

            // Input starts with ".", so element 0 is empty. Example: ".3.12.5" gives parameter 3,
            // group 12, bit 5. ".3.12" leaves the bit at 0, and parts beyond the fourth are
            // ignored.
            var valueParses = value.Split('.');

            if (valueParses.Length >= 4)
            {
                parameterIndex = Convert.ToInt32(valueParses[1]);
                groupIndex = Convert.ToInt32(valueParses[2]);
                bitIndex = Convert.ToInt32(valueParses[3]);
            }
            else if (valueParses.Length == 3)
            {
                parameterIndex = Convert.ToInt32(valueParses[1]);
                groupIndex = Convert.ToInt32(valueParses[2]);
            }
            else
            {
                throw new FormatException("ConvertToBitPointer: Falsches Format/Versorgung der Parameterbit-Anzeige falsch");
            }

            // For a parameter type without a pointer class this is null, so the next line throws;
            // ConvertToValue turns that into null.
            var bitPointer = NewParameterPointer();
            bitPointer.SetBitPointerValue(parameterIndex, groupIndex, bitIndex);
            return bitPointer;
        }

        /// <summary>
        /// Example: 1565 minutes gives hours 26, days 1, hours2 2, and minutes2 = 1565 - (1440 +
        /// 120) = 5, which formats as "1.02:05".
        /// </summary>
        protected override string Duration(uint minutes)
        {
            var hours = minutes / 60;
            var days = hours / 24;
            var hours2 = hours - (days * 24);
            var minutes2 = minutes - ((days * 24 * 60) + (hours2 * 60));
            return string.Format("{0}.{1:D2}:{2:D2}", days, hours2, minutes2);
        }

        protected override string FormatAscii5(uint value)
        {
            char[] charArray = new char[5];
            uint index;
            char character;

            // A value is only accepted when bit 31 is set and bit 0 is clear; otherwise the result
            // is empty. After the shift, bits 1 to 30 hold five 6-bit groups.
            if ((value >> 31 != 1) || ((value & 1) == 1))
            {
                return string.Empty;
            }

            value >>= 1;
            index = 5;
            while (index > 0)
            {
                // Each group is offset by 47 and written from the last character backwards, so the
                // lowest six bits become the fifth character.
                character = (char)((value & 63) + 47);
                charArray[index - 1] = character;
                value >>= 6;
                index--;
            }

            return new string(charArray);
        }

        protected override string FormatBitPointer(uint value)
        {
            // Only the pointer and index types produce a pointer here; any other type makes
            // ToString throw on null.
            return NewParameterPointer(value).ToString();
        }

        protected override string FormatHex8Mask(uint value)
        {
            // Example: 0x0A0B0C0D gives "$0A.0B.0C.0D", with the high byte first.
            return string.Format("${0:X2}.{1:X2}.{2:X2}.{3:X2}", (value & 0xFF000000) >> 24, (value & 0x00FF0000) >> 16, (value & 0x0000FF00) >> 8, (value & 0x000000FF));
        }

        /// <summary>
        /// Parts fill from the high byte down, so "12.34" gives 0x12340000. An empty or non-hex
        /// part gives 0, and a fifth part overruns the array, which is also caught and gives 0.
        /// </summary>
        protected uint FormatHex8Mask(string valuemask)
        {
            var parts = valuemask.Split('.');
            var values = new uint[4];
            for (int i = 0; i < parts.Length; i++)
            {
                try
                { values[i] = uint.Parse(parts[i], NumberStyles.HexNumber); }
                catch
                { return 0; }
            }
            uint value = 0;
            try
            {
                value = (values[0] << 24) + (values[1] << 16) + (values[2] << 08) + values[3];
            }
            catch
            {
                return 0;
            }

            return value;
        }

        protected override string FormatParameterIndexAndDatatype(uint value)
        {
            // The cast only holds when the parameter's type is ParameterIndexAndDataType; for any
            // other type the cast or the ToString call throws.
            return ((ParameterPointerIndexDatatypeACSX80)NewParameterPointer(value)).ToString();
        }

        protected override string FormatShortDate(int encodedValue)
        {
            string retValue;
            DateTime d;

            // Values outside 1 to 7948 are shown as the placeholder "--.--".
            if ((encodedValue <= 0) || (encodedValue >= 7949))
            {
                retValue = "--.--";
            }
            else
            {
                d = new DateTime(1980, 1, 1);
                // The high byte is taken as the day and the low byte as the month, both counted
                // from 1 Jan 1980. Example: (15 << 8) | 3 = 3843 adds 14 days and then 2 months.
                DateTime d2 = d.AddDays((encodedValue >> 8 & 255) - 1);
                d = d2.AddMonths((encodedValue & 255) - 1);
                retValue = string.Format("{0:dd}:{0:MM}", d.Day, d.Month);
            }
            return retValue;
        }

        protected override string FormatTime(long seconds)
        {
            string strDatenTime;

            // 86400 itself is accepted and wraps to "00:00:00". Negative or larger values show the
            // translated "s" text.
            if ((seconds < 0) || (seconds >= 86_401))
            {
                strDatenTime = Core.Utils.InstanceContainer.Localization.GetTranslation("s");
            }
            else
            {
                // Seconds become ticks from DateTime's zero point, so only the time-of-day part is
                // used. Example: 3725 gives "01:02:05".
                var dateTime = new DateTime(seconds * TimeSpan.TicksPerSecond);

                strDatenTime = string.Format(CultureInfo.InvariantCulture, "{0:HH:mm:ss}", dateTime);
            }

            return strDatenTime;
        }

        protected override string FormatTimeOfDay(uint seconds)
        {
            // The uint widens to long, so values above 86400 show the same fallback text as in
            // FormatTime.
            return FormatTime(seconds);
        }

        protected override string FormatUint8Mask(uint value)
        {
            return string.Format("{0}.{1}.{2}.{3}", (value & 0xFF000000) >> 24, (value & 0x00FF0000) >> 16, (value & 0x0000FF00) >> 8, (value & 0x000000FF));
        }

        protected uint FormatUint8Mask(string valuemask)
        {
            var parts = valuemask.Split('.');
            try
            {
                // Exactly four parts are required; any other count, or a part that fails to parse,
                // gives 0.
                if (parts.Length == 4)
                {
                    return (Convert.ToUInt32(parts[0]) << 24)
                        + (Convert.ToUInt32(parts[1]) << 16)
                        + (Convert.ToUInt32(parts[2]) << 08)
                        + (Convert.ToUInt32(parts[3]));
                }
            }
            catch
            {
                return 0;
            }
            return 0;
        }

        protected override string FormatValuePointer(uint value)
        {
            string retValue = string.Empty;
            BitPointer pointer;
            string suffix;

            pointer = NewParameterPointer(value);

            // Pointer types without a case here leave the result as an empty string.
            switch (pointer.PointerType)
            {
                case BitPointerType.ParameterPointer:
                    suffix = string.Empty;
                    if (pointer.ValueIsInverted)
                    {
                        suffix = ".NOT.";
                    }
                    // Example: group 0x12 and parameter 0x34 give "I0012_0x0034", with ".NOT."
                    // appended when the value is inverted.
                    retValue = string.Format("I{0:X4}_0x{1:X04}{2}", pointer.GroupIndex, pointer.ParameterIndex, suffix);
                    break;

                case BitPointerType.ApplicationPointer:
                    retValue = Core.Utils.TranslationHelper.ApplicationPtr();
                    break;

                case BitPointerType.AdaptiveProgramPointer:
                    retValue = Core.Utils.TranslationHelper.AdaptivePtr();
                    break;

                case BitPointerType.ConstantType:
                    // The constant is shown as the whole raw value in decimal, not a decoded
                    // field.
                    retValue = "C." + value.ToString();
                    break;

                case BitPointerType.IndexDatatypePointer:
                    retValue = pointer.ToString();
                    break;
            }

            return retValue;
        }

        protected override string FormatVersion(uint value)
        {
            return string.Format("{0}.{1}.{2}.{3}", (value & 0xFF000000) >> 24, ((value & 0x00FF0000) >> 16), (value & 0x0000FF00) >> 8, (value & 0x000000FF));
        }

        private uint ConvertBinaryStringToValue(string binaryString)
        {
            uint sum = 0;

            binaryString = binaryString.Replace("$", string.Empty);
            // The string is walked from its last character, so the rightmost digit is bit 0.
            // Example: "$1011" gives 11. Any character other than '1' counts as a zero bit.
            int i = binaryString.Length - 1;
            for (int i2 = 0; i >= 0; i--)
            {
                if (binaryString[i] == '1')
                    sum += ((uint)1) << i2;
                i2++;
            }
            return sum;
        }

        private string GetParameterBitNameOrIndex(int parameterIndex, int groupIndex, int bitIndex)
        {
            var list = base.GetParameterBitNames(parameterIndex, groupIndex);
            // A bit without a name in the list, or no list at all, falls back to the bit number as
            // text.
            if ((list != null) && (bitIndex < list.Count))
                return list[bitIndex];
            return bitIndex.ToString();
        }

        private string GetParameterNameOrIndex(int groupIndex, int parameterIndex)
        {
            // Note that this method takes the group first, which is the reverse of the argument
            // order in GetParameterBitNameOrIndex.
            var retString = GetParameterName(groupIndex, parameterIndex);
            if (retString != null)
                return retString;
            return parameterIndex.ToString();
        }
    }
}
