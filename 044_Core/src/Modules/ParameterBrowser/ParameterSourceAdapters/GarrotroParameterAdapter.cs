/*
 * Wraps a data item so it can serve as a drive parameter. Most members read or write straight
 * through to the item, and the flag properties each test bits of its StatusWord. When
 * DisplayDecimals is nonzero, reads of Value, Min, Max and DefaultValue turn the stored number
 * into its display form, and writing Value turns it back before asking the item's server to
 * refresh the item. BitNames, Refresh and SetToDefault go through the item's server. ValueNames is
 * taken from the item once at construction, and the parameter set index lives only in the adapter.
 */
namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
    using System;
    using System.Collections.Generic;
    using Core.Lib;
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using Core.Modules.OpcServer.Wrapper.OpcAddresses;

    /// <summary>
    /// Adapter class that wraps garrotro data item to drive parameter interface.
    /// </summary>
    public class GarrotroParameterAdapter : IDriveParameter
    {
        #region local

        /// <summary>
        /// The wrapped item; every member except ValueNames and ParameterSetIndex works through it.
        /// </summary>
        private readonly IDataItem local;

        #endregion

        #region parameter set

        /// <summary>
        /// Held only by the adapter; nothing here passes it to the item or the server.
        /// </summary>
        private int parameterSetIndex;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GarrotroParameterAdapter"/> class.
        /// </summary>
        /// <param name="item">Garrotro data item.</param>
        public GarrotroParameterAdapter(IDataItem item)
        {
            this.local = item;
            // Assigned once, so giving ValueNames a new list later leaves the item's own
            // ValueNames untouched.
            this.ValueNames = item.ValueNames;
        }

        public bool BitMask
        {
            get
            {
                // Each flag property below tests one or more StatusWord bits; this one tests
                // 0x0002.
                return (this.local.StatusWord & 0x0002) != 0;
            }
        }

        public List<string> BitNames
        {
            get
            {
                if (this.local != null)
                {
                    // The item's OPC address string is parsed for channel and node, which together
                    // with group and index identify the parameter when the server is asked for its
                    // bit names.
                    OpcAddress addr = new OpcAddress(this.local.OpcAddress);
                    return this.local.Server.GetBitNames(addr.Channel, addr.Node, this.Group, this.Index);
                }

                return new List<string>();                
            }

            // Assigned values are ignored; the names are fetched from the server again on every
            // read.
            set
            {
                // do nothing here
            }
        }

        /// <summary>
        /// Gets a value indicating whether this drive parameter is continuously changing.
        /// </summary>
        public bool ContChanging
        {
            get
            {
                // Either of the two bits 0x1000 or 0x2000 marks the parameter as continuously
                // changing.
                return (((this.local.StatusWord & 0x1000) != 0) || ((this.local.StatusWord & 0x2000) != 0));
            }
        }

        public uint DataInfo
        {
            get
            {
                return this.local.DataInfo;
            }
        }

        public object DefaultValue
        {
            get
            {
                // With display decimals the result is a double in display form; otherwise the
                // stored object is returned as is, so callers may get different runtime types.
                if (this.DisplayDecimals != 0)
                {
                    return this.GetRoundedValue(this.local.DefaultValue, this.DisplayDecimals, this.NativeDataType);
                }

                return this.local.DefaultValue;
            }
        }

        public int DisplayDecimals
        {
            get
            {
                // Formats up to 9 are taken as the decimal count; anything above gives 0, which
                // turns off the scaling in Value, Min, Max and DefaultValue.
                if (this.DisplayFormat <= 9)
                {
                    return this.DisplayFormat;
                }

                return 0;
            }
        }

        public int EDSDataType
        {
            get
            {
                return this.local.EDSDataType;
            }
        }

        public int Group
        {
            get
            {
                return this.local.Group;
            }
        }

        public int Index
        {
            get
            {
                return this.local.Index;
            }
        }

        public bool IsAtDefault
        {
            get
            {
                return (this.local.StatusWord & 0x0001) != 0;
            }
        }

        public bool IsList
        {
            get
            {
                return (this.local.StatusWord & 0x0004) != 0;
            }
        }

        public bool IsLocked
        {
            get
            {
                // The mask 0x0018 covers two bits, 0x0008 and 0x0010, and either one marks the
                // parameter as locked.
                return (this.local.StatusWord & 0x0018) != 0;
            }
        }

        public bool IsReadOnlyWhenStartActive
        {
            get
            {
                return (this.local.StatusWord & 0x0200) != 0;
            }
        }

        public bool IsSignal
        {
            get
            {
                return (this.local.StatusWord & 0x4000) != 0;
            }
        }

        public bool IsSource
        {
            get
            {
                return (this.local.StatusWord & 0x0800) != 0;
            }
        }

        public object Max
        {
            get
            {
                if (this.DisplayDecimals != 0)
                {
                    return this.GetRoundedValue(this.local.ValueMax, this.DisplayDecimals, this.NativeDataType);
                }

                return this.local.ValueMax;
            }
        }

        public object Min
        {
            get
            {
                if (this.DisplayDecimals != 0)
                {
                    return this.GetRoundedValue(this.local.ValueMin, this.DisplayDecimals, this.NativeDataType);
                }

                return this.local.ValueMin;
            }
        }

        public string Name
        {
            get
            {
                return this.local.Name;
            }

            set
            {
                this.local.Name = value;
            }
        }

        public ParameterNativeDataType NativeDataType
        {
            get
            {
                return this.local.DataType;
            }
        }

        public bool NoCompare
        {
            get
            {
                return (this.local.StatusWord & 0x8000) != 0;
            }
        }

        public bool Online
        {
            get
            {
                return this.local.OnLine;
            }

            set
            {
                this.local.OnLine = value;
            }
        }

        public string OpcAddress
        {
            get
            {
                return this.local.OpcAddress;
            }
        }

        public ParameterList ParameterList
        {
            get
            {
                // Builds the list from an array made of the item's discrete values; when the item
                // has none, an empty list is returned instead of null.
                if (this.local.DiscreteListValues != null)
                {
                    return new ParameterList(this.local.DiscreteListValues.ToArray());
                }

                return new ParameterList();
            }
        }

        public int ParameterSetIndex 
        {
            get 
            {
                return this.parameterSetIndex; 
            }

            set 
            {
                this.parameterSetIndex = value;
            }
        }

        /// <summary>
        /// The Raw properties return stored values without the decimal conversion that Value, Min,
        /// Max and DefaultValue apply.
        /// </summary>
        public object RawDefaultValue
        {
            get
            {
                return this.local.DefaultValue;
            }
        }

        public object RawMax
        {
            get
            {
                return this.local.ValueMax;
            }
        }

        public object RawMin
        {
            get
            {
                return this.local.ValueMin;
            }
        }

        public object RawValue
        {
            get
            {
                return this.local.Value;
            }

            set
            {
                // Unlike the Value setter, this writes the object unconverted and does not call
                // Refresh.
                this.local.Value = value;
            }
        }

        public DriveParameterType Type
        {
            get
            {
                // Datalink items map directly, Cmd and Par items take their type from the display
                // format, and every other item type becomes VisiWord.
                switch (this.local.ItemType)
                {
                    case ItemType.Datalink:
                        return DriveParameterType.Datalink;
                    case ItemType.Cmd:
                    case ItemType.Par:
                        return ACSX80DisplayFormat.GetType(this.DisplayFormat);
                    default:
                        return DriveParameterType.VisiWord;
                }
            }
        }

        private int DisplayFormat
        {
            get
            {
                return this.local.DisplayFormat;
            }
        }

        public string Unit
        {
            get
            {
                return this.local.Unit;
            }

            // Assigned values are ignored; the unit always comes from the item.
            set
            { }
        }

        public int UnitId
        {
            get
            {
                return this.local.UnitID;
            }
        }

        public object Value
        {
            get
            {
                if (this.DisplayDecimals != 0)
                {
                    return this.GetRoundedValue(this.local.Value, this.DisplayDecimals, this.NativeDataType);
                }

                return this.local.Value;
            }

            set
            {
                if (this.DisplayDecimals != 0)
                {
                    // For an integer parameter with one decimal, entering 12.5 stores 125.0; for a
                    // Float parameter the entry is only converted to double, not rounded.
                    double generatedValue = this.GetGeneratedValue(value, this.DisplayDecimals, this.NativeDataType);
                    this.local.Value = generatedValue;
                }
                else
                {
                    this.local.Value = value;
                }

                // Runs after every write, including unconverted ones, so the server refreshes the
                // item.
                this.Refresh();
            }
        }

        public List<ValueListItem> ValueNames { get; set; }

        public bool WriteOnlyToDefaultValue
        {
            get
            {
                return (this.local.StatusWord & 0x0040) != 0;
            }
        }

        public bool WriteResult
        {
            // True only when the item's last write error equals Success; ClearWriteError resets
            // that state on the item.
            get { return this.local.LastWriteError == ParameterWriteResult.Success; }
        }

        public void ClearWriteError()
        {
            this.local.ClearWriteError();
        }

        public void Refresh()
        {
            this.local.Server.RefreshDataItem(this.local);
        }

        public void SetToDefault()
        {
            this.local.Server.SetToDefault(this.local);
        }

        /// <summary>
        /// Float parameters keep their stored value and are only rounded, so 3.14159 with 2
        /// decimals reads as 3.14. Other types hold a scaled integer that is divided by ten to the
        /// power of the decimals, so 125 with 1 decimal reads as 12.5.
        /// </summary>
        private double GetRoundedValue(object value, int decimalPositions, ParameterNativeDataType nativeDataType)
        {
            if (nativeDataType == ParameterNativeDataType.Float)
            {
                return Math.Round(Convert.ToDouble(value), decimalPositions);
            }
            else
            {
                return Convert.ToDouble(value) / Math.Pow(10, decimalPositions);
            }
        }

        /// <summary>
        /// Reverses the integer scaling in GetRoundedValue: 12.5 with 1 decimal becomes 125. The
        /// product is not rounded, so some decimal entries may produce a value slightly off a whole
        /// number. Float values pass through after conversion to double.
        /// </summary>
        private double GetGeneratedValue(object value, int decimalPositions, ParameterNativeDataType nativeDataType)
        {
            if (nativeDataType == ParameterNativeDataType.Float)
            {
                return Convert.ToDouble(value);
            }
            else
            {
                return Convert.ToDouble(value) * Math.Pow(10, decimalPositions);
            }
        }
    }
}
