/*
 * Reads a semicolon-separated drive parameter file. The first line fills a DriveProperties with
 * the drive name. Each later line is either a group header, which opens a new DriveParameterGroup,
 * or a parameter row, which becomes a DriveParameter wrapped in a ParameterViewModelACSM1 and
 * added to the current group. Reading stops at end of stream or at the first line
 * ContainsEndOfList accepts, and bad group or parameter rows raise ParameterFileException with
 * file name and line number. Fields starting with a marker prefix are kept in a ResolveItem, and
 * once the whole file is read FillParameterProperties copies unit, min and max from the parameters
 * those fields reference.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Core.Modules.ParameterBrowser.Import
{
    /// <summary>
    /// Holds per-call state in its two fields, so one instance should not run two ParseFile calls
    /// at the same time.
    /// </summary>
    class DriveWindowLightFileParser
    {
        /// <summary>
        /// Points to the same list ParseFile adds groups to, so GetParameter can find any parameter
        /// parsed earlier in the current call.
        /// </summary>
        private List<IDriveParameterGroup> deviceParameterGroups;

        /// <summary>
        /// Parameters whose fields refer to other parameters; rebuilt on each ParseFile call and
        /// processed only after the whole file is read.
        /// </summary>
        private List<ResolveItem> resolveItemList;

        /// <summary>
        /// lineCount is advanced once per line read, including the device line and the line that
        /// ends the list, so error messages report the line that failed. driveProperties is
        /// replaced only if the stream has at least one line. Groups are appended to the caller's
        /// parameterGroups.
        /// </summary>
        public void ParseFile(StreamReader sr, ref int lineCount, ref DriveProperties driveProperties, List<IDriveParameterGroup> parameterGroups, string filename)
        {
            // Resetting here keeps references from an earlier file from being resolved against
            // this file's groups.
            resolveItemList = new List<ResolveItem>();
            deviceParameterGroups = parameterGroups;

            // First line contains device properties
            string line;
            // The device line is read outside the loop, so it is never tested as a group or
            // parameter row.
            if ((line = sr.ReadLine()) != null)
            {
                lineCount++;
                driveProperties = ParseDevicePropertiesLine(line);
            }

            DriveParameterGroup currentGroup = null;

            while ((line = sr.ReadLine()) != null)
            {
                lineCount++;

                // Lines after this match are never read by the parser, even if they look like
                // groups or parameters.
                if (ContainsEndOfList(line))
                    break;

                // A header must pass IsGroup's shape check and then ParseGroup's number check; a
                // line that passes only the first is an error, not a parameter.
                if (IsGroup(line))
                {
                    int index;
                    string name;
                    if (ParseGroup(line, out index, out name))
                    {
                        currentGroup = new DriveParameterGroup(index, name);
                        parameterGroups.Add(currentGroup);
                    }
                    else
                    {
                        Logger.Instance.Error("Invalid group value found. Line: " + lineCount.ToString());
                        throw new ParameterFileException($"Invalid group value found. Line: {lineCount}", ParameterFileException.ErrorCode.GroupValueNotFound, filename, lineCount);
                    }
                }
                else if (currentGroup != null)       // Parameter
                {

                    // Rows before the first group header reach no branch and are skipped silently.
                    DriveParameter parameter = new DriveParameter();

                    ResolveItem resolveItem = null;

                    // ParseParameter can also throw ParameterFileException itself (for example
                    // from ParseInt or ParseUint), which leaves the loop without the message built
                    // below.
                    if (ParseParameter(line, parameter, out resolveItem))
                    {
                        currentGroup.Add(new ParameterViewModelACSM1(parameter));

                        if (resolveItem != null)
                        {
                            resolveItemList.Add(resolveItem);
                        }

                    }
                    else
                    {
                        Logger.Instance.Error("Invalid parameter value found. Line: " + lineCount.ToString());
                        throw new ParameterFileException($"Invalid parameter value found. Line: {lineCount}", ParameterFileException.ErrorCode.InvalidParameterValue, filename, lineCount);
                    }
                }
            }

            // Runs only after the loop, because a field may point at a parameter that appears
            // later in the file.
            FillParameterProperties();
        }
        
        /// <summary>
        /// Splits a row into at least 12 fields: 0 index, 1 group (divided by 100), 2 a checked
        /// unsigned number, 3 name, 4 min, 5 max, 6 display type, 7 unit, 9 tab-separated value
        /// names, 10 value. Fields 4, 5, 6, 7, 9 and 10 may instead start with a marker prefix, and
        /// are then copied into the ResolveItem. Returns false only for too few fields; other bad
        /// numbers throw.
        /// </summary>
        private bool ParseParameter(string text, DriveParameter parameter, out ResolveItem resolveItem)
        {
            resolveItem = null;
            ResolveItem item = new ResolveItem();

            var parameterParts = text.Split(';');

            // parameterParts length should be at least 12
            if (parameterParts.Length < 12)
            {
                return false;
            }

            // Called only for its check: throws ParameterFileException when field 2 is not an
            // unsigned integer; the parsed number is not kept.
            ParseUint(parameterParts[2]);

            // The type is fixed to Decimal with no decimals, so ParseParameterDoubleWithUnit
            // applies sign handling but never divides.
            int decimals = 0;
            DriveParameterType dataType = DriveParameterType.Decimal;
            parameter.Type = dataType;

            if (parameterParts[6].StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87120)))
            {
                item.DisplayTypePointer = parameterParts[6];
            }

            parameter.Index = ParseInt(parameterParts[0]);
            // The group comes from field 1 through the /100 rule, e.g. "1205" gives group 12,
            // while the index is field 0 taken as is.
            parameter.Group = ParameterGroupAndIndexParse(parameterParts[1]);
            parameter.Name = parameterParts[3];

            item.Group = parameter.Group;
            item.Index = parameter.Index;

            // A value that is neither a marker reference nor a number is kept as its raw text
            // through the catch below, instead of failing the row.
            try
            {
                if (parameterParts[10].StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87120)))
                {
                    item.ValuePointer = parameterParts[10];
                }
                else
                {
                    parameter.Value = ParseParameterDoubleWithUnit(parameterParts[10], dataType, decimals);
                }
            }
            catch (Exception)
            {
                parameter.Value = parameterParts[10];
            }

            if (parameterParts[7].StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87120)))
            {
                item.UnitPointer = parameterParts[7];
            }

            // The unit text is stored even when it is a reference, so it shows the raw reference
            // until FillParameterProperties replaces it.
            parameter.Unit = parameterParts[7];

            // Unlike the value, a min or max that fails to parse is not caught here and fails the
            // whole file.
            if (parameterParts[4].StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87120)))
            {
                item.MinPointer = parameterParts[4];
            }
            else
            {
                parameter.Min = ParseParameterDoubleWithUnit(parameterParts[4], dataType, decimals);
            }

            if (parameterParts[5].StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87120)))
            {
                item.MaxPointer = parameterParts[5];
            }
            else
            {
                parameter.Max = ParseParameterDoubleWithUnit(parameterParts[5], dataType, decimals);
            }

            // Every parameter starts with an empty default, marked as at default and locked, since
            // the file gives no default or access data.
            parameter.DefaultValue = string.Empty;

            parameter.IsAtDefault = true;

            parameter.ParameterList = new ParameterList();

            // An empty field 9 leaves the empty ParameterList set just above and no ValueNames.
            if (parameterParts[9].StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87120)))
            {
                item.ValueListPointer = parameterParts[9];
            }
            else if (!string.IsNullOrEmpty(parameterParts[9]))
            {
                // Both lists number the tab-separated names by position, e.g. "Off\tOn" gives Off
                // = 0 and On = 1.
                parameter.ParameterList = ParseParameterList(parameterParts[9]);
                parameter.ValueNames = ParseValueListItem(parameterParts[9]);
            }

            parameter.BitNames = new List<string>();

            parameter.IsLocked = true;

            parameter.IsSignal = false;

            // A ResolveItem is returned only when at least one reference field was recorded, so
            // plain rows add nothing to the resolve list.
            if (!string.IsNullOrWhiteSpace(item.MaxPointer)
                || !string.IsNullOrWhiteSpace(item.MinPointer)
                || !string.IsNullOrWhiteSpace(item.UnitPointer)
                || !string.IsNullOrWhiteSpace(item.ValueListPointer)
                || !string.IsNullOrWhiteSpace(item.ValuePointer)
                || !string.IsNullOrWhiteSpace(item.DisplayTypePointer)
                || !string.IsNullOrWhiteSpace(item.DataTypePointer))
            {
                resolveItem = item;
            }

            return true;
        }

        /// <summary>
        /// Only the first field, the name, is taken; every other property stays an empty string and
        /// the source is marked as a file.
        /// </summary>
        private DriveProperties ParseDevicePropertiesLine(string text)
        {
            DriveProperties driveProperties = new DriveProperties();
            driveProperties.SourceType = DataSourceType.File;
            driveProperties.Address = string.Empty;
            driveProperties.ControlBoardType = string.Empty;
            driveProperties.Kind = string.Empty;
            driveProperties.ManualIdentifier = string.Empty;
            driveProperties.Name = string.Empty;
            driveProperties.ProductFamily = string.Empty;
            driveProperties.SystemSoftwareVersion = string.Empty;

            // Split always returns at least one element, so Name is the whole line when it has no
            // semicolon.
            var driveProperyParts = text.Split(';');

            if (driveProperyParts.Length >= 1)
            {
                driveProperties.Name = driveProperyParts[0];
            }

            return driveProperties;
        }

        /// <summary>
        /// The group index is give in an MSB format.
        /// To get the standard group, we need to divide the value by 100.
        /// </summary>
        private int ParameterGroupAndIndexParse(string s)
        {
            // Only the first five characters count, so "120512" is read as 12051 and gives group
            // 120.
            if (s.Length > 5)
            {
                s = s.Remove(5);
            }

            int index;
            if (int.TryParse(s, out index))
            {
                //Start of value is encoded as MSB format
                return index / 100;
            }
            else
            {
                throw new ParameterFileException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87126), ParameterFileException.ErrorCode.InvalidParameterValue);
            }
        }

        /// <summary>
        /// Keeps the last two decimal digits of the whole string, e.g. "1205" gives 5; no
        /// truncation is done, unlike the group parse.
        /// </summary>
        private int ParameterIndexParse(string s)
        {
            int index;
            if (int.TryParse(s, out index))
            {
                return index % 100;
            }

            Logger.Instance.Error(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87126));
            throw new ParameterFileException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87126), ParameterFileException.ErrorCode.InvalidParameterValue);
        }

        /// <summary>
        /// Field 0 must be an integer, used as the group index, and field 3 is the group name; on
        /// failure value is -1 and name is empty.
        /// </summary>
        private bool ParseGroup(string s, out int value, out string name)
        {
            var parts = s.Split(';');

            if (parts.Length >= 4)
            {
                if (!int.TryParse(parts[0], out value))
                {
                    name = string.Empty;
                    value = -1;
                    return false;
                }

                name = parts[3];

                return true;
            }

            name = string.Empty;
            value = -1;
            return false;
        }

        /// <summary>
        /// Throws ParameterFileException with the bad text appended to the message instead of
        /// returning a default.
        /// </summary>
        private int ParseInt(string s)
        {
            int value;
            if (!int.TryParse(s, out value))
                throw new ParameterFileException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(86722) + s, ParameterFileException.ErrorCode.InvalidParameterValue);

            return value;
        }

        /// <summary>
        /// Parses with invariant culture, so a dot is always the decimal separator whatever the
        /// machine settings.
        /// </summary>
        private double ParseParameterDoubleWithUnit(string s, DriveParameterType dataType, int decimals)
        {
            double value;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                if (dataType == DriveParameterType.Decimal)
                {
                    // The highest bit holds the sign, the lower bits the magnitude
                    if (value > int.MaxValue)
                    {
                        // Values above int.MaxValue are read as a sign bit plus magnitude:
                        // 2147483653 minus 2147483648 is 5, which becomes -5.
                        value = value - int.MaxValue - 1;
                        value = -value;
                    }
                }

                // Scaling runs after the sign step, e.g. 1234 with 2 decimals would become 12.34.
                if (dataType == DriveParameterType.Decimal)
                {
                    if (decimals > 0)
                        value /= Math.Pow(10, decimals);
                }
            }
            else
                throw new ParameterFileException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(86722) + s, ParameterFileException.ErrorCode.InvalidParameterValue);

            return value;
        }

        /// <summary>
        /// Builds the list values from positions, not from numbers in the text, so the order of
        /// names in the field defines their values.
        /// </summary>
        private ParameterList ParseParameterList(string text)
        {
            var parameterListArray = text.Split('\t');

            List<ValueListItem> valueListItems = new List<ValueListItem>();

            if (parameterListArray.Length == 0)
            {
                Logger.Instance.Error(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(86780));
                throw new ParameterFileException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(86780), ParameterFileException.ErrorCode.InvalidParameterValue);
            }

            for (int i = 0; i < parameterListArray.Length; i++)
            {
                ValueListItem valueListItem = new ValueListItem
                {
                    Name = parameterListArray[i],
                    Value = (uint)i
                };

                valueListItems.Add(valueListItem);
            }

            return new ParameterList(valueListItems.ToArray());
        }

        /// <summary>
        /// Same rule as ParseInt, for unsigned text; a leading minus sign fails.
        /// </summary>
        private uint ParseUint(string s)
        {
            uint value;
            if (!uint.TryParse(s, out value))
                throw new ParameterFileException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(86722) + s, ParameterFileException.ErrorCode.InvalidParameterValue);

            return value;
        }

        /// <summary>
        /// Gives the same name/position pairs as ParseParameterList, but as a List instead of a
        /// ParameterList.
        /// </summary>
        private List<ValueListItem> ParseValueListItem(string text)
        {
            var temp = text.Split('\t');

            List<ValueListItem> valueArray = new List<ValueListItem>();

            if (temp.Length > 0)
            {
                for (int i = 0; i < temp.Length; i++)
                {
                    ValueListItem item = new ValueListItem()
                    {
                        Name = temp[i],
                        Value = (uint)i
                    };

                    valueArray.Add(item);
                }

                return valueArray;
            }
            else
            {
                Logger.Instance.Error(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(86780));
                throw new ParameterFileException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(86780), ParameterFileException.ErrorCode.InvalidParameterValue);
            }

         }

        /// <summary>
        /// Lowercases the line first, so the check ignores case as long as the looked-up text is
        /// itself lowercase.
        /// </summary>
        private bool ContainsEndOfList(string s)
        {
            return s.ToLowerInvariant().Contains(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87232));
        }

        /// <summary>
        /// A group header needs at least three fields, with fields 1 and 2 equal to two fixed
        /// strings; empty lines are never headers.
        /// </summary>
        private bool IsGroup(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;

            var parts = s.Split(';');

            if (parts.Length >= 3 && parts[1] == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87266) && parts[2] == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(5460))
                return true;

            return false;
        }

        /// <summary>
        /// Removes both marker strings anywhere in the text and parses what remains as one number,
        /// e.g. 1205 meaning group 12, index 5.
        /// </summary>
        private ParameterViewModel GetPointedParameter(string s)
        {
            string pointer = s.Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87284), string.Empty).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87120), string.Empty);

            int group = ParameterGroupAndIndexParse(pointer);
            int index = ParameterIndexParse(pointer);

            return GetParameter(group, index);
        }

        /// <summary>
        /// Direct references: the referenced parameter's Value becomes the unit, max or min. Only
        /// fields starting with the direct marker are handled; a reference that finds no parameter
        /// leaves that property unchanged.
        /// </summary>
        private void ResolvePointers(ResolveItem resolveItem, ParameterViewModel parameter)
        {
            // The unit is cast from Value, so the referenced parameter's value has to be a string
            // here.
            if (!string.IsNullOrEmpty(resolveItem.UnitPointer) && resolveItem.UnitPointer.StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87284)))
            {
                ParameterViewModel unitProperty = GetPointedParameter(resolveItem.UnitPointer);

                if (unitProperty != null)
                {
                    DriveParameter destinationProperty = parameter.Parameter as DriveParameter;
                    if (destinationProperty != null)
                        destinationProperty.Unit = (string)unitProperty.Value;
                }
            }

            if (!string.IsNullOrEmpty(resolveItem.MaxPointer) && resolveItem.MaxPointer.StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87284)))
            {
                ParameterViewModel maxProperty = GetPointedParameter(resolveItem.MaxPointer);

                if (maxProperty != null)
                {
                    DriveParameter destinationProperty = parameter.Parameter as DriveParameter;
                    if (destinationProperty != null)
                        destinationProperty.Max = maxProperty.Value;
                }
            }

            if (!string.IsNullOrEmpty(resolveItem.MinPointer) && resolveItem.MinPointer.StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87284)))
            {
                ParameterViewModel minProperty = GetPointedParameter(resolveItem.MinPointer);

                if (minProperty != null)
                {
                    DriveParameter destinationProperty = parameter.Parameter as DriveParameter;
                    if (destinationProperty != null)
                        destinationProperty.Min = minProperty.Value;
                }
            }
        }
        
        /// <summary>
        /// Two-step lookup: the number after the marker names a parameter whose Value in turn holds
        /// the group and index of the final target. For example a value of 1205 becomes "1205", so
        /// group 12, index 5. If the first parameter is not found, target stays empty and the group
        /// parse throws.
        /// </summary>
        private ParameterViewModel GetIndirectParameter(string s)
        {
            string index = s.Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87274), string.Empty).Replace(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87120), string.Empty);
            int group = ParameterGroupAndIndexParse(index);
            int index2 = ParameterIndexParse(index);

            ParameterViewModel pointerParameter = GetParameter(group, index2);

            string target = string.Empty;
            if (pointerParameter != null)
            {
                // Invariant culture keeps the number free of locale separators so the group and
                // index parse can read it.
                target = Convert.ToString(pointerParameter.Value, CultureInfo.InvariantCulture);
            }

            int targetGroup = ParameterGroupAndIndexParse(target);
            int targetIndex = ParameterIndexParse(target);

            return GetParameter(targetGroup, targetIndex);
        }

        /// <summary>
        /// Unlike ResolvePointers, this copies the same-named property (Unit, Max, Min) of the
        /// final target, not its Value.
        /// </summary>
        private void ResolveIndirectPointers(ResolveItem resolveItem, ParameterViewModel parameter)
        {
            if (!string.IsNullOrEmpty(resolveItem.UnitPointer) && resolveItem.UnitPointer.StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87274)))
            {
                ParameterViewModel unitProperty = GetIndirectParameter(resolveItem.UnitPointer);

                if (unitProperty != null)
                {
                    DriveParameter destinationParameter = parameter.Parameter as DriveParameter;
                    if (destinationParameter != null)
                        destinationParameter.Unit = (string)unitProperty.Unit;
                }
            }

            if (!string.IsNullOrEmpty(resolveItem.MaxPointer) && resolveItem.MaxPointer.StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87274)))
            {
                ParameterViewModel maxProperty = GetIndirectParameter(resolveItem.MaxPointer);

                if (maxProperty != null)
                {
                    DriveParameter destinationParameter = parameter.Parameter as DriveParameter;
                    if (destinationParameter != null)
                        destinationParameter.Max = maxProperty.Max;
                }
            }

            if (!string.IsNullOrEmpty(resolveItem.MinPointer) && resolveItem.MinPointer.StartsWith(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87274)))
            {
                ParameterViewModel minProperty = GetIndirectParameter(resolveItem.MinPointer);

                if (minProperty != null)
                {
                    DriveParameter destinationParameter = parameter.Parameter as DriveParameter;
                    if (destinationParameter != null)
                        destinationParameter.Min = minProperty.Min;
                }
            }
        }

        /// <summary>
        /// Looks each recorded parameter up again by group and index, because the view model is
        /// only reachable through the group list. Direct references are applied before indirect
        /// ones, so an indirect result overwrites a direct one for the same property.
        /// </summary>
        private void FillParameterProperties()
        {
            foreach (var resolveItem in resolveItemList)
            {
                ParameterViewModel property = GetParameter(resolveItem.Group, resolveItem.Index);

                ResolvePointers(resolveItem, property);
                ResolveIndirectPointers(resolveItem, property);
            }
        }

        /// <summary>
        /// Returns the first match by group index and then by parameter index, so with duplicates
        /// the earliest entry wins; null when either lookup fails.
        /// </summary>
        private ParameterViewModel GetParameter(int group, int index)
        {
            var deviceParameterGroup = deviceParameterGroups.FirstOrDefault(p => p.Index == group);
            if (deviceParameterGroup != null)
            {
                var deviceParameter = deviceParameterGroup.ParameterList.FirstOrDefault(p => p.Index == index);
                if (deviceParameter != null)
                {
                    return deviceParameter;
                }
            }
            return null;
        }

        
    }
}
