/*
 * Describes one monitored signal for charting, and converts its raw 32-bit samples to real values
 * and to and from display strings. Three constructors build it from a drive parameter record, from
 * an application parameter record addressed by its OPC address, or from just a name and a value
 * range. Each sets the value range, the initial alarm limits and an all-ones mask, and creates its
 * own chart pen; the two record-based constructors also pick the data type and display format.
 * Node, Channel, FaceName and Parameter read from whichever record is present, checking the drive
 * record first. NumberOfDecimals, derived from DisplayFormat, drives both raw-value scaling and
 * string conversion, and equality compares identifying fields rather than references.
 */
using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;

namespace MonCtrlLib
{
    internal class Signal : ISignal
    {
        /// <inheritdoc/>
        public string Unit { get => _unitStr ?? string.Empty; set => _unitStr = value; }

        private string _unitStr;

       /// <inheritdoc/>
        public DisplayFormat DisplayFormat { get; set; }

        /// Create a Signal instance based from a ParameterDTO instance
        internal Signal(ParameterDTO parameterDto, IDriveParameter dataItem,
            bool bMonitoLoggerInUse, List<string> bitNames, 
            IMessageWindowService messageWindowService)
        {
            // The record is stored first because Node, Channel, FaceName and Parameter read from
            // it later.
            ParameterDto = parameterDto;
            SignalPen = new ChartPen(messageWindowService);
            BitNames = bitNames;

            // Casts keep the numeric enum value: the drive's native type is taken first, then
            // replaced by the parameter type itself when that falls in the int16..int32Const
            // range.
            ParDataType = (ParDataType)dataItem.NativeDataType;
            if (dataItem.Type >= DriveParameterType.int16 && dataItem.Type <= DriveParameterType.int32Const)
                ParDataType = (ParDataType)dataItem.Type;

            // Under the monitoring logger, a Float result is stored as I32, so
            // ConvertRawValueToReal later treats the raw data as a signed integer instead of
            // reinterpreting its bits.
            if (bMonitoLoggerInUse && ParDataType == ParDataType.Float)
                ParDataType = ParDataType.I32;     // Converting Float parameter types to Int32 under Monitoring Loger in use

            // Integer parameter types choose one of the INT formats by family; a type in this
            // range that matches no case keeps the enum's default DisplayFormat value.
            if (dataItem.Type >= DriveParameterType.int16 && dataItem.Type <= DriveParameterType.int32Const)
            {
                switch (dataItem.Type)
                {
                    case DriveParameterType.int16:
                    case DriveParameterType.uint16:
                    case DriveParameterType.int16Const:
                        this.DisplayFormat = DisplayFormat.INT1;
                        break;
                    case DriveParameterType.int16enum:
                    case DriveParameterType.uint16_2enum:
                    case DriveParameterType.uint16enum:
                        this.DisplayFormat = DisplayFormat.INT2;
                        break;
                    case DriveParameterType.int16hex:
                    case DriveParameterType.uint16_2hex:
                    case DriveParameterType.uint16hex:
                        this.DisplayFormat = DisplayFormat.INT3;
                        break;
                    case DriveParameterType.int16hexcode:
                    case DriveParameterType.int16hexcode_2:
                    case DriveParameterType.uint16_3hexcode:
                    case DriveParameterType.uint16hexcode:
                        this.DisplayFormat = DisplayFormat.INT4;
                        break;
                    case DriveParameterType.int16hms:
                    case DriveParameterType.uint16_2hms:
                    case DriveParameterType.uint16hms:
                        this.DisplayFormat = DisplayFormat.INT5;
                        break;
                    case DriveParameterType.int16hz:
                    case DriveParameterType.uint16_2hz:
                    case DriveParameterType.uint16hz:
                        this.DisplayFormat = DisplayFormat.INT6;
                        break;
                    case DriveParameterType.int16hzrpm:
                    case DriveParameterType.uint16_2hzrpm:
                    case DriveParameterType.uint16hzrpm:
                    case DriveParameterType.uint16hzrpm_3:
                        this.DisplayFormat = DisplayFormat.INT7;
                        break;
                    case DriveParameterType.int16kwh:
                    case DriveParameterType.uint16_2kwh:
                    case DriveParameterType.uint16kwh:
                        this.DisplayFormat = DisplayFormat.INT8;
                        break;
                    case DriveParameterType.int16rpm:
                    case DriveParameterType.uint16_2rpm:
                    case DriveParameterType.uint16rpm:
                        this.DisplayFormat = DisplayFormat.INT9;
                        break;
                    case DriveParameterType.uint16ms:
                    case DriveParameterType.uint16us:
                        this.DisplayFormat = DisplayFormat.INT10;
                        break;
                }
            }
            else
            {
                // For other types, a few float types get fixed format codes, and every remaining
                // type falls back to the drive's own display decimals.
                int nDecimalsByType;
                switch (dataItem.Type)
                {
                    case DriveParameterType.float7:
                        nDecimalsByType = 22;
                        break;
                    case DriveParameterType.float5:
                        nDecimalsByType = 23;
                        break;
                    case DriveParameterType.float7enum:
                        nDecimalsByType = 31;
                        break;
                    case DriveParameterType.float5enum:
                        nDecimalsByType = 30;
                        break;
                    case DriveParameterType.float7hz:
                        nDecimalsByType = 40;
                        break;
                    case DriveParameterType.float7hzrpm:
                        nDecimalsByType = 41;
                        break;
                    case DriveParameterType.float7rpm:
                        nDecimalsByType = 42;
                        break;
                    case DriveParameterType.float7rpm_2:
                        nDecimalsByType = 43;
                        break;
                    default:
                        nDecimalsByType = -1;
                        break;
                }
                // A negative code means no case matched; for example, a parameter with
                // DisplayDecimals 2 ends up with DisplayFormat cast from 2.
                if(nDecimalsByType < 0)
                    nDecimalsByType = dataItem.DisplayDecimals;
                // The code is cast directly, so values above 9 (such as 22 for float7) still yield
                // 0 from NumberOfDecimals.
                this.DisplayFormat = (DisplayFormat)(nDecimalsByType);
            }
            try
            {
                // Min is parsed through its string form, and any failure leaves a lower bound of
                // 0.
                MinValue = dataItem.Min.ToString().ConvertToDouble();
            }
            catch { MinValue = 0; }

            try
            {
                // If Max cannot be parsed, the upper bound becomes MinValue + 2, so the range
                // stays non-empty.
                MaxValue = dataItem.Max.ToString().ConvertToDouble();
            }
            catch { MaxValue = MinValue + 2; }

            // Comparing the string forms catches equal bounds; for example, Min 5 and Max 5 become
            // a range of 5..6, so the range never has zero width.
            if (MinValue.ToString() == MaxValue.ToString())
                MaxValue = MinValue + 1;

            // These identifying fields come from the record and feed Equals, the == operator and
            // GetHashCode.
            DriveNode = parameterDto.Node;
            Group = parameterDto.Group;
            Index = parameterDto.Index;
            Name = parameterDto.Name;

            // A non-empty unit is appended in brackets by FaceName.
            Unit = dataItem.Unit;
            // Alarm limits start at the full value range until they are changed by a setter.
            AlarmLimitLow = MinValue;         // Just initial value
            AlarmLimitHigh = MaxValue;        //
            // The mask is set last, so it ends as all ones no matter what the ParDataType setter
            // did to it earlier.
            Mask = uint.MaxValue;
        }

        #region AppParameterDto -based 
        /// <inheritdoc/>
        public AppParameterDTO AppParameterDto { get; set; }

        /// Create a Signal instance based from a AppParameterDTO instance
        internal Signal(AppParameterDTO AppParameterDto, bool bMonitoLoggerInUse, 
            IMessageWindowService messageWindowService)
        {
            // DisplayFormat INT0 casts to a value within 0..9, so NumberOfDecimals yields a valid
            // count rather than the fallback 0.
            this.AppParameterDto = AppParameterDto;
            // Set the initial user display format to display default decimal places of the parameter, but no rounding
            // and no groping with thousand separator.
            this.DisplayFormat = DisplayFormat.INT0;

            // Every application parameter is treated as unsigned 32-bit.
            ParDataType = ParDataType.U32;     // OPC specific Quick Monitoring
            if (bMonitoLoggerInUse && ParDataType == ParDataType.Float)
                ParDataType = ParDataType.I32;     // Converting parameter type under Monitoring Loger in use

            SignalPen = new ChartPen(messageWindowService);
            BitNames = null;

            // The range spans the whole unsigned 32-bit value space, 0..4294967295.
            MinValue = 0;
            this.MaxValue = 0xFFFFFFFF;

            if (MinValue.ToString() == MaxValue.ToString())
                MaxValue = MinValue + 1;

            // The OPC address serves as the name; Group and Index keep 0, so equality and hashing
            // rest on Name and DriveNode.
            DriveNode = AppParameterDto.Node;
            Name = AppParameterDto.OpcAddress;

            AlarmLimitLow = MinValue;     // Just initial value
            AlarmLimitHigh = MaxValue;    //
            Mask = uint.MaxValue;
        }
        #endregion

        #region ovn parameters -based 
        /// Create a Signal instance from a name and a value range
        internal Signal(string name, double minValue, double maxValue, 
            List<string> bitNames, 
            IMessageWindowService messageWindowService)
        {
            // No record is attached, so Node and Channel return 0, and FaceName falls back to
            // Group, Index and Name.
            SignalPen = new ChartPen(messageWindowService);
            BitNames = bitNames;

            Name = name;
            MinValue = minValue;
            MaxValue = maxValue;
            // The local maxValue is updated too, so the alarm limit below matches; for example,
            // 3..3 becomes 3..4.
            if (minValue == maxValue)
                MaxValue = maxValue = minValue + 1;

            AlarmLimitLow = minValue;         // Just initial value
            AlarmLimitHigh = maxValue;        //
            Mask = uint.MaxValue;
        }
        #endregion

        /// <inheritdoc/>
        public double MinValue { get; set; }

        /// <inheritdoc/>
        public double MaxValue { get; set; }

        /// <inheritdoc/>
        public double Offset { get; set; }

        /// <inheritdoc/>
        public double Scale { get; set; }

        /// <inheritdoc/>
        public List<string> BitNames { get; set; }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public int Node
        {
            get
            { 
                // The drive record takes priority; with neither record present, 0 is returned.
                if (ParameterDto != null)
                    return ParameterDto.Node;
                if (AppParameterDto != null)
                    return AppParameterDto.Node;
                return 0;
            }
        }

        /// <inheritdoc/>
        public int Channel
        {
            get
            {
                // Same priority as Node: drive record, then application record, else 0.
                if (ParameterDto != null)
                    return ParameterDto.Channel;
                if (AppParameterDto != null)
                    return AppParameterDto.Channel;
                return 0;
            }
        }

        /// <inheritdoc/>
        public int Group { get; set; }
        /// <inheritdoc/>
        public int Index { get; set; }
        /// <inheritdoc/>
        public uint Mask { get; set; }

        /// Drive node 
        public int DriveNode { get; set; }

        /// <inheritdoc/>
        public double AlarmLimitLow { get; set; }

        /// <inheritdoc/>
        public double AlarmLimitHigh { get; set; }
        private string faceName;

        /// <inheritdoc/>
        public string FaceName
        {
            get
            {
                // A name set explicitly overrides every derived form.
                if (this.faceName != null)
                    return faceName;

                if (ParameterDto != null)
                {
                    // For example, FaceName "Speed" with Unit "rpm" gives "Speed [rpm]".
                    if (Unit != null && Unit.Length > 0)
                        return string.Concat(ParameterDto.FaceName, " [", Unit, "]");
                    else
                        return ParameterDto.FaceName;
                }
                if (AppParameterDto != null)
                {
                    return AppParameterDto.FaceName;
                }
                // With no record, Group 3, Index 7 and Name "X" give "3.7 X".
                return string.Concat(this.Group, ".", this.Index, " ", this.Name); // Unknown
            }
            set
            {
                faceName = value;
            }
        }

        /// <inheritdoc/>
        public ParameterDTO ParameterDto { get; set; }

        /// <inheritdoc/>
        public ParameterBaseDTO Parameter => (ParameterBaseDTO)ParameterDto ?? AppParameterDto;

        /// <inheritdoc/>
        public int NumberOfDecimals
        {
            get
            {
                // Only codes 0..9 count as decimal places; for example, format code 2 gives 2,
                // while 22 or -1 give 0.
                int nType = (int)this.DisplayFormat;

                if (nType < 0)
                    nType = 0;
                else if (nType > 9)
                    nType = 0;

                return nType;
            }
        }

        /// <inheritdoc/>
        public ParDataType ParDataType 
        { 
            get => nativeDataType;
            set 
            {
                // 16-bit types clear the upper half of the mask; other types leave it unchanged.
                nativeDataType = value;
                if (nativeDataType == ParDataType.I16)
                    Mask &= 0xffff;
                else if(nativeDataType == ParDataType.U16)
                    Mask &= 0xffff;
            }
        }

        /// <summary>
        /// Backing store for ParDataType, written only through its setter so the mask rule is
        /// applied.
        /// </summary>
        private ParDataType nativeDataType;

        /// <inheritdoc/>
        public IChartPen SignalPen { get; set; }

        /// <inheritdoc/>
        public UserDisplayFormat UserDisplayFormat { get; set; }

        #region public Operators

        /// <inheritdoc/>
        public static bool operator ==(Signal s1, Signal s2)
        {
            // The same reference, or two nulls, compare equal before any field is read.
            if (ReferenceEquals(s1, s2))
                return true;
            if (s1 is null || s2 is null)
                return false;
            // When either side lacks a drive record, only Index, Name and Group are compared.
            if (s1.ParameterDto is null || s2.ParameterDto is null)
            {
                if (s1.Index != s2.Index)
                    return false;
                if (s1.Name != s2.Name)
                    return false;
                if (s1.Group != s2.Group)
                    return false;
            }
            else
            {
                // When both sides have drive records, the source name and channel must also match.
                if ((s1.ParameterDto.SourceName != s2.ParameterDto.SourceName) || (s1.ParameterDto.Channel != s2.ParameterDto.Channel))
                    return false;
                if ((s1.Name != s2.Name) || (s1.Index != s2.Index) || (s1.Group != s2.Group))
                    return false;
            }
            return true;
        }

        /// <inheritdoc/>
        public static bool operator !=(Signal s1, Signal s2)
        {
            // Defined through == so the two operators always give opposite results.
            return !(s1 == s2);
        }
        #endregion

        #region public methods
        /// <inheritdoc/>
        public double ConvertRawValueToReal(uint rawData)
        {
            double result;
            // IQ types are fixed-point: the offset from IQ1 gives the fraction bit count, so IQ1
            // maps to 1 and IQ31 to 31.
            if ((this.ParDataType >= ParDataType.IQ1) && (this.ParDataType <= ParDataType.IQ31))
            {
                // The value is built by going through the IQ number's text form.
                IQNumber iqn = new IQNumber((uint)(1 + this.ParDataType - ParDataType.IQ1));
                iqn.SetRawValue(rawData);
                result = 0;
                try
                {
                    // A string that fails to parse leaves the result at 0 instead of throwing.
                    result = iqn.ToString().ConvertToDouble();
                }
                catch { }
                return result;
            }

            if (this.ParDataType == ParDataType.Float)
                return BitConverter.ToSingle(BitConverter.GetBytes(rawData), 0);

            // Signed types reinterpret the bits as a signed 32-bit value; for example, 0xFFFFFFFF
            // gives -1.
            if (this.ParDataType == ParDataType.I16 || this.ParDataType == ParDataType.I32)
                result = (int)rawData;
            else
                result = rawData;

            // Each decimal place divides by 10; for example, raw 1234 with 2 decimals gives 12.34.
            for (int n = 0; n < NumberOfDecimals; n++)
                result = result / 10;

            return result;
        }
        #endregion

        #region Overrides
        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Null and non-Signal objects are never equal.
            if (obj == null)
                return false;

            Signal s1 = obj as Signal;
            if (s1 is null)
                return false;
            // The same instance returns early; the checks below compare the fields and add the
            // rule that both sides must have a drive parameter or both lack one.
            if (ReferenceEquals(this, s1))
                return true;

            // A signal with a drive record never equals one without.
            if ((this.ParameterDto is null) != (s1.ParameterDto is null))
                return false;
            // The channel is checked only when both signals have drive records, which the previous
            // check guarantees.
            if (!(this.ParameterDto is null) && this.ParameterDto.Channel != s1.ParameterDto.Channel)
                return false;
            // Unlike the == operator, Equals also requires the same DriveNode.
            if (this.DriveNode != s1.DriveNode)
                return false;

            if (this.Group != s1.Group)
                return false;
            else if (this.Name != s1.Name)
                return false;
            else if (this.Index != s1.Index)
                return false;
            return true;
        }
        
        // GetHashCode() should always be implemented if the operator== is implemented
        // so we are as sure as possible that the hash code, if needed,  will always be the same.
        // We can't assign all the signals being the same test signal bits with different bit names (bitwise signal names, such as
        // SF1, SF1:X, SF1:Y into the one and only test signal object. To do that, the GetHashCode() should return the underlying 
        // property value. We do not have (or creating a new member olny for this puporse) in this object.
        /// <inheritdoc/>
         public override int GetHashCode()
        {
            // Uses only fields that Equals compares, so equal signals hash alike; for example,
            // Channel 1, DriveNode 2, Group 3 and Index 4 give 0x10000 + 0x2000 + 0x300 + 4 =
            // 74500.
            if (ParameterDto != null)
                return ParameterDto.Channel * 0x10000 + DriveNode * 0x1000 + Group * 0x100 + Index;
            else
                return DriveNode * 0x1000 + Group * 0x100 + Index;
        }
        #endregion

        #region Public methods
        /// <inheritdoc/>
        public int GetStringAsValue(string s, out double value)
        {
            // The converter's first item is returned as the result code and its second item is
            // passed out as the parsed value, using the same format settings as GetValueAsString.
            var conversionResult = SignalValueConverter.TryConvertToDouble(s, DisplayFormat, UserDisplayFormat, NumberOfDecimals);
            value = conversionResult.Item2;
            return conversionResult.Item1;
        }

        /// <inheritdoc/>
        public string GetValueAsString(double value)
        {
            // Uses the same format settings and decimal count as GetStringAsValue, so both
            // directions agree.
            return SignalValueConverter.ConvertToString(value, DisplayFormat, UserDisplayFormat, NumberOfDecimals);
        }
        #endregion
    }
}
