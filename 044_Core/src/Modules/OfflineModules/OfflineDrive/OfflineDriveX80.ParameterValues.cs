/*
 * Turns offline X80 parameter records into the values the drive model uses: selection lists become
 * value lists with a chosen entry and a parameter kind, type flag bits become native data types,
 * and decimal strings become scaled integers. Reads go through the shared table
 * _hwOptionsX80SignalIndexes, where each entry matching a parameter's group and index is sent by
 * its kind to one of two read paths, stopping at the first success. The same table drives the
 * field-bus language refresh, and the macro refresh renames the value names of group 96, index 5
 * from a translation byte block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OfflineModules.ParVeldadexXMLclasses;
using Core.Utils;
using Core.Utils.DriveLangTools;
using log4net.Layout;

namespace Core.Modules.OfflineModules.OfflineDrive
{
	public partial class OfflineDriveX80 : Core.Lib.Interface.IOpcDrive, Core.Lib.Interface.IBaseDrive, Core.Lib.Interface.IRadiusAuthenticatedDrive, Core.Lib.Interface.IAuthenticatedDrive
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private System.Collections.Generic.List<Core.Lib.BaseClass.ValueListItem> GetSelectionValueList(Core.Modules.OfflineModules.ParVeldadexXMLclasses.OfflineParameter_x80 parameter, Core.Modules.OfflineModules.ParVeldadexXMLclasses.selection_list[] selectionLists, out double? selectedValue, ref Core.Lib.BaseClass.DriveParameterType parameterType)
		{
			string listHandle = parameter.Value_name_list_handle;
			selectedValue = null;
			parameterType = Core.Lib.BaseClass.DriveParameterType.TextList;
			List<ValueListItem> valueList = new List<ValueListItem>();
			if (!string.IsNullOrEmpty(listHandle))
			{
				selection_list selection_list = null;
				foreach (selection_list selection_list2 in selectionLists)
				{
					if (selection_list2.list_handle == listHandle)
					{
						selection_list = selection_list2;
						break;
					}
				}
				if (selection_list != null)
				{
					// An unparsable SelectedIndex falls back to 0, so row index 0 is then the
					// selected one.
					if (!int.TryParse(parameter.SelectedIndex, out var result))
					{
						result = 0;
					}
					bool typeDecided = false;
					// A numeric display_format fixes the type from the parameter's own
					// DisplayFormat. Otherwise the first row that converts decides it.
					if (!string.IsNullOrEmpty(selection_list.display_format) && uint.TryParse(selection_list.display_format, out var result2))
					{
						parameterType = OfflineDriveX80.OfflineDriveX80Helper.GetParameterType(parameter.DisplayFormat);
						typeDecided = true;
					}
					foreach (selection_list_row current in selection_list.selection_list_rows)
					{
						try
						{
							ValueListItem valueListItem = new ValueListItem();
							if (!current.selection_valueSpecified)
							{
								// Without a selection_value, the row index doubles as the item's
								// value.
								valueListItem.Value = System.Convert.ToUInt32(current.index);
							}
							else
							{
								valueListItem.Value = System.Convert.ToUInt32((object)current.selection_value);
							}
							// If several rows share the selected index, the last one wins.
							if (current.index == result)
							{
								selectedValue = valueListItem.Value;
							}
							// A row with a par_handle gives ParameterPointer and one with a
							// bit_handle gives BitPointer. Checking par_handle first means a row
							// with both handles counts as ParameterPointer.
							if (!typeDecided)
							{
								if (!string.IsNullOrEmpty(current.par_handle))
								{
									parameterType = Core.Lib.BaseClass.DriveParameterType.ParameterPointer;
									typeDecided = true;
								}
								else if (!string.IsNullOrEmpty(current.bit_handle))
								{
									parameterType = Core.Lib.BaseClass.DriveParameterType.BitPointer;
									typeDecided = true;
								}
								else
								{
									parameterType = Core.Lib.BaseClass.DriveParameterType.TextList;
									typeDecided = true;
								}
							}
							// Every item gets the name from the same lookup call with a fixed
							// argument.
							valueListItem.Name = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(63514);
							valueList.Add(valueListItem);
						}
						catch (System.Exception ex)
						{
							Core.Lib.BaseClass.Logger.Instance.Error(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(64042) + ex.Message);
						}
					}
				}
			}
			return valueList;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private Core.Lib.Interface.ParameterNativeDataType GetNativeDataType(uint typeFlags)
		{
			if ((typeFlags & 0x10u) != 0)
			{
				return Core.Lib.Interface.ParameterNativeDataType.Int32;
			}
			if ((typeFlags & 4u) != 0)
			{
				return Core.Lib.Interface.ParameterNativeDataType.UInt32;
			}
			if ((typeFlags & 1u) != 0)
			{
				return Core.Lib.Interface.ParameterNativeDataType.UInt8;
			}
			if ((typeFlags & 8u) != 0)
			{
				return Core.Lib.Interface.ParameterNativeDataType.Int16;
			}
			if ((typeFlags & 2u) != 0)
			{
				return Core.Lib.Interface.ParameterNativeDataType.UInt16;
			}
			return Core.Lib.Interface.ParameterNativeDataType.None;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private double ConvertValue(string value, int decimals, Core.Lib.Interface.ParameterNativeDataType dataType)
		{
			return OfflineDriveX80Helper.GetStrValueAsDouble(value, decimals, dataType);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private uint GetScaledValue(Core.Modules.OfflineModules.ParVeldadexXMLclasses.OfflineParameter_x80 parameter)
		{
			uint result = 0u;
			double scaledValue = ConvertValue(parameter.Value, 0, Core.Lib.Interface.ParameterNativeDataType.None);
			if (parameter.DisplayFormat > 0 && parameter.DisplayFormat < 10)
			{
				scaledValue *= PowerOf(10.0, parameter.DisplayFormat);
				result = (uint)RoundOf(scaledValue);
			}
			return result;
		}

		public Core.Lib.Interface.IRadiusAuthenticatedServer Server
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool GetParameterValue(Core.Lib.Interface.IDriveParameter parameter, ref double? value)
		{
			bool result = false;
			foreach (DynamicSourceParameter item in _hwOptionsX80SignalIndexes)
			{
				if (item.Address.Group != GroupOfParameter(parameter))
				{
					continue;
				}
				if (item.Address.Index != IndexOfParameter(parameter))
				{
					continue;
				}
				Core.Lib.Interface.IUserParameterSet userParameterSet = null;
				// The user parameter set is resolved only when the source is an
				// OfflineDriveParameterSourceX80. Otherwise ReadValue receives null.
				OfflineDriveParameterSourceX80 parameterSource = driveParameterSource as OfflineDriveParameterSourceX80;
				if (parameterSource != null)
				{
					userParameterSet = (Core.Lib.Interface.IUserParameterSet)ParameterSetOfSource(parameterSource, ParameterSetIndexOf(parameter));
				}
				result = ReadValue(item, ref value, userParameterSet);
				if (result)
				{
					break;
				}
			}
			return result;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void updateFieldBusLang()
		{
			foreach (DynamicSourceParameter item in _hwOptionsX80SignalIndexes)
			{
				// Only Fourth-kind entries are refreshed, with no parameter set, and the read
				// result is discarded.
				if (item.Type == SourceParameterKind.Fourth)
				{
					ReadParameterFromLanguageFile(null, item);
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void updateMacroText(byte[] macroTranslations)
		{
			int macro_if_group = 96;
			int macro_active_index = 5;
			// The group and index are fixed numbers. If that group or parameter is missing,
			// nothing is renamed.
			IDriveParameterGroup driveParameterGroup = driveParameterSource.GroupList.FirstOrDefault((IDriveParameterGroup group) => group.Index == macro_if_group);
			if (driveParameterGroup == null)
			{
				return;
			}
			ParameterViewModel val = driveParameterGroup.ParameterList.FirstOrDefault((ParameterViewModel parameter) => parameter.Index == macro_active_index);
			LangENU_PAN langENU_PAN = new LangENU_PAN((ICustomLogger)Logger.Instance);
			// The translation block is parsed before the parameter lookup, so it is parsed even
			// when the method then returns early.
			langENU_PAN.PopulateItemsFromLangFile(macroTranslations);
			if (val == null || ParameterOf(val) == null)
			{
				return;
			}
			IDriveParameter driveParameter = (IDriveParameter)ParameterOf(val);
			string translatedName = default(string);
			foreach (ValueListItem valueName in driveParameter.ValueNames)
			{
				// The upper 32 bits carry the index, the group and a 1. Here that is 5<<24 =
				// 0x05000000 plus 96<<16 = 0x00600000 plus 1, giving 0x05600001 shifted to
				// 0x0560000100000000.
				ulong languageKey = (ulong)(((ulong)(macro_active_index << 24) + (ulong)(macro_if_group << 16) + 1uL) << 32);
				// The entry value sits in the top byte of the lower half. For example, value 2
				// adds 0x02000000, giving key 0x0560000102000000.
				languageKey += (ulong)(valueName.Value << 24);
				translatedName = (string)langENU_PAN.GetLangItem(languageKey);
				// A name is replaced only when a non-empty translation exists, so untranslated
				// entries keep their current names.
				if (!string.IsNullOrEmpty(translatedName))
				{
					valueName.Name = translatedName;
				}
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool ReadValue(OfflineDriveX80.DynamicSourceParameter item, ref double? value, Core.Lib.Interface.IUserParameterSet userParameterSet = null)
		{
			bool result = false;
			// For First-kind entries the language file is read only when the script line succeeds.
			// Second and Fourth kinds go to wIW93jRMDb, which may set value. Any other kind
			// returns false.
			switch (item.Type)
			{
			case SourceParameterKind.First:
				result = RunScriptLine(item);
				if (result)
				{
					result = ReadParameterFromLanguageFile(userParameterSet, item);
				}
				break;
			case SourceParameterKind.Second:
			case SourceParameterKind.Fourth:
				result = wIW93jRMDb(item, ref value, userParameterSet);
				break;
			}
			return result;
		}
	}
}
