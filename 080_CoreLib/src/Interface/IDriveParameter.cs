/*
 * Describes one drive parameter as the UI sees it: its address, group and index, limits, defaults,
 * unit, flags and current value. Value, default, minimum and maximum each exist in a raw form and
 * a converted form, and of these only RawValue and Value can be set. Refresh, SetToDefault and
 * ClearWriteError act on the parameter, while WriteResult is read-only.
 */
namespace Core.Lib.Interface {
    using System.Collections.Generic;

    using Core.Lib.BaseClass;

    public interface IDriveParameter {
        #region Properties

        string OpcAddress { get; }

        bool BitMask { get; }

        List<string> BitNames { get; set; }

        bool ContChanging { get; }

        /// <summary>
        /// DataInfo is a uint here, whereas IDataItem declares it as a ushort.
        /// </summary>
        uint DataInfo { get; }

        object DefaultValue { get; }

        int DisplayDecimals { get; }

        int EDSDataType { get; }

        int Group { get; }

        int Index { get; }

        bool IsAtDefault { get; }

        bool IsList { get; }

        bool IsLocked { get; }

        bool IsReadOnlyWhenStartActive { get; }

        bool IsSignal { get; }

        bool IsSource { get; }

        object Max { get; }

        object Min { get; }

        string Name { get; set; }

        ParameterNativeDataType NativeDataType { get; }

        bool NoCompare { get; }

        bool Online { get; set; }

        ParameterList ParameterList { get; }

        int ParameterSetIndex { get; set; }

        object RawDefaultValue { get; }

        object RawMax { get; }

        object RawMin { get; }

        object RawValue { get; set; }

        DriveParameterType Type { get; }

        string Unit { get; set; }

        int UnitId { get; }

        object Value { get; set; }

        List<ValueListItem> ValueNames { get; set; }

        bool WriteOnlyToDefaultValue { get; }

        bool WriteResult { get; }

        #endregion Properties

        #region Public Methods

        void ClearWriteError();

        void Refresh();

        void SetToDefault();

        #endregion Public Methods
    }
}
