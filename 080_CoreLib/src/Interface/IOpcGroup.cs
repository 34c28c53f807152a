/*
 * Node in an OPC browse tree with a parent, children, data items and a path. Items are found by
 * name or by OPC address, values are read in bulk by address, and Updated reports single data
 * items.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public interface IOpcGroup {
        #region Events

        event Action<IDataItem> Updated;

        #endregion Events
        #region Properties

        IList<IOpcGroup> Children { get; }

        /// <summary>
        /// XmlSerializer skips GroupIndex and Parent.
        /// </summary>
        [XmlIgnore]
        int GroupIndex { get; }

        IList<IDataItem> Items { get; }

        string Name { get; set; }

        bool OnLine { get; set; }

        [XmlIgnore]
        IOpcGroup Parent { get; set; }

        IList<IOpcGroup> Path { get; }

        #endregion Properties

        #region Public Methods

        IOpcGroup GetChild(string name);

        IDataItem GetItem(string name);

        IOpcServer GetServer();

        IDataItem ItemGet(string opcAddress);

        object[] ReadValues(string[] opcAddresses);

        void TriggerUpdateFor(IDataItem item);

        #endregion Public Methods
    }
}
