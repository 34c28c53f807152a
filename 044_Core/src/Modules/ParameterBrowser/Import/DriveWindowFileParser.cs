/*
 * Reads a semicolon-separated drive parameter export line by line, filling a list of parameter
 * groups and a drive-properties object. Blocks are separated by lines starting with
 * endofdatachain, and the line right after each separator decides what follows: parameters of a
 * new group, drive properties, or lines to ignore. ParseFile keeps the current block kind in a
 * small state enum and hands each data line to getParameterFromLine or parseDrivePropertyLine. The
 * remaining private methods split fields and convert numbers, throwing ParameterFileException on
 * bad numbers. Parameter lines that throw are logged and skipped, so one bad line does not stop
 * the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;

namespace Core.Modules.ParameterBrowser.Import
{
    /// <summary>
    /// Has no fields, so nothing is shared between calls; all parsing state lives in ParseFile's
    /// locals and its ref arguments.
    /// </summary>
    internal class DriveWindowFileParser
    {
        /// <summary>
        /// lineCount is incremented for every line read, including the header line read ahead after
        /// a separator. driveProperties is passed by ref because a controlboard block may create it
        /// when the caller passes null.
        /// </summary>
        public void ParseFile(StreamReader sr, ref int lineCount, ref DriveProperties driveProperties, List<IDriveParameterGroup> parameterGroups, string filename)
        {
            // The state starts as Undefined, so lines before the first separator are skipped.
            enParseState parseState = enParseState.Undefined;
            string line;
            DriveParameterGroup newGroup = null;

            while ((line = sr.ReadLine()) != null)
            {
                lineCount++;

                // A separator ends the current block, and the very next line is consumed here as
                // the block header, so it is never parsed as data.
                if (isEmptyLine(line))
                {
                    // Line must contain information about parameter group or drive properties
                    if ((line = sr.ReadLine()) != null)
                    {
                        lineCount++;

                        // Check for group number;name
                        int groupId;
                        string groupName;
                        if (getGroupFromLine(line, out groupId, out groupName))
                        {
                            // Start new parameter group
                            newGroup = new DriveParameterGroup(groupId, groupName);
                            parameterGroups.Add(newGroup);
                            parseState = enParseState.InParameterGroup;
                        }
                        else if (getDrivePropertiesfromLine(line, ref driveProperties))
                        {
                            parseState = enParseState.InDriveProperties;
                        }
                        else
                        {
                            // Any other header line makes the parser ignore all lines until the
                            // next separator.
                            parseState = enParseState.Undefined;
                        }
                    }
                    continue;
                }

                // Only a whole-line match counts, ignoring case; such lines are skipped in every
                // state.
                if (line.ToLowerInvariant() == "endofdatatransferchain")
                {
                    continue;
                }

                if (parseState == enParseState.Undefined)
                {
                    continue;
                }

                // newGroup keeps pointing at the last group after the state changes, but
                // parameters are only added while the current block is a group.
                if (parseState == enParseState.InParameterGroup && newGroup != null)
                {
                    // Conversion errors in a parameter line end up in this catch, so the line is
                    // dropped and parsing continues with the next one.
                    try
                    {
                        DriveParameter par = new DriveParameter();
                        if (getParameterFromLine(line, par))
                        {
                            newGroup.Add(new ParameterViewModelACSM1(par));
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.Error(e.Message);
                    }
                }

                if (parseState == enParseState.InDriveProperties)
                {
                    parseDrivePropertyLine(line, driveProperties);
                }
            } // Zeile
        }

        /// <summary>
        /// Field layout after splitting on ';': 0 holds the name after a colon, 1 the prefixed
        /// group.index address, 2 an unsigned number, 3 the value, 4 min, 5 max, 6 tab-separated
        /// value names, and the optional field 8 the display decimals. Lines with fewer than 7
        /// fields, or whose field 1 is not an address, return false and are ignored without
        /// logging.
        /// </summary>
        private bool getParameterFromLine(string line, DriveParameter driveParameter)
        {
            string[] entrys = line.Split(';');

            if (entrys.Length >= 7)
            {
                // The parsed number is not stored; the call only makes a non-numeric field 2
                // throw, and the caller then drops the line.
                parseUInt(entrys[2]);
                // decimals stays 0, so parseDouble performs no scaling for these fields.
                int decimals = 0;
                driveParameter.Type = DriveParameterType.Double;
                if (entrys.Length >= 9 && !string.IsNullOrWhiteSpace(entrys[8]))
                {
                    int displayDecimals = Convert.ToInt32(entrys[8]);
                    // A value of 4 or more is ignored and DisplayDecimals keeps its previous
                    // value; non-numeric text makes Convert.ToInt32 throw, which drops the line.
                    if (displayDecimals < 4)
                    {
                        driveParameter.DisplayDecimals = displayDecimals;
                    }
                }

                if (getGroupAndIndex(entrys[1], driveParameter))
                {
                    driveParameter.Name = getUnit(entrys[0]);
                    if (!string.IsNullOrWhiteSpace(entrys[3]))
                    {
                        try
                        {
                            // A value that is not a number is kept as raw text rather than
                            // dropping the parameter. Min and max below have no such fallback, so
                            // a bad bound drops the whole line.
                            driveParameter.Value = parseDouble(entrys[3], driveParameter.Type, decimals);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(e.Message);
                            driveParameter.Value = entrys[3];
                        }
                    }
                    driveParameter.Unit = string.Empty;
                    if (!string.IsNullOrWhiteSpace(entrys[4]))
                    {
                        driveParameter.Min = parseDouble(entrys[4], driveParameter.Type, decimals);
                    }
                    if (!string.IsNullOrWhiteSpace(entrys[5]))
                    {
                        driveParameter.Max = parseDouble(entrys[5], driveParameter.Type, decimals);
                    }
                    driveParameter.DefaultValue = string.Empty;
                    driveParameter.IsAtDefault = true;
                    // An empty field gives an empty list; otherwise each tab-separated name
                    // becomes an entry.
                    if (string.IsNullOrWhiteSpace(entrys[6]))
                    {
                        driveParameter.ParameterList = new ParameterList();
                    }
                    else
                    {
                        driveParameter.ParameterList = getParameterList(entrys[6]);
                    }
                    driveParameter.BitNames = new List<string>();
                    driveParameter.IsLocked = true;
                    driveParameter.IsSignal = false;
                    driveParameter.ValueNames = new List<ValueListItem>();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs exactly three dot-separated parts with the literal &lt;parameterprefix&gt; first,
        /// ignoring case. For example, &lt;parameterprefix&gt;.12.3 gives Group 12 and Index 3,
        /// while a non-numeric group or index throws.
        /// </summary>
        private bool getGroupAndIndex(string value, DriveParameter driveParameter)
        {
            string[] entrys = value.Split('.');
            if (entrys.Length != 3)
                return false;

            if (entrys[0].ToLowerInvariant() != "<parameterprefix>")
                return false;

            driveParameter.Group = parseInt(entrys[1]);
            driveParameter.Index = parseInt(entrys[2]);
            return true;
        }

        /// <summary>
        /// Field 0 selects the property, ignoring case, and field 3 carries its value. Lines with
        /// fewer than four fields or an unknown key leave driveProperties unchanged.
        /// </summary>
        private void parseDrivePropertyLine(string line, DriveProperties driveProperties)
        {
            string[] entrys = line.Split(';');
            if (entrys.Length < 4)
            {
                return;
            }

            string cb = entrys[0].ToLowerInvariant();
            if (cb == "<controlboardtype>")
            {
                driveProperties.ControlBoardType = entrys[3];
                return;
            }
            else if (cb == "<kind>")
            {
                driveProperties.Kind = entrys[3];
                return;
            }
            else if (cb == "<productfamily>")
            {
                driveProperties.ProductFamily = entrys[3];
                return;
            }
            else if (cb == "<systemsoftwareversion>")
            {
                driveProperties.SystemSoftwareVersion = entrys[3];
                return;
            }

            return;
        }

        /// <summary>
        /// Matches only a header line equal to controlboard, ignoring case, and creates
        /// driveProperties when it is still null.
        /// </summary>
        private bool getDrivePropertiesfromLine(string line, ref DriveProperties driveProperties)
        {
            if (line.ToLowerInvariant() != "controlboard")
                return false;

            if (driveProperties == null)
                driveProperties = new DriveProperties();

            driveProperties.SourceType = DataSourceType.File;
            return true;
        }

        /// <summary>
        /// Hex text returns early, so it skips both the sign correction and the scaling below.
        /// </summary>
        private double parseDouble(string value, DriveParameterType parameterType, int decimals)
        {
            double returnvalue;

            // handle hex values wie 0xa0
            if (value.StartsWith("0x", true, CultureInfo.InvariantCulture))
            {
                // For example, 0xa0 gives 160; non-hex characters or a value too large for int
                // make int.Parse throw to the caller.
                return int.Parse(value.Substring(2), NumberStyles.HexNumber);
            }

            // The file writes a dot as the decimal separator, whatever the system's culture.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out returnvalue))
            {
                throw new ParameterFileException("Value could not be parsed as number " + value,
                    ParameterFileException.ErrorCode.InvalidParameterValue);
            }

            if (parameterType == DriveParameterType.Double)
            {
                // Wert folgendermaßen behandeln, da im DW das Vorzeichen bei überschreitung von xyz falsch angezeigt wird!!!
                if (returnvalue > 2147483647)
                {
                    // Example: 2147483658 becomes 10 here and -10 after the negation; values up to
                    // 2147483647 pass through unchanged.
                    returnvalue = returnvalue - 2147483647 - 1;

                    returnvalue = -returnvalue;
                }
            }

            if (parameterType == DriveParameterType.Double)
            {
                if (decimals > 0)
                {
                    // With decimals 2, 1234 becomes 12.34.
                    returnvalue /= Math.Pow(10, decimals);
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Names are numbered by position, so Off&lt;tab&gt;On gives Off=0 and On=1; an empty name
        /// between two consecutive tabs still takes an index.
        /// </summary>
        private ParameterList getParameterList(string value)
        {
            string[] values = value.Split('\t');
            List<ValueListItem> valueList = new List<ValueListItem>();

            if (values.Length == 0)
            {
                Logger.Instance.Error("Parameter value list is empty!");
                throw new ParameterFileException("Parameter value list is empty!",
                    ParameterFileException.ErrorCode.InvalidParameterValue);
            }

            for (int i = 0; i < values.Length; i++)
            {
                ValueListItem vli = new ValueListItem
                {
                    Name = values[i],
                    Value = (uint)i
                };
                valueList.Add(vli);
            }
            return new ParameterList(valueList.ToArray());
        }

        /// <summary>
        /// Tries to parse uint value from string, expects culture invariant
        /// </summary>
        private uint parseUInt(string value)
        {
            // A parse failure surfaces as ParameterFileException with InvalidParameterValue, the
            // same error parseDouble raises.
            if (!uint.TryParse(value, out uint returnValue))
            {
                throw new ParameterFileException("Value could not be parsed as number " + value,
                    ParameterFileException.ErrorCode.InvalidParameterValue);
            }
            return returnValue;
        }

        /// <summary>
        /// Tries to parse int value from string, expects culture invariant
        /// </summary>
        private int parseInt(string value)
        {
            if (!int.TryParse(value, out int returnValue))
            {
                throw new ParameterFileException("Value could not be parsed as number " + value,
                    ParameterFileException.ErrorCode.InvalidParameterValue);
            }
            return returnValue;
        }

        /// <summary>
        /// Detects block separators: returns true for any line starting with endofdatachain in any
        /// case, and false for null or empty lines.
        /// </summary>
        private bool isEmptyLine(string line)
        {
            if (!string.IsNullOrEmpty(line) && line.ToLowerInvariant().StartsWith("endofdatachain"))
                return true;
            return false;
        }

        /// <summary>
        /// Returns the text after the colon only when there is exactly one colon. For example,
        /// 12:Speed gives Speed, while Speed or a:b:c give an empty string.
        /// </summary>
        private string getUnit(string unitline)
        {
            string returnvalue;
            string[] parts = unitline.Split(':');
            if (parts.Length == 2)
            {
                returnvalue = parts[1];
            }
            else
            {
                returnvalue = string.Empty;
            }

            return returnvalue;
        }

        // returns Groupnumber & Name
        private bool getGroupFromLine(string line, out int groupnumber, out string name)
        {
            string[] entrys = line.Split(';');
            if (entrys.Length == 2 && entrys[0].ToLowerInvariant() == "group")
            {
                name = entrys[1];
                if (int.TryParse(name.Split(':')[0], out groupnumber))
                {
                    return true;
                }
            }

            name = string.Empty;
            groupnumber = -1;
            return false;
        }

        /// <summary>
        /// In the Undefined state data lines are skipped; the other two states route lines to
        /// parameter or property parsing.
        /// </summary>
        private enum enParseState { Undefined, InParameterGroup, InDriveProperties }

    }
}
