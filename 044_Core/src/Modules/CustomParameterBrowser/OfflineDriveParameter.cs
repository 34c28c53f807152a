/*
 * Wraps a drive parameter for offline editing: the constructor copies the editable values once,
 * and the fixed metadata is read from the wrapped parameter on each access. Write and refresh
 * calls do nothing, so the copy keeps whatever value was set on it.
 */
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.CustomParameterBrowser
{
    /// <summary>
    /// Offline copy of a drive parameter: its description is the original's, its value is its own, so
    /// offline edits never reach the drive.
    /// </summary>
    public class OfflineDriveParameter : IDriveParameter
    {
        private readonly IDriveParameter original;

        public OfflineDriveParameter(IDriveParameter original)
        {
            this.original = original;
            Name = original.Name;
            Unit = original.Unit;
            // The lists are assigned, not copied: this object holds the same list instances the
            // original's getters returned.
            BitNames = original.BitNames;
            ValueNames = original.ValueNames;
            ParameterSetIndex = original.ParameterSetIndex;
            Value = original.Value;
            RawValue = original.RawValue;
        }

        public string OpcAddress => original.OpcAddress;
        public bool BitMask => original.BitMask;
        public List<string> BitNames { get; set; }
        /// <summary>
        /// An offline copy is never reported as continuously changing.
        /// </summary>
        public bool ContChanging => false;
        public uint DataInfo => original.DataInfo;
        public object DefaultValue => original.DefaultValue;
        public int DisplayDecimals => original.DisplayDecimals;
        public int EDSDataType => original.EDSDataType;
        public int Group => original.Group;
        public int Index => original.Index;
        /// <summary>
        /// Compares the copy's own Value with the original's default through object.Equals, so
        /// boxed 5 and 5 match but int 5 and double 5.0 do not.
        /// </summary>
        public bool IsAtDefault => Equals(Value, DefaultValue);
        public bool IsList => original.IsList;
        public bool IsLocked => original.IsLocked;
        public bool IsReadOnlyWhenStartActive => original.IsReadOnlyWhenStartActive;
        public bool IsSignal => original.IsSignal;
        public bool IsSource => original.IsSource;
        public object Max => original.Max;
        public object Min => original.Min;
        public string Name { get; set; }
        public ParameterNativeDataType NativeDataType => original.NativeDataType;
        public bool NoCompare => original.NoCompare;
        /// <summary>
        /// Not set by the constructor, so it starts false.
        /// </summary>
        public bool Online { get; set; }
        public ParameterList ParameterList => original.ParameterList;
        public int ParameterSetIndex { get; set; }
        public object RawDefaultValue => original.RawDefaultValue;
        public object RawMax => original.RawMax;
        public object RawMin => original.RawMin;
        public object RawValue { get; set; }
        public DriveParameterType Type => original.Type;
        public string Unit { get; set; }
        public int UnitId => original.UnitId;
        public object Value { get; set; }
        public List<ValueListItem> ValueNames { get; set; }
        public bool WriteOnlyToDefaultValue => original.WriteOnlyToDefaultValue;
        /// <summary>
        /// Always reports a successful write, since no write is attempted.
        /// </summary>
        public bool WriteResult => true;

        public void ClearWriteError()
        {
        }

        /// <summary>
        /// Does nothing, so the copy is never reloaded from the drive.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Resets both the display and raw value to the original's defaults so the two stay in
        /// step.
        /// </summary>
        public void SetToDefault()
        {
            Value = DefaultValue;
            RawValue = RawDefaultValue;
        }
    }
}
