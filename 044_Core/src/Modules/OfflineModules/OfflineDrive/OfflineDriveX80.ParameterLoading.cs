using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OfflineModules.ParVeldadexXMLclasses;
using GarrotroCommWrapper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    /// <summary>
    /// Offline Parameter loading for x80 drives.
    /// </summary>
    public partial class OfflineDriveX80 : IOpcDrive, IRadiusAuthenticatedDrive
    {
        #region OFFLINE_PARAMETER_LOADING
        /// <summary>
        /// Create a Parameter model instance by using the data from the passed offline parameter.
        /// Returns null if the parameter is skipped or was added to a macro addition group.
        /// </summary>
        /// <param name="uffTool">GarrotroWrapper from ConLibry.</param>
        /// <param name="drvId">drive index</param>
        /// <param name="op">offline parameter read from offline file</param>
        /// <param name="selectionLists">ParVeldadex data</param>
        /// <returns>Drive parameter view model or null</returns>
        OfflineDriveParameterViewModelX80 CreateParameterViewModel(GarrotroWrapper uffTool, int drvId, OfflineParameter_x80 op, selection_list[] selectionLists)
        {
            OfflineDriveParameterViewModelX80 pvm;
            DriveParameter driveParameter = new DriveParameter()
            {
                Group = op.GroupIndex,
                Index = op.ParameterIndex,
                UnitId = (int)op.Unit,
                BitMask = op.BIT_MASK
            };
            driveParameter.WriteProtection = uffTool.get_PAR_WriteAccessLevelWS(drvId, (uint)driveParameter.Group, (uint)driveParameter.Index);
            driveParameter.Unit = uffTool.get_UnitTextWS(drvId, op.Unit);
            driveParameter.Type = OfflineDriveX80Helper.GetParameterType(op.DisplayFormat);
            // Only DisplayFormat values below 10 are taken as the number of decimals. Larger
            // values leave Decimals unchanged.
            if (op.DisplayFormat < 10U)
                driveParameter.DisplayDecimals = (int)op.DisplayFormat;
            driveParameter.NativeDataType = GetNativeDataType(op.Type);
            driveParameter.EDSDataType = (int)op.Internal_type;

            switch (driveParameter.NativeDataType)
            {
                case ParameterNativeDataType.Int16:
                    driveParameter.DataInfo = 5U;
                    break;
                case ParameterNativeDataType.UInt16:
                    driveParameter.DataInfo = 10U;
                    break;
                case ParameterNativeDataType.UInt32:
                    driveParameter.DataInfo = 4U;
                    break;
                case ParameterNativeDataType.Float:
                    driveParameter.DataInfo = 8U;
                    break;
                case ParameterNativeDataType.BIT32:
                    driveParameter.DataInfo = 21U;
                    break;
                // For native types not covered above, the code is taken from the Internal_type
                // bits. Bit 16 is checked first, so BIT32 wins when more than one bit is set. If
                // none of the five bits is set, DataTypeCode keeps its initial value.
                default:
                    if ((op.Internal_type & 16U) > 0)
                        driveParameter.DataInfo = 21U;
                    else if ((op.Internal_type & 1U) > 0)
                        driveParameter.DataInfo = 5U;
                    else if ((op.Internal_type & 2U) > 0)
                        driveParameter.DataInfo = 10U;
                    else if ((op.Internal_type & 4U) > 0)
                        driveParameter.DataInfo = 4U;
                    else if ((op.Internal_type & 8U) > 0)
                        driveParameter.DataInfo = 8U;
                    break;
            }

            // The Original* fields are parsed again from the same strings, so they start equal to
            // the working values and can later show whether a value was changed.
            driveParameter.Value = ConvertValue(op.Value, driveParameter.DisplayDecimals, driveParameter.NativeDataType);
            driveParameter.Min = ConvertValue(op.Min, driveParameter.DisplayDecimals, driveParameter.NativeDataType);
            driveParameter.Max = ConvertValue(op.Max, driveParameter.DisplayDecimals, driveParameter.NativeDataType);
            driveParameter.DefaultValue = ConvertValue(op.Default, driveParameter.DisplayDecimals, driveParameter.NativeDataType);
            driveParameter.OriginalValue = ConvertValue(op.Value, driveParameter.DisplayDecimals, driveParameter.NativeDataType);
            driveParameter.OriginalMin = ConvertValue(op.Min, driveParameter.DisplayDecimals, driveParameter.NativeDataType);
            driveParameter.OriginalMax = ConvertValue(op.Max, driveParameter.DisplayDecimals, driveParameter.NativeDataType);
            driveParameter.OriginalDefaultValue = ConvertValue(op.Default, driveParameter.DisplayDecimals, driveParameter.NativeDataType);

            #region load_value_list_texts
            if (!string.IsNullOrEmpty(op.Value_name_list_handle))
            {
                DriveParameterType parameterType = DriveParameterType.TextList;
                double? value;
                // This may change parameterType and may give a value that overrides the value from
                // the file. When it does, the default is set to the same value, while
                // OriginalValue and OriginalDefaultValue keep the file values.
                driveParameter.ValueNames = GetSelectionValueList(op, selectionLists, out value, ref parameterType);
                if (value.HasValue)
                {
                    driveParameter.Value = value;
                    driveParameter.DefaultValue = driveParameter.Value;
                }
                foreach (var item in driveParameter.ValueNames)
                {
                    item.Name = uffTool.get_PAR_ValueTxtPtrWS(drvId, (uint)driveParameter.Group, (uint)driveParameter.Index, item.Value);
                }
                // The value names get a new ParameterList after each entry's text has been
                // filled in.
                driveParameter.ParameterList = new ParameterList(driveParameter.ValueNames.ToArray());
                driveParameter.IsList = true;
                driveParameter.Type = parameterType;
            }
            else
            {
                driveParameter.IsList = op.DISCRETE_LIST;
            }
            #endregion

            // Bit parameters get a 32-entry name list indexed by bit number. A bit with no
            // description text leaves its entry null, and the loop stops at the first bit numbered
            // above 31.
            if (op.BitList.Count > 0)
            {
                string bitName = string.Empty;
                driveParameter.BitNames = new List<string>(new string[32]);
                foreach (var item in op.BitList)
                {
                    if (item.BitNumber > 31)
                        break;
                    bitName = uffTool.get_PAR_LongDescrPtrWS(drvId, (uint)driveParameter.Group, (uint)driveParameter.Index, item.BitNumber);
                    if (!string.IsNullOrEmpty(bitName))
                        driveParameter.BitNames[(int)item.BitNumber] = bitName;
                }
                // The range read from the file is replaced so that any bit combination is allowed.
                // For example, a 16-bit type gets 0..65535 and any other type gets 0..4294967295.
                driveParameter.Min = 0;
                if (driveParameter.NativeDataType == ParameterNativeDataType.UInt16 || driveParameter.NativeDataType == ParameterNativeDataType.Int16)
                    driveParameter.Max = 65535;
                else
                    driveParameter.Max = uint.MaxValue;
                driveParameter.BitMask = true;
            }

            driveParameter.IsSignal = op.SIGNAL;
            driveParameter.IsSource = op.SOURCE;
            driveParameter.ContChanging = op.CONT_CHANGING;
            driveParameter.NoCompare = op.NO_COMPARE;
            // WP_UI_H white list
            if (op.WP || op.WP_UI_H)
                driveParameter.IsLocked = op.WP;
            else if (IsInParameterList(driveParameter.Group, driveParameter.Index))
                driveParameter.IsLocked = true;

            // Signal and continuously changing parameters are dropped only when the _hideSignals
            // setting is on, and never when the parameter is in the command parameter list. A
            // dropped parameter gives null, the same result as one taken into a macro addition
            // group.
            if (!IsInCommandParameterList(driveParameter.Group, driveParameter.Index) && _hideSignals
                && (driveParameter.IsSignal || driveParameter.ContChanging))
                return null;

            pvm = new OfflineDriveParameterViewModelX80((IDriveParameter)driveParameter);
            if (string.IsNullOrEmpty(op.Family_name))
                pvm.FamilyName = null;
            else
                pvm.FamilyName = op.Family_name;
            // A missing restore type is stored as -1.
            pvm.RestoreType = string.IsNullOrEmpty(op.Restore_type) ? -1 : ParseRestoreType(op.Restore_type);
            // NoBackup is true only when No_backup equals "NO_BACKUP_VALUE" exactly.
            pvm.NoBackUp = !string.IsNullOrEmpty(op.No_backup) && op.No_backup == "NO_BACKUP_VALUE";
            pvm.AlwaysCopy = op.AlwaysCopy;

            if (string.IsNullOrEmpty(op.VariedSelectionValue))
                return pvm;

            double selectionValue;
            // Only digits and a decimal point are accepted, so a sign or thousands separator fails
            // the parse. A value that does not parse is grouped under selection value 0.
            if (!double.TryParse(op.VariedSelectionValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out selectionValue))
                selectionValue = 0d;

            bool isNewAddition = false;
            // A group is keyed by parameter name plus selection value. A second parameter with the
            // same name and value joins the existing group instead of starting a new one.
            OfflineDriveParameterGroupViewModelX80 addition = this._parameterGroups.FirstOrDefault(m => m.ParameterName == pvm.Name && m.UniqueInstance == selectionValue);
            if (addition == null)
            {
                addition = new OfflineDriveParameterGroupViewModelX80()
                {
                    ParameterName = pvm.Name,
                    UniqueInstance = selectionValue
                };
                isNewAddition = true;
            }
            addition.DynamicParameters.Add(pvm);
            // The addition is added to the list only after the view model is in it, so the list
            // never holds an empty group. The method then returns null, so grouped parameters are
            // not returned as ordinary view models.
            if (isNewAddition)
                this._parameterGroups.Add(addition);
            return null;
        }
        #endregion OFFLINE_PARAMETER_LOADING
        /// <summary>
        /// Check if group and parameter index is macro block list.
        /// If it is macro blocking list this parameters valuelist will be loaded offline and
        /// will not use ConLibry's FindMacros function.
        /// </summary>
        /// <param name="group">Parameter's group index</param>
        /// <param name="index">Parameter's index</param>
        /// <returns> true or false </returns>
        internal bool isParamMacroBlocked(int group, int index)
        {
            bool ret = false;
            foreach (var e in this._blockGroupList)
            {
                if (e.Group != group) continue;
                // An entry with BlockGroup set matches every index in its group. Otherwise both
                // group and index must match.
                if (!e.BlockGroup && e.Index != index) continue;
                ret = true;
                break;
            }
            return ret;
        }
        /// <summary>
        /// group and index pair tester inside the parameter list.
        /// </summary>
        /// <param name="a">first member group</param>
        /// <param name="b">second member index</param>
        /// <returns> true or false </returns>
        bool IsInParameterList(int a, int b)
        {
            bool returnValue = false;
            foreach (var e in this._offlineDriveParameterDescriptionIndex)
            {
                if (e.Group != a) continue;
                if (e.Index != b) continue;
                returnValue = true;
                break;
            }
            return returnValue;
        }
        /// <summary>
        /// group and index pair tester inside the command parameter list.
        /// </summary>
        /// <param name="a">first member group</param>
        /// <param name="b">second member index</param>
        /// <returns> true or false </returns>
        bool IsInCommandParameterList(int a, int b)
        {
            bool returnValue = false;
            foreach (var e in this._offlineDriveParameterValueIndex)
            {
                if (e.Group != a) continue;
                if (e.Index != b) continue;
                returnValue = true;
                break;
            }
            return returnValue;
        }
    }
}
