/*
 * Describes one addressable value item owned by a server, with its metadata, its cached value and
 * change notifications. Consumers read Value or DirectValue and pass new values through
 * UpdateValue. The Updated and UpdatedAllProperties events carry the item itself, so one handler
 * can serve many items. Several members are marked XmlIgnore, so XmlSerializer leaves them out
 * when the item is serialized.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;

    using Core.Lib.BaseClass;

    public interface IDataItem {
        #region Events

        event Action<IDataItem> Updated;

        event Action<IDataItem> UpdatedAllProperties;

        #endregion Events

        #region Properties

        int AccessRights { get; set; }

        ushort DataInfo { get; set; }

        ParameterNativeDataType DataType { get; set; }

        object DefaultValue { get; set; }

        object DirectValue { get; set; }

        List<ValueListItem> DiscreteListValues { get; set; }

        int DisplayFormat { get; set; }

        int EDSDataType { get; set; }

        int Group { get; set; }

        int Index { get; set; }

        bool IsAtDefaultValue { get; set; }

        bool IsCached { get; set; }

        bool IsForceUpdate { get; set; }

        ItemType ItemType { get; set; }

        /// <summary>
        /// Get-only in the contract, so callers cannot assign a write error directly, and
        /// XmlSerializer skips it.
        /// </summary>
        [XmlIgnore]
        ParameterWriteResult LastWriteError { get; }

        string Name { get; set; }

        bool OnLine { get; set; }

        string OpcAddress { get; set; }

        [XmlIgnore]
        bool PollingCheckProperties { get; set; }

        [XmlIgnore]
        ItemPollingPriority PollingPriority { get; }

        IServer Server { get; }

        /// <summary>
        /// Nullable, so a missing status word can be told apart from a status word of zero.
        /// </summary>
        ushort? StatusWord { get; set; }

        string Unit { get; set; }

        int UnitID { get; set; }

        DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Unlike DirectValue, Value is left out of XML serialization.
        /// </summary>
        [XmlIgnore]
        object Value { get; set; }

        object ValueMax { get; set; }

        object ValueMin { get; set; }

        List<ValueListItem> ValueNames { get; set; }

        short ValueType { get; set; }
        #endregion Properties

        #region Public Methods

        void ClearWriteError();

        void DataItemUpdated();

        string ToString();

        void UpdateValue(object value);

        bool ValueEquals(object compareValue);

        #endregion Public Methods
    }
}
