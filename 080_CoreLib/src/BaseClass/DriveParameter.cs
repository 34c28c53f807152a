/*
 * Holds a serializable snapshot of a drive parameter's settings and raw value behind the
 * IDriveParameter interface, filled either empty or by copying another IDriveParameter through one
 * of two constructors. Value converts between the stored RawValue and a display value using
 * DisplayDecimals and NativeDataType, through the two private static helpers at the end. Type and
 * TypeAsInt share the type and typeAsInt fields, so the numeric code survives even when the enum
 * value is replaced. Refresh is forwarded to the source parameter only when the instance was built
 * by the one-argument constructor.
 */
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Core.Lib.BaseClass
{
    [Serializable]
    public class DriveParameter : IDriveParameter
    {
        /// <summary>
        /// Set only by the one-argument constructor; it stays null after the parameterless or
        /// two-argument constructor, and then Refresh does nothing.
        /// </summary>
        private readonly IDriveParameter UpdatedParameter;
        private DriveParameterType type;
        /// <summary>
        /// Starts at -1, so a negative TypeAsInt means no type has been assigned through Type,
        /// TypeAsInt or SetType.
        /// </summary>
        private int typeAsInt = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveParameter"/> class.
        /// </summary>
        public DriveParameter()
        {
        }

        /// <summary>
        /// Creates a parameter from the passed parameter.
        /// </summary>
        /// <param name="parameter"></param>
        public DriveParameter(IDriveParameter parameter)
        {
            // A null source leaves every member at its default, including ValueNames, which then
            // stays null rather than empty.
            if (parameter == null) return;
            OpcAddress = parameter.OpcAddress;
            Type = parameter.Type;
            IsLocked = parameter.IsLocked;
            Min = parameter.Min;
            RawValue = parameter.RawValue;
            ParameterSetIndex = parameter.ParameterSetIndex;
            IsList = parameter.IsList;
            Unit = parameter.Unit;
            // ValueNames gets a new list, so adding to or removing from the source's list later
            // does not change this copy; a null source list becomes an empty one.
            if (parameter.ValueNames != null)
            {
                ValueNames = new List<ValueListItem>(parameter.ValueNames);
            }
            else
            {
                ValueNames = new List<ValueListItem>();
            }

            DefaultValue = parameter.DefaultValue;
            DisplayDecimals = parameter.DisplayDecimals;
            Max = parameter.Max;
            Name = parameter.Name;
            NativeDataType = parameter.NativeDataType;
            IsSignal = parameter.IsSignal;
            DataInfo = parameter.DataInfo;
            BitMask = parameter.BitMask;
            // BitNames is assigned by reference, so the copy and the source share one list.
            BitNames = parameter.BitNames;
            ContChanging = parameter.ContChanging;
            EDSDataType = parameter.EDSDataType;
            UnitId = parameter.UnitId;
            RawMin = parameter.RawMin;
            RawMax = parameter.RawMax;
            RawDefaultValue = parameter.RawDefaultValue;
            NoCompare = parameter.NoCompare;
            ParameterList = parameter.ParameterList;
            Index = parameter.Index;
            Group = parameter.Group;
            IsSource = parameter.IsSource;
            // Kept so Refresh can be forwarded to the source parameter this copy was made from.
            UpdatedParameter = parameter;
        }

        /// <summary>
        /// Creates a parameter object out of the passed <paramref name="parameter"/> object.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="dummyignore"></param>
        public DriveParameter(IDriveParameter parameter, bool dummyignore)
        {
            // Unlike the one-argument constructor, this one does not keep the source for Refresh
            // and converts the raw numbers to double; the bool argument is never read.
            if (parameter == null) return;
            OpcAddress = parameter.OpcAddress;
            Type = parameter.Type;
            IsLocked = parameter.IsLocked;
            Min = parameter.Min;
            Max = parameter.Max;
            IsList = parameter.IsList;
            if (parameter.ValueNames != null)
            {
                ValueNames = new List<ValueListItem>(parameter.ValueNames);
            }
            else
            {
                ValueNames = new List<ValueListItem>();
            }

            Unit = parameter.Unit;
            // DefaultValue goes through Helpers.GetCopy, while RawDefaultValue below is assigned
            // directly.
            DefaultValue = Core.Lib.Utils.Helpers.GetCopy(parameter.DefaultValue);
            DisplayDecimals = parameter.DisplayDecimals;
            Name = parameter.Name;
            IsSignal = parameter.IsSignal;
            NativeDataType = parameter.NativeDataType;
            DataInfo = parameter.DataInfo;
            BitMask = parameter.BitMask;
            BitNames = parameter.BitNames;
            ContChanging = parameter.ContChanging;
            EDSDataType = parameter.EDSDataType;
            UnitId = parameter.UnitId;
            RawMin = (object)Convert.ToDouble(parameter.RawMin, CultureInfo.InvariantCulture);
            RawMax = (object)Convert.ToDouble(parameter.RawMax, CultureInfo.InvariantCulture);
            RawDefaultValue = parameter.RawDefaultValue;
            NoCompare = parameter.NoCompare;
            ParameterSetIndex = parameter.ParameterSetIndex;
            Index = parameter.Index;
            ParameterList = parameter.ParameterList;
            IsSource = parameter.IsSource;
            Group = parameter.Group;
            // RawValue is boxed as double as well, so Value's pass-through case returns a double
            // for instances built this way.
            RawValue = (object)Convert.ToDouble(parameter.RawValue, CultureInfo.InvariantCulture);
        }

        public string OpcAddress { get; set; }
        public bool BitMask { get; set; }
        public List<string> BitNames { get; set; }
        public bool ContChanging { get; set; }
        public uint DataInfo { get; set; }
        public object DefaultValue { get; set; }
        public int DisplayDecimals { get; set; }
        public int EDSDataType { get; set; }
        public int Group { get; set; }
        public int Index { get; set; }
        public bool IsAtDefault { get; set; }
        public bool IsList { get; set; }
        public bool IsLocked { get; set; }
        public bool IsReadOnlyWhenStartActive { get; set; }
        public bool IsSignal { get; set; }
        public bool IsSource { get; set; }
        public object Max { get; set; }
        public object Min { get; set; }
        public string Name { get; set; }
        public ParameterNativeDataType NativeDataType { get; set; }
        public bool NoCompare { get; set; }

        /// <summary>
        /// If the IOPort is online.
        /// </summary>
        [XmlIgnore]
        public bool Online
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public object OriginalDefaultValue { get; set; }
        public object OriginalMax { get; set; }
        public object OriginalMin { get; set; }
        public object OriginalValue { get; set; }
        public ParameterList ParameterList { get; set; }
        public int ParameterSetIndex { get; set; }
        public object RawDefaultValue { get; set; }
        public object RawMax { get; set; }
        public object RawMin { get; set; }
        public object RawValue { get; set; }
        /// <summary>
        /// Codes of 101 and above are stored as Decimal in type, while typeAsInt keeps the exact
        /// code; e.g. a code of 150 reads back as Type Decimal and TypeAsInt 150.
        /// </summary>
        public DriveParameterType Type
        {
            get
            {
                return type;
            }
            set
            {
                typeAsInt = (int)value;
                if ((int)value < 101)
                {
                    type = value;
                }
                else
                {
                    type = DriveParameterType.Decimal;
                }
            }
        }

        public int TypeAsInt
        {
            get
            {
                return typeAsInt;
            }
            set
            {
                // Negative values are ignored, so -1 cannot be written back to mark the type as
                // unset.
                if (value < 0)
                {
                    return;
                }
                typeAsInt = value;
                // Unlike the Type setter, this cast does no mapping, so a code of 150 is kept
                // as-is in type as well.
                type = (DriveParameterType)value;
            }
        }
        public string Unit { get; set; }
        public int UnitId { get; set; }
        public object Value
        {
            get
            {
                // With no decimals RawValue is returned unchanged in its own type; otherwise a
                // double is computed, e.g. raw 125 with DisplayDecimals 1 and a non-Float type
                // gives 12.5.
                return DisplayDecimals == 0 ? RawValue : ToDisplayValue(RawValue, DisplayDecimals, NativeDataType);
            }
            set
            {
                // Reverses the getter: setting 12.5 with DisplayDecimals 1 and a non-Float type
                // stores RawValue 125.0 as a double.
                if (DisplayDecimals == 0)
                {
                    RawValue = value;
                }
                else
                {
                    RawValue = ToRawValue(value, DisplayDecimals, NativeDataType);
                }
            }
        }
        public List<ValueListItem> ValueNames { get; set; }
        public bool WriteOnlyToDefaultValue { get; set; }
        public int WriteProtection { get; set; }
        [XmlIgnore]
        public bool WriteResult => true;

        public void ClearWriteError()
        {
        }

        /// <summary>
        /// Refreshes the parameter object with the latest values from the device.
        /// </summary>
        public void Refresh()
        {
            // Forwards to the copied source, if any; this object's own fields are not re-read from
            // it.
            UpdatedParameter?.Refresh();
        }

        public void SetToDefault()
        {
        }

        /// <summary>
        /// Sets the Type of the IOPort.
        /// </summary>
        /// <param name="typeCode"></param>
        public void SetType(DriveParameterType typeCode)
        {
            // Sets both fields directly, skipping the Type setter's mapping of codes 101 and above
            // to Decimal.
            typeAsInt = (int)typeCode;
            type = typeCode;
        }

        /// <summary>
        /// Returns the passed raw value scaled to the display format (as double).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimals"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private static double ToDisplayValue(object value, int decimals, ParameterNativeDataType dataType)
        {
            // Float values are already in display units and are only rounded, e.g. 3.14159 with 2
            // decimals gives 3.14; other types are fixed-point integers divided by 10^decimals,
            // e.g. 1234 with 2 gives 12.34. Math.Round throws for a negative decimals count.
            return dataType == ParameterNativeDataType.Float ? Math.Round(Convert.ToDouble(value), decimals) : Convert.ToDouble(value, CultureInfo.InvariantCulture) / Math.Pow(10.0, decimals);
        }

        /// <summary>
        /// Returns the passed value scaled to "native fix value format" (as passed by decimals).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimals"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private static double ToRawValue(object value, int decimals, ParameterNativeDataType dataType)
        {
            // Float values are only converted to double, without rounding; other types are
            // multiplied by 10^decimals, e.g. 12.5 with 1 decimal gives 125.0, which is not
            // rounded to a whole number.
            return dataType == ParameterNativeDataType.Float ? Convert.ToDouble(value) : Convert.ToDouble(value) * Math.Pow(10, decimals);
        }
    }
}
