/*
 * Holds one OPC item's settings and current value and ties it to an IServer that does the real
 * reads and writes. A write through Value goes to Server.WriteValue and stores only what the
 * server hands back on success. UpdateValue is the path for values coming in from the server; both
 * paths then invoke the Updated handlers. DirectValue and the typed _Value* setters store a value
 * without the server and without an event. Setting OnLine registers or unregisters the item with
 * the server, so Server must be assigned first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Xml.Serialization;

using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper
{
    public class DataItem : IDataItem
    {
        #region Members

        /// <summary>
        /// Result of the most recent write attempt through the Value setter; LastWriteError exposes
        /// it and ClearWriteError resets it to Success.
        /// </summary>
        private ParameterWriteResult writeError;
        private bool onLine;

        /// <summary>
        /// Single backing store shared by Value, DirectValue, UpdateValue and every typed _Value*
        /// accessor, so a change through any of them is seen by all the others.
        /// </summary>
        private object value;


        /// <summary>
        /// Starting with an empty delegate means updatedHandler(this) can be invoked with no
        /// subscriber check; removing every subscriber still leaves this no-op delegate in place.
        /// </summary>
        private Action<IDataItem> updatedHandler = delegate { };
        /// <summary>
        /// Same no-op start as updatedHandler; only DataItemUpdated invokes it.
        /// </summary>
        private Action<IDataItem> updatedAllPropertiesHandler = delegate { };



        #region Opc specific

        private int accessRights = 0;
        private ushort dataInfo;
        /// <summary>
        /// Kept as an int and cast to ParameterNativeDataType by the DataType property; UpdateValue
        /// passes that type on when it converts incoming uint values.
        /// </summary>
        private int dataType;
        private object defaultValue = null;
        private List<ValueListItem> discreteValues = null;
        private int displayFormat = 0;
        private int edsDataType = 0;
        private int group = 0;
        private int index = 0;
        private bool isAtDefaultValue = false;
        private bool isCached = false;
        private bool isForceUpdate;
        private ItemType itemType = 0;
        private string name;
        private string opcAddress;
        private bool pollingCheckProperties;
        private ItemPollingPriority pollingPriority;
        private IServer server = null;
        private ushort? statusWord;
        private string unit = null;
        private int unitId = 0;
        private DateTime updatedAt;
        private object valueMax;
        private object valueMin;
        private List<ValueListItem> valueNames = null;
        private short valueType = 0;

        #endregion

        #endregion Settings

        /// <summary>
        /// Sets the two polling settings explicitly; both values equal what the fields would hold
        /// anyway.
        /// </summary>
        public DataItem()
        {
            PollingPriority = default(ItemPollingPriority);
            PollingCheckProperties = false;
        }

        #region Properties

        #region Opc specific

        public int AccessRights
        {
            get { return accessRights; }
            set { accessRights = value; }
        }

        public ushort DataInfo
        {
            get { return dataInfo; }
            set { dataInfo = value; }
        }

        /// <summary>
        /// The casts in both directions do no range check, so any int round-trips even if it names
        /// no enum member.
        /// </summary>
        public ParameterNativeDataType DataType
        {
            get { return (ParameterNativeDataType)dataType; }
            set { dataType = (int)value; }
        }

        public object DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        /// <summary>
        /// Value-Member for object interface.
        /// This member must not override to the external interface.
        /// </summary>
        public object DirectValue
        {
            get { return value; }
            set { this.value = value; }
        }

        public List<ValueListItem> DiscreteListValues
        {
            get { return discreteValues; }
            set { discreteValues = value; }
        }

        public int DisplayFormat
        {
            get { return displayFormat; }
            set { displayFormat = value; }
        }

        public int EDSDataType
        {
            get { return edsDataType; }
            set { edsDataType = value; }
        }

        public int Group
        {
            get { return group; }
            set { group = value; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public bool IsAtDefaultValue
        {
            get { return isAtDefaultValue; }
            set { isAtDefaultValue = value; }
        }

        public bool IsCached
        {
            get { return isCached; }
            set { isCached = value; }
        }

        public bool IsForceUpdate
        {
            get { return isForceUpdate; }
            set { isForceUpdate = value; }
        }

        public ItemType ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }


        /// <summary>
        /// Read-only and left out of XML serialization, because it only reflects the outcome of
        /// runtime writes.
        /// </summary>
        [XmlIgnore]
        public ParameterWriteResult LastWriteError { get { return writeError; } }


        /// <summary>OPC Item Short Name</summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool OnLine
        {
            get { return onLine; }
            set
            {
                // Acting only on a real change keeps repeated assignments of the same state from
                // calling the server again.
                if (onLine != value)
                {
                    onLine = value;

                    // Server is dereferenced here, so it must be non-null whenever OnLine changes;
                    // a null Server throws NullReferenceException while onLine has already been
                    // updated.
                    if (onLine)
                        Server.StartUpdatingItem(this);
                    else
                        Server.StopUpdatingItem(this);
                }
            }
        }

        /// <summary>The parameter's description, as the server reads it beside the item.</summary>
        public string Description { get; set; }

        /// <summary>The quality and control word the server reports with a master parameter.</summary>
        public string Quality { get; set; }

        /// <summary>
        /// Plain auto-property; nothing in this class reads or writes it.
        /// </summary>
        public ushort? ControlWord { get; set; }

        /// <summary>OPC Address</summary>
        public string OpcAddress
        {
            get { return opcAddress; }
            set { opcAddress = value; }
        }

        public bool PollingCheckProperties
        {
            get { return pollingCheckProperties; }
            set { pollingCheckProperties = value; }
        }

        public ItemPollingPriority PollingPriority
        {
            get { return pollingPriority; }
            set { pollingPriority = value; }
        }

        /// <summary>
        /// Not serialized, so an item restored from XML has a null Server until one is assigned.
        /// Until then, Value writes are silently skipped and changing OnLine throws.
        /// </summary>
        [XmlIgnore]
        public IServer Server
        {
            get { return server; }
            set { server = value; }
        }

        public ushort? StatusWord
        {
            get { return statusWord; }
            set { statusWord = value; }
        }

        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        public int UnitID
        {
            get { return unitId; }
            set { unitId = value; }
        }

        public DateTime UpdatedAt
        {
            get { return updatedAt; }
            set { updatedAt = value; }
        }

        /// <summary>
        /// Value-Member for object interface.
        /// This member must not override to the external interface.
        /// </summary>
        [XmlIgnore]
        public object Value
        {
            // Returns the stored value only; reading it never contacts the server.
            get
            {
                return value;
            }
            set
            {
                // The assignment is dropped with no event when the value is null, Server is null,
                // or the value's ToString() is empty. An empty string therefore never reaches the
                // server.
                if (value != null)
                    if (Server != null)
                        if (!string.IsNullOrEmpty(value.ToString()))
                        {
                            // Receives the value the server reports back. On success that value is
                            // stored instead of the assigned one, so Value can afterwards differ
                            // from what the caller assigned.
                            var tempValue = default(object);

                            // On failure the previous value is kept and the result code stays in
                            // writeError for LastWriteError.
                            writeError = Server.WriteValue(this, value, out tempValue);
                            if (writeError == ParameterWriteResult.Success)
                                this.value = tempValue;

                            // Invoked after every attempted write, failed ones too. Subscribers
                            // must check LastWriteError to tell success from failure.
                            updatedHandler(this);
                        }
            }
        }

        public object ValueMax
        {
            get { return valueMax; }
            set { valueMax = value; }
        }

        public object ValueMin
        {
            get { return valueMin; }
            set { valueMin = value; }
        }

        public List<ValueListItem> ValueNames
        {
            get { return valueNames; }
            set { valueNames = value; }
        }

        /// <summary>Data type of opc item</summary>
        public short ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }

        /// <summary>
        /// delete the write error.
        /// </summary>
        public void ClearWriteError() => writeError = ParameterWriteResult.Success;

        /// <summary>
        /// invoke event UpdatedAllProperties to all registered objects.
        /// </summary>
        public void DataItemUpdated() { updatedAllPropertiesHandler(this); }



        /// <summary>
        /// Return the representation of the object
        /// </summary>
        /// <returns>Attributes of the opc item concatenated with semicolons</returns>
        public override string ToString() =>
          string.Concat(new string[]
          {
              OpcAddress, ";",
              Name, ";",
              Value?.ToString(), ";",
              ValueType.ToString(), ";",
              ItemType.ToString(),";"
          });


        #endregion

        #endregion

        #region Object interface

        #region IDataItem Members

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public bool? _ValueBool
        {
            // The as-cast yields null when the stored value has any other runtime type. For
            // example, a stored int 5 makes this return null, not true.
            get { return Value as bool?; }

            set
            {
                // A null from the grid is ignored, so clearing the cell never erases the value.
                // The value goes through DirectValue, so there is no server write and no Updated
                // event.
                if (value.HasValue)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public byte? _ValueByte
        {
            get { return (Value as byte?); }

            set
            {
                if (value.HasValue)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public byte[] _ValueByteArray
        {
            // Returns the same array instance that is stored, so edits to its elements change the
            // item's value without any event.
            get { return (Value as byte[]); }

            set
            {
                // Arrays are stored by reference; a later change to the caller's array shows up in
                // the item.
                if (value != null)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public double? _ValueDouble
        {
            get { return (Value as double?); }

            set
            {
                if (value.HasValue)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public double[] _ValueDoubleArray
        {
            get { return (Value as double[]); }


            set
            {
                if (value != null)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public short? _ValueInt16
        {
            get { return (Value as short?); }

            set
            {
                if (value.HasValue)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public int? _ValueInt32
        {
            get { return (Value as int?); }

            set
            {
                if (value.HasValue)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public float? _ValueSingle
        {
            get { return (Value as float?); }

            set
            {
                if (value.HasValue)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public string _ValueString
        {
            // Returns null for non-string values. For example, a stored double 1.5 yields null,
            // not "1.5".
            get { return (Value as string); }

            set
            {
                if (value != null)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public ushort? _ValueUInt16
        {
            get { return (Value as ushort?); }

            set
            {
                if (value.HasValue)
                    DirectValue = value;
            }
        }

        /// <summary> sets DirectValue
        /// <para> required for edit binding in the async datagrid</para>
        /// </summary>
        public uint? _ValueUInt32
        {
            get { return (Value as uint?); }

            set
            {
                if (value.HasValue)
                    DirectValue = value;
            }
        }


        /// <summary>
        /// Custom accessors add handlers to and remove them from the delegate field, which the
        /// Value setter and UpdateValue invoke directly.
        /// </summary>
        public event Action<IDataItem> Updated
        {
            add { updatedHandler += value; }
            remove { updatedHandler -= value; }
        }

        /// <summary>
        /// Fired only by DataItemUpdated, never by value changes.
        /// </summary>
        public event Action<IDataItem> UpdatedAllProperties
        {
            add { updatedAllPropertiesHandler += value; }
            remove { updatedAllPropertiesHandler -= value; }
        }


        /// <summary>
        /// Counterpart of the Value setter for data arriving from the server. It stores the value
        /// and notifies subscribers without writing anything back.
        /// </summary>
        public void UpdateValue(object value)
        {
            // A null input leaves the value unchanged and raises no event, so a missing reading
            // cannot clear the item.
            if (value == null) return;

            // Only an exact uint is converted through ConvertValue using the item's DataType.
            // Every other type, including int or ushort, is stored as given.
            if (value.GetType() == typeof(uint)) value = ((uint)value).ConvertValue(DataType);

            this.value = value;

            // Fires even when the new value equals the old one; callers that need change detection
            // can use ValueEquals first.
            updatedHandler(this);
        }



        /// <summary>
        /// Compares the stored value with compareValue by first matching the stored value's runtime
        /// type. The result is false whenever the two runtime types differ: a stored int 5 against
        /// a long 5L gives false, because the as-cast to int? yields null.
        /// </summary>
        public bool ValueEquals(object compareValue)
        {
            bool b;
            double d;
            string s;
            string[] s0;
            float f;
            byte b0;
            byte[] b1;
            ushort u;
            uint u0;
            int i;
            short s1;

            // Reads Value once into a local that shadows the field, so every type test below works
            // on the same snapshot.
            object value = Value;




            // The comparison of a bool with a bool? is false when compareValue is null or not a
            // bool, so no exception can come from a mismatched argument.
            if (value is bool) { b = (bool)value; return b == (compareValue as bool?); }
            if (value is double) { d = (double)value; return d == (compareValue as double?); }
            if (value is string) { s = (string)value; return s == (compareValue as string); }
            // Arrays are compared element by element, so two separate arrays {"a","b"} compare
            // equal even though they are different instances.
            if (value is string[]) { s0 = (string[])value; return StructuralComparisons.StructuralEqualityComparer.Equals(s0, compareValue as string[]); }
            if (value is byte) { b0 = (byte)value; return b0 == (compareValue as byte?); }
            if (value is byte[]) { b1 = (byte[])value; return StructuralComparisons.StructuralEqualityComparer.Equals(b1, compareValue as byte[]); }
            if (value is ushort) { u = (ushort)value; return u == (compareValue as ushort?); }
            if (value is uint) { u0 = (uint)value; return u0 == (compareValue as uint?); }
            if (value is int) { i = (int)value; return i == (compareValue as int?); }
            if (value is float) { f = (float)value; return f == (compareValue as float?); }
            if (value is short) { s1 = (short)value; return s1 == (compareValue as short?); }
            // A null stored value compares unequal to everything, including a null compareValue.
            if (value == null) return false;

            // Any runtime type not listed above, such as long or DateTime, throws
            // ApplicationException; the message includes the type name.
            throw new ApplicationException("ValueEquals für Typ nicht implementiert" + Value.GetType());
        }





        #endregion

        #endregion

    }
}
