/*
 * Holds what is needed to show, chart, parse and format one parameter. It is built from a drive
 * parameter description, from an application parameter, or from a bare name with limits. The first
 * constructor derives the data type, display format and min/max limits from the drive description.
 * NumberOfDecimals comes from DisplayFormat and, together with the kind set through SetFormatKind,
 * drives the scaling in DecodeRawValue, ParseNumber and FormatValue. ParseNumber turns text into a
 * value and FormatValue turns a value into text. Equality and hashing compare group, index, name
 * and, when a drive parameter is set, its channel.
 */
using System;
using System.Collections.Generic;
using App.Charting;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using MonCtrlLib;

namespace App.Drives.Parameters
{
    /// <summary>
    /// This class contains data relevant to display and read write a certain drive parameter
    /// </summary>
    internal class DriveParameterView
    {
        /// <summary>
        /// Set through SetUnit; GetUnit replaces a null here with an empty string on first read.
        /// </summary>
        private string unitStr;
        private string customName;
        private ParameterDataType parDataType;
        private double upperLimit;
        private double lowerLimit;
        private AppParameterDTO appParameter;
        /// <summary>
        /// Backing list for GetTags and SetTags; it may be null, as the app-parameter constructor
        /// stores null.
        /// </summary>
        private List<string> enumLst;
        private DisplayFormat dispFormat;
        private int driveNoDto;
        private int group;
        private int index;
        /// <summary>
        /// Starts as all ones in every constructor; the ParDataType setter can narrow it to the low
        /// 16 bits.
        /// </summary>
        private uint mask;
        private string name;
        private ParameterDTO parameter;
        private ChartAppearance.PenStyle parameterState;
        private ModeValues.FormatKind formatKind;

        /// <summary>
        /// Fills the view from a drive parameter description; the node, group, index and name come
        /// from the DTO, while type, format and limits come from driveParameter.
        /// </summary>
        public DriveParameterView(ParameterDTO parameter, IDriveParameter driveParameter, bool floatAsInteger, List<string> tags)
        {
            SetParameter(parameter);
            SetParameterState(new ChartAppearance.PenStyle());
            SetTags(tags);

            int type = (int)driveParameter.Type;

            // Writing the field directly bypasses the ParDataType setter, so no 16-bit mask
            // narrowing happens here; Mask is set to all ones at the end anyway.
            this.parDataType = (ParameterDataType)driveParameter.NativeDataType;
            // Type codes 101 to 131 replace the native data type with the type code itself, cast
            // to ParameterDataType.
            if (type >= 101 && type <= 131)
            {
                this.parDataType = (ParameterDataType)driveParameter.Type;
            }

            // With floatAsInteger, a Float32 parameter is handled as Int32, so DecodeRawValue no
            // longer reinterprets the bits as a float.
            if (floatAsInteger && this.parDataType == ParameterDataType.Float32)
            {
                this.parDataType = ParameterDataType.Int32;
            }

            if (type >= 101 && type <= 131)
            {
                // Groups the codes 101 to 131 into ten display formats, three or four codes per
                // group; for example, 110 to 113 all give INT4.
                switch (type)
                {
                    case 101:
                    case 102:
                    case 103:
                        this.DisplayFormat = DisplayFormat.INT1;
                        break;
                    case 104:
                    case 105:
                    case 106:
                        this.DisplayFormat = DisplayFormat.INT2;
                        break;
                    case 107:
                    case 108:
                    case 109:
                        this.DisplayFormat = DisplayFormat.INT3;
                        break;
                    case 110:
                    case 111:
                    case 112:
                    case 113:
                        this.DisplayFormat = DisplayFormat.INT4;
                        break;
                    case 114:
                    case 115:
                    case 116:
                        this.DisplayFormat = DisplayFormat.INT5;
                        break;
                    case 117:
                    case 118:
                    case 119:
                        this.DisplayFormat = DisplayFormat.INT6;
                        break;
                    case 120:
                    case 121:
                    case 122:
                    case 123:
                        this.DisplayFormat = DisplayFormat.INT7;
                        break;
                    case 124:
                    case 125:
                    case 126:
                        this.DisplayFormat = DisplayFormat.INT8;
                        break;
                    case 127:
                    case 128:
                    case 129:
                        this.DisplayFormat = DisplayFormat.INT9;
                        break;
                    case 130:
                    case 131:
                        this.DisplayFormat = DisplayFormat.INT10;
                        break;
                }
            }
            else
            {
                int format;

                // Eight type codes map to fixed format numbers; any other code gives -1, which
                // triggers the fallback below. The values 42 and 43 (types 7 and 16) are later
                // handled like formats 0 to 10 by ParseNumber and FormatValue.
                switch (type)
                {
                    case 4:
                        format = 22;
                        break;
                    case 3:
                        format = 23;
                        break;
                    case 14:
                        format = 31;
                        break;
                    case 13:
                        format = 30;
                        break;
                    case 6:
                        format = 40;
                        break;
                    case 15:
                        format = 41;
                        break;
                    case 7:
                        format = 42;
                        break;
                    case 16:
                        format = 43;
                        break;
                    default:
                        format = -1;
                        break;
                }

                if (format < 0)
                {
                    // For other types the format number is the drive's decimal count, which
                    // NumberOfDecimals later reads back when it is between 0 and 9.
                    format = driveParameter.DisplayDecimals;
                }

                this.DisplayFormat = (DisplayFormat)format;
            }

            try
            {
                // Min is converted through its string form, so any value whose text is not a
                // number ends in the catch and becomes 0.
                MinValue = Convert.ToDouble(driveParameter.Min.ToString());
            }
            catch
            {
                MinValue = 0d;
            }

            try
            {
                MaxValue = Convert.ToDouble(driveParameter.Max.ToString());
            }
            catch
            {
                // If Max cannot be converted, the range is set two units above the minimum, for
                // example 0 to 2.
                MaxValue = MinValue + 2d;
            }

            // The comparison uses the text forms, so equal limits such as 5 and 5 leave a range of
            // 5 to 6 instead of an empty span.
            if (MinValue.ToString() == MaxValue.ToString())
            {
                MaxValue = MinValue + 1d;
            }

            DriveNode = parameter.Node;
            Group = parameter.Group;
            Index = parameter.Index;
            Name = parameter.Name;
            SetUnit(driveParameter.Unit);
            SetLowerLimit(MinValue);
            SetUpperLimit(MaxValue);
            Mask = uint.MaxValue;
        }

        /// <summary>
        /// Builds a view for an application parameter. It uses UInt32 with no decimals and the full
        /// unsigned 32-bit range. Group and Index stay 0 and the name is the OPC address.
        /// </summary>
        public DriveParameterView(AppParameterDTO appParameter, bool floatAsInteger)
        {
            SetAppParameter(appParameter);
            SetParameterState(new ChartAppearance.PenStyle());
            SetTags(null);
            this.parDataType = ParameterDataType.UInt32;
            this.DisplayFormat = DisplayFormat.INT0;
            MinValue = 0d;
            // Equals uint.MaxValue, the largest raw value an unsigned 32-bit register can hold.
            MaxValue = 4294967295d;
            DriveNode = appParameter.Node;
            Name = appParameter.OpcAddress;
            SetLowerLimit(MinValue);
            SetUpperLimit(MaxValue);
            Mask = uint.MaxValue;
        }

        /// <summary>
        /// Builds a view with neither a drive nor an app parameter, so Channel and ResolveNode
        /// return 0 and BuildLabel falls through to the custom name or the composed label.
        /// </summary>
        public DriveParameterView(string name, double min, double max, List<string> tags)
        {
            SetParameterState(new ChartAppearance.PenStyle());
            SetTags(tags);
            Name = name;
            MinValue = min;
            MaxValue = max;

            // Only the local max is adjusted, so equal limits widen the lower/upper limits by one
            // while MaxValue keeps the value passed in.
            if (min == max)
            {
                max = min + 1d;
            }

            SetLowerLimit(min);
            SetUpperLimit(max);
            Mask = uint.MaxValue;
        }

        public double GetUpperLimit()
        {
            return this.upperLimit;
        }

        public void SetUpperLimit(double value)
        {
            this.upperLimit = value;
        }

        public double GetLowerLimit()
        {
            return this.lowerLimit;
        }

        public void SetLowerLimit(double value)
        {
            this.lowerLimit = value;
        }

        /// <summary>
        /// Gets parameter as AppParameter
        /// </summary>
        public AppParameterDTO GetAppParameter()
        {
            return this.appParameter;
        }

        /// <summary>
        /// Sets parameter as AppParameter
        /// </summary>
        public void SetAppParameter(AppParameterDTO value)
        {
            this.appParameter = value;
        }

        public List<string> GetTags()
        {
            return enumLst;
        }

        public void SetTags(List<string> value)
        {
            enumLst = value;
        }

        /// <summary>
        /// Get drive or app parameter channel
        /// </summary>
        public int Channel
        {
            // Prefers the drive parameter, then the app parameter; a view built from a name alone
            // reports channel 0.
            get
            {
                if (this.GetParameter() != null)
                    return this.GetParameter().Channel;
                else if (this.GetAppParameter() != null)
                    return this.GetAppParameter().Channel;
                return 0;
            }
        }

        public DisplayFormat DisplayFormat
        {
            get { return dispFormat; }
            set { dispFormat = value; }
        }

        public int DriveNode
        {
            get { return driveNoDto; }
            set { driveNoDto = value; }
        }

        /// <summary>
        /// Builds the display label of the parameter including its unit
        /// </summary>
        public string BuildLabel()
        {
            // Picks the first available label source: the drive parameter's face name with its
            // unit, then the app parameter's face name, then a custom name, and last a label
            // composed from group, index and name.
            if (this.GetParameter() != null)
            {
                // The unit wrapper strings are added even when the unit is empty, unlike the
                // composed label below.
                return this.GetParameter().FaceName + LookupString(14442) + GetUnit() + LookupString(14450);
            }

            if (this.GetAppParameter() != null)
            {
                return this.GetAppParameter().FaceName;
            }

            if (this.customName != null)
            {
                return this.customName;
            }

            string label = Group.ToString() + LookupString(6) + Index.ToString() + LookupString(92) + Name;

            // In the composed label the unit part is added only when a unit exists; GetUnit never
            // returns null, so Length is safe here.
            if (GetUnit().Length > 0)
            {
                label = label + LookupString(14442) + GetUnit() + LookupString(14450);
            }

            return label;
        }

        public void SetCustomName(string value)
        {
            this.customName = value;
        }

        public int Group
        {
            get { return group; }
            set
            {
                group = value;
            }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Gets or sets mask of parameter (indicating relevant bits) 
        /// </summary>
        public uint Mask
        {
            get { return mask; }
            set { mask = value; }
        }

        /// <summary>
        /// Gets or sets max parameter value
        /// </summary>
        public double MaxValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets min parameter value
        /// </summary>
        public double MinValue
        {
            get;
            set;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Same lookup order as Channel: drive parameter node, then app parameter node, else 0.
        /// </summary>
        public int ResolveNode()
        {
            if (this.GetParameter() != null)
                return this.GetParameter().Node;
            else if (this.GetAppParameter() != null)
                return this.GetAppParameter().Node;
            return 0;
        }

        public int NumberOfDecimals
        {
            get
            {
                // Takes the numeric value of DisplayFormat as the decimal count and treats
                // anything outside 0 to 9 as 0. For example, format 22 from type code 4 gives no
                // decimals, while format 3 gives three.
                int nd = (int)this.DisplayFormat;

                if (nd < 0)
                    nd = 0;

                if (nd > 9)
                    nd = 0;

                return nd;
            }
        }

        public ParameterDTO GetParameter()
        {
            return this.parameter;
        }

        public void SetParameter(ParameterDTO value)
        {
            this.parameter = value;
        }

        /// <summary>
        /// Gets or sets parameter property DataType
        /// </summary>
        public ParameterDataType ParDataType
        {
            get
            {
                return this.parDataType;
            }

            set
            {
                this.parDataType = value;
                // Narrows Mask to the low 16 bits for 16-bit types; switching back to a wider type
                // does not restore the cleared upper bits.
                if (parDataType == ParameterDataType.Int16
                    || parDataType == ParameterDataType.UInt16)
                {
                    Mask &= 0x0000FFFF;
                }
            }
        }

        public ChartAppearance.PenStyle GetParameterState()
        {
            return this.parameterState;
        }

        public void SetParameterState(ChartAppearance.PenStyle value)
        {
            this.parameterState = value;
        }

        /// <summary>
        /// Gets units the display shall be formatted in
        /// </summary>
        public string GetUnit()
        {
            // Normalizes a null unit to an empty string, so labels never contain a null and Length
            // checks work.
            if (unitStr == null)
                this.unitStr = string.Empty;
            return this.unitStr;
        }

        /// <summary>
        /// Sets units the display shall be formatted in
        /// </summary>
        public void SetUnit(string value)
        {
            this.unitStr = value;
        }

        public ModeValues.FormatKind GetFormatKind()
        {
            return this.formatKind;
        }

        public void SetFormatKind(ModeValues.FormatKind value)
        {
            this.formatKind = value;
        }

        /// <summary>
        /// Returns a boolean value indicating if both <paramref name="o"/>  and <paramref name="s"/> are not the same parameter
        /// </summary>
        /// <param name="o">The parameter to compare</param>
        /// <param name="s">The parameter to compare to</param>
        /// <returns>True if the given parameters are different; false if not</returns>
        public static bool operator !=(DriveParameterView o, DriveParameterView s)
        {
            // Defined through == so the two operators always agree.
            return !(o == s);
        }

        /// <summary>
        /// Returns a boolean value indicating if both <paramref name="o"/>  and <paramref name="s"/> are the same parameter
        /// </summary>
        /// <param name="o">The parameter to compare</param>
        /// <param name="s">The parameter to compare to</param>
        /// <returns>True if the given parameters are identical; false if not</returns>
        public static bool operator ==(DriveParameterView o, DriveParameterView s)
        {
            // The casts to object force reference comparison, which avoids calling this operator
            // again and recursing.
            if ((object)o == (object)s)
            {
                return true;
            }

            if ((object)o == null)
            {
                return false;
            }

            if ((object)s == null)
            {
                return false;
            }

            // SourceName and Channel are compared only when both sides carry a drive parameter; if
            // only one does, the check moves on to group, name and index.
            if (o.GetParameter() != null && s.GetParameter() != null)
            {
                if (o.GetParameter().SourceName != s.GetParameter().SourceName)
                {
                    return false;
                }

                if (o.GetParameter().Channel != s.GetParameter().Channel)
                {
                    return false;
                }
            }

            if (o.Group != s.Group)
            {
                return false;
            }

            if (o.Name != s.Name)
            {
                return false;
            }

            if (o.Index != s.Index)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts a raw register value into its double presentation scaled with its decimals informations
        /// </summary>
        /// <param name="valueRaw">Raw register value</param>
        /// <returns>double presentation scaled with its decimals informations</returns>
        public double DecodeRawValue(uint valueRaw)
        {
            // IQ types build an IQNumber whose count is the offset from IQ1 plus one, so IQ1 gives
            // 1 and IQ31 gives 31. The raw bits go into it, and its text form is converted to
            // double; a failed conversion returns 0.
            if (this.ParDataType >= ParameterDataType.IQ1 && this.ParDataType <= ParameterDataType.IQ31)
            {
                IQNumber val = new IQNumber((uint)(this.ParDataType - ParameterDataType.IQ1) + 1u);

                val.SetRawValue(valueRaw);

                double retVal = 0;

                try
                {
                    retVal = Convert.ToDouble(val.ToString());
                }
                catch
                {
                }

                return retVal;
            }

            if (this.ParDataType == ParameterDataType.Float32)
            {
                // For Float32 the 32 raw bits are reinterpreted as a single-precision float, not
                // converted numerically, and no decimal scaling is applied.
                return BitConverter.ToSingle(BitConverter.GetBytes(valueRaw), 0);
            }

            double rval;

            if (this.ParDataType == ParameterDataType.Int16 || this.ParDataType == ParameterDataType.Int32)
            {
                // Signed types reinterpret the raw bits through int, so 0xFFFFFFFF becomes -1;
                // other types keep the unsigned value, giving 4294967295.
                rval = (int)valueRaw;
            }
            else
            {
                rval = valueRaw;
            }

            // Divides once per decimal, so raw 1234 with two decimals becomes 12.34.
            for (int i = 0; i < this.NumberOfDecimals; i++)
            {
                rval /= 10;
            }

            return rval;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // After the null check, obj is cast straight to DriveParameterView.
            DriveParameterView other = (DriveParameterView)obj;

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Unlike ==, Equals treats a view with a drive parameter and one without as different,
            // and it does not compare SourceName.
            if (this.GetParameter() == null && other.GetParameter() != null)
            {
                return false;
            }

            if (this.GetParameter() != null && other.GetParameter() == null)
            {
                return false;
            }

            if (this.GetParameter() != null && this.GetParameter().Channel != other.GetParameter().Channel)
            {
                return false;
            }

            if (this.Group != other.Group)
            {
                return false;
            }

            if (this.Name != other.Name)
            {
                return false;
            }

            return this.Index == other.Index;
        }

        /// <summary>
        /// Combines channel, group and index with fixed weights; node is left out because Equals
        /// does not compare it.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.GetParameter() != null)
            {
                // For example, channel 2, group 3 and index 4 give 131072 + 768 + 4 = 131844;
                // without a drive parameter the same group and index give 772.
                return 65536 * this.GetParameter().Channel + 256 * Group + Index;
            }

            return 256 * Group + Index;
        }

        /// <summary>
        /// Parses a display text into a double parameter value
        /// </summary>
        /// <param name="valueText">Text to be parsed to a double parameter value</param>
        /// <param name="value">Parsed double parameter value</param>
        /// <returns>0 on success; -1 if the text could not be parsed</returns>
        public int ParseNumber(string valueText, out double value)
        {
            char c;
            int i;

            value = 0.0;

            // The text is upper-cased first, so hex digits a to f and a lowercase 0x prefix are
            // both accepted below. A null valueText throws here.
            valueText = valueText.ToUpper();

            ModeValues.FormatKind kind = GetFormatKind();

            // The Decimal kind, or FloatingPoint with decimals, takes this path. Formats 0 to 10,
            // 42 and 43 parse the text as a number and return it without scaling, because the text
            // already carries its decimals.
            if (kind == ModeValues.FormatKind.Decimal
                || (kind == ModeValues.FormatKind.FloatingPoint && this.NumberOfDecimals > 0))
            {
                int format = (int)this.DisplayFormat;

                if ((format >= 0 && format <= 10) || format == 42 || format == 43)
                {
                    try
                    {
                        value = Convert.ToDouble(valueText);
                    }
                    catch
                    {
                        return -1;
                    }

                    return 0;
                }

                // Any other format in this path needs a 0X-prefixed hex string. The value is
                // returned unscaled, matching FormatValue, which prints it as a cast to uint.
                if (valueText.Length < 3)
                {
                    return -1;
                }

                if (valueText[0] != '0')
                {
                    return -1;
                }

                if (valueText[1] != 'x' && valueText[1] != 'X')
                {
                    return -1;
                }

                // Builds the value digit by digit. For example, "0x1A" becomes "0X1A", then 1 and
                // then 1*16 + 10 = 26.
                for (i = 2; i < valueText.Length; i++)
                {
                    c = valueText[i];

                    if (c >= '0' && c <= '9')
                    {
                        value = (16 * value) + c - 48;
                    }
                    else if (c >= 'A' && c <= 'F')
                    {
                        value = (16 * value) + 10 + c - 65;
                    }
                    else
                    {
                        return -1;
                    }
                }

                return 0;
            }

            switch (kind)
            {
                case ModeValues.FormatKind.Hexadecimal:
                    // Hexadecimal text with fewer than three characters, or without the 0X prefix,
                    // is rejected with -1 before any digit is read.
                    if (valueText.Length < 3)
                    {
                        return -1;
                    }

                    if (valueText[0] != '0')
                    {
                        return -1;
                    }

                    if (valueText[1] != 'x' && valueText[1] != 'X')
                    {
                        return -1;
                    }

                    for (i = 2; i < valueText.Length; i++)
                    {
                        c = valueText[i];

                        if (c >= '0' && c <= '9')
                        {
                            value = (16 * value) + c - 48;
                        }
                        else if (c >= 'A' && c <= 'F')
                        {
                            value = (16 * value) + 10 + c - 65;
                        }
                        else
                        {
                            return -1;
                        }
                    }

                    break;

                // This case is reached only with zero decimals, as FloatingPoint with decimals is
                // handled in the branch above, so the scaling loop below does nothing for it.
                case ModeValues.FormatKind.FloatingPoint:
                    try
                    {
                        value = Convert.ToDouble(valueText);
                    }
                    catch
                    {
                        return -1;
                    }

                    break;

                case ModeValues.FormatKind.Binary:
                    // Reads one character at a time, shifting the value left for each character
                    // that matches either resource string. Characters matching neither are dropped
                    // without changing the value, and empty text parses as 0.
                    while (valueText.Length > 0)
                    {
                        string digit = valueText.Substring(0, 1);

                        if (digit == LookupString(0))
                        {
                            value = 2d * value;
                        }
                        else if (digit == LookupString(11174))
                        {
                            value = 2d * value + 1d;
                        }

                        valueText = valueText.Substring(1, valueText.Length - 1);
                    }

                    break;
            }

            // Hex and binary text hold the raw integer, so it is divided back by ten per decimal.
            // For example, 0x7B with two decimals gives 123 / 100 = 1.23.
            for (i = 0; i < this.NumberOfDecimals; i++)
            {
                value = value / 10d;
            }

            return 0;
        }

        /// <summary>
        /// Get formatted display text to scaling and with presentation informations
        /// </summary>
        /// <param name="value">Parameter value as double</param>
        /// <returns>Display text</returns>
        public string FormatValue(double value)
        {
            string text = string.Empty;
            int i;

            ModeValues.FormatKind kind = GetFormatKind();

            // Mirrors ParseNumber: the same kinds and formats print as a decimal pattern, and the
            // other formats in this path print the value as a uint with the resource format
            // string.
            if (kind == ModeValues.FormatKind.Decimal
                || (kind == ModeValues.FormatKind.FloatingPoint && this.NumberOfDecimals > 0))
            {
                int format = (int)this.DisplayFormat;

                if ((format >= 0 && format <= 10) || format == 42 || format == 43)
                {
                    // The pattern has one digit placeholder before the separator and one per
                    // decimal after it, so NumberOfDecimals sets how many fraction digits appear.
                    string pattern = LookupString(0);

                    if (this.NumberOfDecimals > 0)
                    {
                        pattern += LookupString(6);

                        for (i = 0; i < this.NumberOfDecimals; i++)
                        {
                            pattern += LookupString(0);
                        }
                    }

                    return value.ToString(pattern);
                }

                return string.Format(LookupString(26960), (uint)value);
            }

            // Scales the value back up to the raw integer before hex or binary output. For
            // example, 1.23 with two decimals becomes 123, reversing the division in ParseNumber.
            for (i = 0; i < this.NumberOfDecimals; i++)
            {
                value *= 10;
            }

            switch (kind)
            {
                case ModeValues.FormatKind.Hexadecimal:
                    return string.Format(LookupString(26960), (uint)value);

                case ModeValues.FormatKind.FloatingPoint:
                    // Reached only with zero decimals, so the value is printed unscaled with the
                    // default ToString.
                    return value.ToString();
            }

            // Any other kind, including Binary, falls through to a 32-bit bit string built from
            // the integer part of the value.
            uint valueRaw = (uint)value;
            int bitCount = 0;

            // Walks from bit 31 down to bit 0. Leading cleared bits are skipped until the first
            // set bit, but the low four bits are always written, so 0 and 5 both produce four
            // digits.
            for (uint bit = 0x80000000u; bit != 0u; bit /= 2u)
            {
                if ((valueRaw & bit) != 0u)
                {
                    text += LookupString(11174);
                }
                else if (text.Length > 0 || bit < 16u)
                {
                    text += LookupString(0);
                }

                bitCount++;

                // A separator follows every fourth bit once text has started; the bit > 1 test
                // stops one from trailing after the last digit.
                if (bitCount % 4 == 0 && bit > 1u && text.Length > 0)
                {
                    text += LookupString(92);
                }
            }

            return text;
        }

        /// <summary>
        /// Every separator, digit, pattern and format string in this class comes from this resource
        /// lookup by numeric id.
        /// </summary>
        private static string LookupString(int id)
        {
            return (string)global::ResourceStrings.ResourceStrings.PMHanM2DI2(id);
        }
    }
}
