/*
 * Exposes an OPC DataItem as an IDriveParameter. Most members read or write the wrapped item
 * directly. The item's Name string is parsed on each access: the text before the colon gives the
 * group and index, the text after it gives the display name, and the text in parentheses gives the
 * unit. DisplayFormat is stored only in this adapter and controls DisplayDecimals, Type and the
 * sign extension applied to Value. Several interface members return fixed values or ignore writes.
 */
using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;

namespace Core.Modules.ParameterBrowser.ParameterSourceAdapters
{
	public class OpcParameterAdapterACS800 : IDriveParameter
	{
		private readonly DataItem _RawData;

		private bool _BitMask;
		private int _DisplayFormat;
		private int _ParameterSetIndex;
		private bool m_IsList;
		private bool m_NoCompare;
		private List<ValueListItem> m_ValueNames;

		public OpcParameterAdapterACS800(DataItem item)
		{
			// ValueNames starts as an empty list rather than null.
			ValueNames = new List<ValueListItem>();
			_RawData = item;
		}

		public string OpcAddress => _RawData.OpcAddress;

		public bool BitMask
		{
			get => _BitMask;
			set => _BitMask = value;
		}

		public bool ContChanging => false;

		public uint DataInfo => _RawData.DataInfo;

		public int DisplayFormat
		{
			get => _DisplayFormat;
			set => _DisplayFormat = value;
		}

		public List<string> BitNames
		{
			get => new List<string>();
			set { }
		}

		public object DefaultValue => null;

		public int DisplayDecimals
		{
			get
			{
				// Formats 0 to 8 are used directly as the decimal count, so 3 gives 3 decimals.
				// The codes from 9 upward, which Type checks for, give 0 decimals.
				if (DisplayFormat < 9)
					return DisplayFormat;

				return 0;
			}
		}

		public int Group => ParseGroup(_RawData.Name);

		public int Index => ParseIndex(_RawData.Name);

		public bool IsAtDefault => true;

		public bool IsLocked => _RawData.AccessRights == 1;

		public bool IsReadOnlyWhenStartActive => false;

		/// <summary>
		/// Only groups 1 to 9 count as signals, so the -1 returned by a failed parse does not.
		/// </summary>
		public bool IsSignal => Group < 10 && Group > 0;

		public bool IsSource => false;

		public object Max => _RawData.ValueMax;

		public object Min => _RawData.ValueMin;

		/// <summary>
		/// The setter stores the raw string and the getter returns the parsed form. A name written
		/// without the "group.index:" prefix therefore makes Group and Index return -1.
		/// </summary>
		public string Name
		{
			get => AssembleName(_RawData.Name);
			set => _RawData.Name = value;
		}

		public bool Online
		{
			get => _RawData.OnLine;
			set => _RawData.OnLine = value;
		}

		public ParameterList ParameterList
		{
			get
			{
				// A null or empty discrete list yields an empty ParameterList.
				if (_RawData.DiscreteListValues != null && _RawData.DiscreteListValues.Count > 0)
					return new ParameterList(_RawData.DiscreteListValues.ToArray());

				return new ParameterList();
			}
		}

		public int ParameterSetIndex
		{
			get => _ParameterSetIndex;
			set => _ParameterSetIndex = value;
		}

		public object RawDefaultValue => null;

		public object RawMax => _RawData.ValueMax;

		public object RawMin => _RawData.ValueMin;

		public object RawValue
		{
			get => _RawData.Value;
			set => _RawData.Value = value;
		}

		public DriveParameterType Type
		{
			get
			{
				// Real items are typed by DisplayFormat. Any other item type, or an unlisted
				// format, falls back to StringASCII.
				switch (_RawData.ItemType)
				{
					case ItemType.Source: return DriveParameterType.Decimal;
					case ItemType.Other: return DriveParameterType.Binary;
					case ItemType.Real:
						switch (DisplayFormat)
						{
							case 11: return DriveParameterType.Double;
							case 10: return DriveParameterType.Binary;
							case 14: return DriveParameterType.Decimal;
							case 0: return DriveParameterType.Decimal;
							case 13: return DriveParameterType.IpAddress;
						}

						break;
				}

				return DriveParameterType.StringASCII;
			}
		}

		public string Unit
		{
			get => GetUnit(_RawData.Name);
			set { }
		}

		public int UnitId => -1;

		public object Value
		{
			get
			{
				// Format 14 holds a 24-bit signed number. When bit 23 is set, the top byte is
				// filled with ones, so 0x00FFFFFF reads as -1. The setter stores values unchanged.
				if (DisplayFormat == 14)
				{
					var val = Convert.ToInt32(_RawData.Value);

					if ((val & 0x00800000) != 0)
						return val | unchecked((int)0xFF000000);
				}

				return _RawData.Value;
			}
			set => _RawData.Value = value;
		}

		public bool WriteOnlyToDefaultValue => false;

		/// <summary>
		/// Returns the text before the first colon, so "12.05:Speed (rpm)" gives "12.05". The
		/// result is empty when there is no colon or the colon comes first.
		/// </summary>
		private static string GetNumberPart(string name)
		{
			if (string.IsNullOrEmpty(name))
				return string.Empty;

			var colonIndex = name.IndexOf(':');

			if (colonIndex > 0)
				return name.Substring(0, colonIndex);

			return string.Empty;
		}

		/// <summary>
		/// "12.05" gives 12. The result is -1 when there is no point, the point comes first, or the
		/// text is not an integer.
		/// </summary>
		private static int ParseGroup(string fullName)
		{
			if (string.IsNullOrEmpty(fullName))
				return -1;

			var numberPart = GetNumberPart(fullName);
			var pointIndex = numberPart.IndexOf('.');

			if (pointIndex > 0)
				if (int.TryParse(numberPart.Substring(0, pointIndex), out var result))
					return result;

			return -1;
		}

		/// <summary>
		/// "12.05" gives 5, because int.TryParse ignores the leading zero.
		/// </summary>
		private static int ParseIndex(string name)
		{
			int pointIndex;

			if (string.IsNullOrEmpty(name))
				return -1;

			var numberPart = GetNumberPart(name);
			pointIndex = numberPart.IndexOf('.');

			if (pointIndex > 0)
				if (int.TryParse(numberPart.Substring(pointIndex + 1), out var result))
					return result;

			return -1;
		}

		private static string AssembleName(string name)
		{
			string assembled;
			int start;
			int bracketIndex;
			int pointIndex2;

			if (string.IsNullOrEmpty(name))
				return string.Empty;

			// With no colon, IndexOf returns -1, so start becomes 0 and the whole name is kept.
			start = name.IndexOf(':') + 1;

			// Cuts at the last '['. "12.05:Speed (rpm) [x]" becomes "Speed (rpm)", so the unit
			// stays part of the name.
			bracketIndex = name.LastIndexOf('[');
			pointIndex2 = name.Length;

			if (bracketIndex >= 0)
				pointIndex2 = bracketIndex;

			assembled = name.Substring(start, pointIndex2 - start);
			return assembled.Trim();
		}

		/// <summary>
		/// Returns the text between the first '(' and the next ')'. "Speed (rpm)" gives "rpm", and
		/// the result is empty if either bracket is missing.
		/// </summary>
		private static string GetUnit(string name)
		{
			int unitIndex;
			int unitLength;
			int pointIndex;

			if (string.IsNullOrEmpty(name))
				return string.Empty;

			unitIndex = name.IndexOf("(");

			if (unitIndex < 0)
				return string.Empty;

			pointIndex = name.IndexOf(")", unitIndex);

			if (pointIndex <= 0)
				return string.Empty;

			unitLength = pointIndex - unitIndex - 1;

			return name.Substring(unitIndex + 1, unitLength);
		}

		#region IDriveParameter Members

		public int EDSDataType => _RawData.DataInfo;

		public bool IsList
		{
			get => m_IsList;
			set => m_IsList = value;
		}

		public ParameterNativeDataType NativeDataType => _RawData.DataType;

		public bool NoCompare
		{
			get => m_NoCompare;
			set => m_NoCompare = value;
		}

		public List<ValueListItem> ValueNames
		{
			get => m_ValueNames;
			set => m_ValueNames = value;
		}

		/// <summary>
		/// True only when the item's last write error equals Success.
		/// </summary>
		public bool WriteResult => _RawData.LastWriteError == ParameterWriteResult.Success;

		#endregion

		#region IDriveParameter Members

		public void ClearWriteError()
		{
			_RawData.ClearWriteError();
		}

		/// <summary>
		/// Refresh and SetToDefault do nothing. Defaults are not tracked, which is why IsAtDefault
		/// is always true.
		/// </summary>
		public void Refresh()
		{
		}

		public void SetToDefault()
		{
		}

		#endregion
	}
}
