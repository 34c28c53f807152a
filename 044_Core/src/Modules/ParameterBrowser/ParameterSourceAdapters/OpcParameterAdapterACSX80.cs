/*
 * Presents one OPC data item as a drive parameter for the parameter browser. Most members pass
 * straight through to the wrapped item. Flag properties test single bits or masks of the item's
 * status word. Group, index and display name are parsed from the item name, which is shaped like
 * "12.34: Speed [rpm]". Writes through Value, Refresh and SetToDefault go back to the item's
 * server.
 */
using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;
using Core.Utils.Interfaces;

namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
	public class OpcParameterAdapterACSX80 : IDriveParameter, IDriveParameterPropEdit
	{
		/// <summary>
		/// Copies the value-name list once at construction, so later changes to the item's list are
		/// not seen unless ValueNames is set again.
		/// </summary>
		public OpcParameterAdapterACSX80(DataItem item)
		{
			_dataItem = item;
			ValueNames = item.ValueNames;
		}

		public bool BitMask
		{
			get
			{
				// StatusWord is ushort?, so a null status makes (statusWord & mask) null, the == 0 test
				// false, and every flag property like this one return true.
				ushort? statusWord = _dataItem.StatusWord;
				return !((statusWord & 2U) == 0U);
			}
		}

		/// <summary>
		/// Looks up bit names on the server by the channel and node parsed from the OPC address,
		/// plus the group and index parsed from the name. The setter discards its value.
		/// </summary>
		public List<string> BitNames
		{
			get
			{
				if (_dataItem == null)
					return new List<string>();
				Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddress address = new Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddress(_dataItem.OpcAddress);
				return _dataItem.Server.GetBitNames(address.Channel, address.Node, Group, Index);
			}
			set
			{
			}
		}

		/// <summary>
		/// True when either the 4096 or the 8192 status bit is set.
		/// </summary>
		public bool ContChanging
		{
			get
			{
				ushort? statusWord = _dataItem.StatusWord;
				if (!((statusWord & 4096U) == 0U))
					return true;
				statusWord = _dataItem.StatusWord;
				return !((statusWord & 8192U) == 0U);
			}
		}

		public uint DataInfo => _dataItem.DataInfo;

		public object DefaultValue => _dataItem.DefaultValue;

		/// <summary>
		/// Display formats up to 9 are used directly as a decimal count, and anything larger yields
		/// 0 decimals.
		/// </summary>
		public int DisplayDecimals
		{
			get
			{
				if (DisplayFormat <= 9)
					return DisplayFormat;
				return 0;
			}
		}

		public int EDSDataType => _dataItem.EDSDataType;

		public int Group => GetGroup(_dataItem.Name);

		public int Index => GetIndex(_dataItem.Name);

		public bool IsAtDefault
		{
			get
			{
				ushort? statusWord = _dataItem.StatusWord;
				return !((statusWord & 1U) == 0U);
			}
		}

		public bool IsList
		{
			get
			{
				ushort? statusWord = _dataItem.StatusWord;
				return !((statusWord & 4U) == 0U);
			}
		}

		/// <summary>
		/// Mask 24 covers two bits, so either one being set reports the parameter as locked.
		/// </summary>
		public bool IsLocked
		{
			get
			{
				ushort? statusWord = _dataItem.StatusWord;
				return !((statusWord & 24U) == 0U);
			}
		}

		public bool IsReadOnlyWhenStartActive
		{
			get
			{
				ushort? statusWord = _dataItem.StatusWord;
				return !((statusWord & 512U) == 0U);
			}
		}

		public bool IsSignal
		{
			get
			{
				ushort? statusWord = _dataItem.StatusWord;
				return !((statusWord & 16384U) == 0U);
			}
		}

		public bool IsSource
		{
			get
			{
				ushort? statusWord = _dataItem.StatusWord;
				return !((statusWord & 2048U) == 0U);
			}
		}

		public object Max => _dataItem.ValueMax;

		public object Min => _dataItem.ValueMin;

		/// <summary>
		/// The setter is a no-op, so the name always comes from the item.
		/// </summary>
		public string Name
		{
			get => GetFriendlyName(_dataItem.Name);
			set
			{
			}
		}

		public ParameterNativeDataType NativeDataType => _dataItem.DataType;

		public bool NoCompare
		{
			get
			{
				ushort? statusWord = _dataItem.StatusWord;
				return !((statusWord & 32768U) == 0U);
			}
		}

		public bool Online
		{
			get => _dataItem.OnLine;
			set => _dataItem.OnLine = value;
		}

		public string OpcAddress => _dataItem.OpcAddress;

		/// <summary>
		/// Builds a new list on every read, and gives an empty list when the item has no discrete
		/// values.
		/// </summary>
		public ParameterList ParameterList
		{
			get
			{
				if (_dataItem.DiscreteListValues != null && _dataItem.DiscreteListValues.Count > 0)
					return new ParameterList(_dataItem.DiscreteListValues.ToArray());
				return new ParameterList();
			}
		}

		/// <summary>
		/// Kept only in this adapter and never passed to the data item.
		/// </summary>
		public int ParameterSetIndex
		{
			get => _parameterSetIndex;
			set => _parameterSetIndex = value;
		}

		public object RawDefaultValue => _dataItem.DefaultValue;

		public object RawMax => _dataItem.ValueMax;

		public object RawMin => _dataItem.ValueMin;

		/// <summary>
		/// Unlike Value, setting this does not refresh the item from the server.
		/// </summary>
		public object RawValue
		{
			get => _dataItem.Value;
			set => _dataItem.Value = value;
		}

		/// <summary>
		/// Signal and read-only items take their type straight from the display format. For
		/// writable parameters, pointer and binary formats keep their type, and other formats
		/// become TextList when the list bit (4) is set.
		/// </summary>
		public DriveParameterType Type
		{
			get
			{
				ItemType itemType = _dataItem.ItemType;
				switch (itemType)
				{
					case ItemType.P_Signal:
					case ItemType.P_ReadOnly:
						return ACSX80DisplayFormat.GetType(DisplayFormat);
					case ItemType.P_Param:
						DriveParameterType driveParameterType = ACSX80DisplayFormat.GetType(DisplayFormat);
						if (driveParameterType == DriveParameterType.BitPointer || driveParameterType == DriveParameterType.ParameterPointer
							|| driveParameterType == DriveParameterType.Bin16 || driveParameterType == DriveParameterType.Binary)
							return ACSX80DisplayFormat.GetType(DisplayFormat);
						// A null status word makes this test false, so the parameter is treated as
						// a text list.
						ushort? statusWord = _dataItem.StatusWord;
						if ((statusWord & 4U) == 0U)
							return ACSX80DisplayFormat.GetType(DisplayFormat);
						return DriveParameterType.TextList;
					default:
						return DriveParameterType.Unknown;
				}
			}
		}

		public string Unit
		{
			get => _dataItem.Unit;
			set
			{
			}
		}

		public int UnitId
		{
			get => -1;
		}

		/// <summary>
		/// Re-reads the item from the server right after writing, so the getter reflects what the
		/// server holds.
		/// </summary>
		public object Value
		{
			get => _dataItem.Value;
			set
			{
				_dataItem.Value = value;
				Refresh();
			}
		}

		public List<ValueListItem> ValueNames
		{
			get => _valueNames;
			set => _valueNames = value;
		}

		public bool WriteOnlyToDefaultValue
		{
			get
			{
				ushort? statusWord = _dataItem.StatusWord;
				return !((statusWord & 64U) == 0U);
			}
		}

		/// <summary>
		/// False for any recorded write error other than Success.
		/// </summary>
		public bool WriteResult => _dataItem.LastWriteError == ParameterWriteResult.Success;

		private int DisplayFormat => _dataItem.DisplayFormat;

		public void ClearWriteError()
		{
			_dataItem.ClearWriteError();
		}

		public void Refresh()
		{
			_dataItem.Server.RefreshDataItem(_dataItem);
		}

		public void SetDefault(object value)
		{
			_dataItem.DefaultValue = value;
		}

		public void SetMax(object value)
		{
			_dataItem.ValueMax = value;
		}

		public void SetMin(object value)
		{
			_dataItem.ValueMin = value;
		}

		public void SetToDefault()
		{
			_dataItem.Server.SetToDefault(_dataItem);
		}

		public void SetUnitId(int value)
		{
			_dataItem.UnitID = value;
		}

		/// <summary>
		/// Returns the text before the first colon, for example "12.34" from "12.34: Speed [rpm]".
		/// It returns empty when there is no colon or the colon is the first character.
		/// </summary>
		private static string GetParameterId(string v)
		{
			if (string.IsNullOrEmpty(v))
				return string.Empty;
			int colonIndex = v.IndexOf(':');
			if (colonIndex > 0)
				return v.Substring(0, colonIndex);
			return string.Empty;
		}

		/// <summary>
		/// For "12.34: Speed" this gives 12. A missing dot, an empty part before the dot or a
		/// non-numeric part gives -1.
		/// </summary>
		private static int GetGroup(string v)
		{
			if (string.IsNullOrEmpty(v))
				return -1;
			string id = GetParameterId(v);
			int dotIndex = id.IndexOf('.');
			if (dotIndex <= 0)
				return -1;
			if (!int.TryParse(id.Substring(0, dotIndex), out var result))
				return -1;
			return result;
		}

		/// <summary>
		/// For "12.34: Speed" this gives 34, with the same -1 fallbacks as GetGroup.
		/// </summary>
		private static int GetIndex(string v)
		{
			if (string.IsNullOrEmpty(v))
				return -1;
			string id = GetParameterId(v);
			int dotIndex = id.IndexOf('.');
			if (dotIndex <= 0)
				return -1;
			if (!int.TryParse(id.Substring(dotIndex + 1), out var result))
				return -1;
			return result;
		}

		private static string GetFriendlyName(string v)
		{
			if (string.IsNullOrEmpty(v))
				return string.Empty;
			// With no colon, IndexOf returns -1 and the increment makes the start 0, so the text
			// is taken from the beginning.
			int start = v.IndexOf(':');
			start++;
			// Cuts before the last bracket, so "12.34: Speed [rpm]" becomes "Speed" after
			// trimming.
			int end = v.LastIndexOf('[');
			if (end < 0)
				end = v.Length;
			int length = end - start;
			return v.Substring(start, length).Trim();
		}

		private readonly IDataItem _dataItem;

		private int _parameterSetIndex;

		private List<ValueListItem> _valueNames;
	}
}
