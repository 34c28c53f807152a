/*
 * Parses a semicolon-separated Drive Studio parameter text file into a list of parameter groups
 * plus drive properties. ReadParameterData drives the whole read. It needs two matching header
 * lines, takes the next line as the drive name, then walks the remaining lines. Each
 * group-definition line opens a new group, and each later parameter line becomes a
 * ParameterViewModelACSM1 in the current group, until embedded XML is reached. The private helpers
 * split single lines into fields and convert them, throwing ParameterFileException on bad text,
 * which ReadParameterData completes with the file name and the running line number.
 */
using Core.Common;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Core.Modules.ParameterBrowser.Import
{

    /// <summary>
    /// This class reads the Drive Studio parameter input files and provides a tree view of the drive parameters.
    /// </summary>
    public class DriveStudioParameterFileReader {

        /// <summary>
        /// Receives debug and error messages; it is set once in the constructor and used only by
        /// ReadParameterData.
        /// </summary>
        private ICustomLogger Logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveStudioParameterFileReader"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        public DriveStudioParameterFileReader(ICustomLogger logger) {
            this.Logger = logger;
        }

        #region public Methods

        /// <summary>
        /// Reads all parameter groups and parameters from the specified file.
        /// </summary>
        /// <param name="filename"> File name and path of the .prm file.</param>
        /// <returns></returns>
        public DriveStudioFileData ReadParameterData(string filename) {
            // Counts every line consumed so far, including those read inside ReadHeader through
            // the ref parameter, so that error messages and exceptions point at the line just
            // read.
            int lineNumber = 0;
            List<IDriveParameterGroup> parameterGroups = new List<IDriveParameterGroup>();
            DriveProperties driveProperties = null;
            StreamReader streamReader = null;

            // A null file name returns null at once, without logging and without throwing.
            if (filename is null) {
                return null;
            }

            try {
                this.Logger.Debug("Parsing parameter file " + filename);

                streamReader = File.OpenText(filename);
                // The two calls each scan forward to the next line that starts with "#DSP" and
                // ends with "Drive Studio". The second scan begins after the first match, so a
                // valid file needs two such lines. Any other lines before either match are
                // skipped.
                if (ReadHeader(streamReader, "#DSP", "Drive Studio", ref lineNumber)) {
                    if (ReadHeader(streamReader, "#DSP", "Drive Studio", ref lineNumber)) {

                        // Read drive information.
                        string line = streamReader.ReadLine();
                        // If the file ends right after the headers, the drive properties stay null
                        // and the loop below does not run, so an empty group list is returned.
                        if (line is not null) {
                            lineNumber++;
                            driveProperties = this.ReadDriveProperties(line);
                        }
                        else {
                            driveProperties = null;
                        }

                        // Process parameter file.

                        DriveParameterGroup parameterGroup = null;
                        // Lines that come before the first group definition are ignored. After a
                        // group has been opened, every other line must parse as a parameter, so a
                        // blank or short line aborts the read with InvalidParameterValue.
                        while ((line = streamReader.ReadLine()) is not null) {
                            lineNumber++;

                            // Stop at the embedded XML data.
                            if (this.IsXMLData(line)) {
                                // Everything after the first line containing "<?xml version" is
                                // left unread; the reader is closed in the finally block.
                                break;
                            }

                            // Parse group definitions.
                            if (this.IsGroupDefinition(line)) {
                                // A group line must have a numeric first field and at least four
                                // fields. Parameters that follow are added to the group most
                                // recently created here.
                                if (this.GetGroupInformation(line, out int groupId, out string groupName)) {
                                    parameterGroup = new DriveParameterGroup(groupId, groupName);
                                    parameterGroups.Add(parameterGroup);
                                }
                                else {
                                    this.Logger.Error("Error occurred while parsing group values. Line number:" + lineNumber);
                                    throw new ParameterFileException("Error occurred while parsing group values. Line number:" + lineNumber, ParameterFileException.ErrorCode.GroupValueNotFound, filename, lineNumber);
                                }
                            }
                            else if (parameterGroup is not null) {
                                // Parse parameters.
                                DriveParameter driveParameter = new DriveParameter();
                                if (this.GetDriveParameterValues(line, driveParameter)) {
                                    var dpViewModel = new ParameterViewModelACSM1(driveParameter);
                                    parameterGroup.Add(dpViewModel);
                                }
                                else {
                                    this.Logger.Error("Error occurred while parsing parameter values. Line number:" + lineNumber);
                                    throw new ParameterFileException("Error occurred while parsing parameter values. Line number:" + lineNumber, ParameterFileException.ErrorCode.InvalidParameterValue, filename, lineNumber);
                                }
                            }
                        }

                    }
                    else {
                        this.Logger.Error("File is not a valid Drive Studio parameter file.");
                        throw new ParameterFileException("File is not a valid Drive Studio parameter file.", ParameterFileException.ErrorCode.NotParameterFile, filename);
                    }
                }
                else {
                    this.Logger.Error("File is not a valid Drive Studio parameter file.");
                    throw new ParameterFileException("File is not a valid Drive Studio parameter file.", ParameterFileException.ErrorCode.NotParameterFile, filename);
                }

                return new DriveStudioFileData(parameterGroups, driveProperties);
            }
            catch (ParameterFileException exc) {
                // Helper methods throw ParameterFileException without a file name, so the name is
                // added here before the exception is rethrown unchanged.
                if (String.IsNullOrWhiteSpace(exc.FileName)) {
                    exc.FileName = filename;
                }

                // A negative line number is replaced with the count of lines read so far, which is
                // the line that was being parsed when the helper threw.
                if (exc.LineNumber < 0) {
                    exc.LineNumber = lineNumber; // backup line number.
                }
                throw;
            }
            catch (Exception exc) {
                // Only exceptions that ExceptionUtil classifies as file exceptions are logged and
                // wrapped as FileReadError. Any other exception propagates as it is.
                if (ExceptionUtil.IsFileException(exc)) {
                    this.Logger.Error(exc.Message);
                    throw new ParameterFileException(exc.Message, ParameterFileException.ErrorCode.FileReadError, filename);
                }
                else {
                    throw;
                }
            }
            finally {
                // The reader is closed on every exit path, including the early break at the XML
                // data and all thrown exceptions.
                if (streamReader is not null) {
                    streamReader.Close();
                }
            }
        }

        #endregion public methods

        #region protected methods

        /// <summary>
        /// Converts the value to a valid double value.
        /// </summary>
        /// <param name="valueToBeConverted">The value to be converted.</param>
        /// <param name="parameterValueType">The type of the parameter value.</param>
        /// <param name="valueFormat">The value format (number of decimals).</param>
        /// <returns>The converted value.</returns>
        protected internal static double ConvertParameterValueFromStringToDouble(string valueToBeConverted, DriveParameterType parameterValueType, int valueFormat) {
            // Used for the value, min, max and default fields. An empty field yields 0, and text
            // that double.TryParse rejects throws InvalidParameterValue without a file name or
            // line number.
            double convertedValue;

            if (String.IsNullOrEmpty(valueToBeConverted)) {
                return 0;
            }
            else if (double.TryParse(valueToBeConverted, out convertedValue)) {
                // Check for 32-Bit signed overflow
                if (parameterValueType == DriveParameterType.Decimal) {
                    if (convertedValue > int.MaxValue) {
                        // Values above int.MaxValue are folded back below it. For example,
                        // 3000000000 becomes 2147483647 - 3000000000 + 1 = -852516352.
                        convertedValue = (int.MaxValue - convertedValue) + 1;
                    }

                    if (valueFormat > 0) {
                        // The format gives the number of implied decimals, so with a format of 2
                        // the text "1234" becomes 12.34. Only Decimal parameters are scaled; other
                        // types return the parsed number as written.
                        convertedValue = convertedValue / Math.Pow(10, valueFormat);
                    }
                }

                return convertedValue;
            }
            else {
                throw new ParameterFileException("Cannot convert " + valueToBeConverted, ParameterFileException.ErrorCode.InvalidParameterValue);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Empty lines are skipped before trimming, and the match is case-insensitive on both the
        /// prefix and the suffix. The method returns false only when the end of the file is reached
        /// without a match.
        /// </summary>
        private bool ReadHeader(StreamReader reader, string dspHeader, string expectedParameterSource, ref int lineNumber) {
            string line;

            while ((line = reader.ReadLine()) is not null) {
                lineNumber++;

                if (string.IsNullOrEmpty(line)) {
                    continue;
                }

                line = line.Trim();

                if (line.ToLowerInvariant().StartsWith(dspHeader.ToLowerInvariant()) && line.ToLowerInvariant().EndsWith(expectedParameterSource.ToLowerInvariant())) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Split the BitNames line into the list of value names. If any named bits have a 
        /// disabled status than the = sign will not be included.
        /// </summary>
        /// <param name="bitNames"></param>
        /// <returns></returns>
        private List<string>? ParseBitNames(string? bitNames) {
            // Null or whitespace input returns null, which GetDriveParameterValues replaces with
            // an empty list.
            if (!string.IsNullOrWhiteSpace(bitNames)) {
                List<string> values = new();

                // Fill bit names with string.empty. A value most likely will not be found by this position and it would throw an index out of bound exception
                for (int i = 0; i < 32; i++) {
                    values.Add(string.Empty);
                }

                // Entries are tab-separated "bit=name" pairs. For example, "0=Ready\t5=Run" fills
                // slot 0 with "Ready" and slot 5 with "Run" and leaves the rest empty.
                string[] parameters = bitNames.Split('\t');
                if (parameters.Length > 0) {
                    for (int i = 0; i < parameters.Length; i++) {


                        if (!string.IsNullOrWhiteSpace(parameters[i])) {
                            // Get the text after the equals sign
                            string name = ParseBitName(parameters[i], out int index);
                            // ParseBitName reports -1 when an entry does not split into exactly
                            // two parts on '='. That value, like any bit number outside 0–31, is
                            // dropped here.
                            if (index >= 0 && index < values.Count) {
                                values[index] = name;
                            }
                        }
                    }
                    return values;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the drive parameter values from the line and sets the corresponding properties of the drive parameter.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="driveParameter"></param>
        /// <remarks>This is the text from the prm file, which showed everything needed to support the parameter browser and MMI </remarks>
        private bool GetDriveParameterValues(string line, DriveParameter driveParameter) {
            string[] driveParameterAsStringArray; 
            int typeCode, valueFormat;
            DriveParameterType parameterValueType;
            // A line with fewer than 15 semicolon-separated fields returns false, and the caller
            // turns that into an InvalidParameterValue exception. Lines with more fields are
            // accepted, and the extra fields are ignored.
            if ((driveParameterAsStringArray = line.Split(';')).Length >= 15) {

                // 0     Index
                // 1     Group
                // 2     Data type
                // 3     Parameter Name
                // 4     Min Value
                // 5     Max Value
                // 6     Display format
                // 7     Unit
                // 9     Value list
                // 10    Value
                // 12    Bit names
                // 14    Default Value

                typeCode = (int)this.GetPositiveInteger(driveParameterAsStringArray[2]) & 0xffff;
                // Only the low 16 bits of the data type field are kept, so 65537 gives type code
                // 1. The display format field then selects the DriveParameterType inside that type
                // code.
                valueFormat = this.GetInteger(driveParameterAsStringArray[6]);
                // The value, min, max and default below are all converted with the same type and
                // format, so the decimal scaling is consistent across them.
                parameterValueType = this.GetValueType(valueFormat, typeCode);

                driveParameter.Type = parameterValueType;
                if (parameterValueType == DriveParameterType.Decimal) {
                    // DisplayDecimals is set only for Decimal parameters. Other types keep
                    // whatever DriveParameter starts with.
                    driveParameter.DisplayDecimals = valueFormat;
                }

                driveParameter.Index = this.GetInteger(driveParameterAsStringArray[0]);
                // For example, a group field of "2301" gives group 23. Groups up to 9 are marked
                // as signals further down.
                driveParameter.Group = this.GetParameterGroupIndex(driveParameterAsStringArray[1]);
                driveParameter.Name = driveParameterAsStringArray[3];

                driveParameter.Value = ConvertParameterValueFromStringToDouble(driveParameterAsStringArray[10], parameterValueType, valueFormat);
                driveParameter.Unit = driveParameterAsStringArray[7];
                driveParameter.Min = ConvertParameterValueFromStringToDouble(driveParameterAsStringArray[4], parameterValueType, valueFormat);
                driveParameter.Max = ConvertParameterValueFromStringToDouble(driveParameterAsStringArray[5], parameterValueType, valueFormat);
                driveParameter.DefaultValue = ConvertParameterValueFromStringToDouble(driveParameterAsStringArray[14], parameterValueType, valueFormat);
                
                // This is an exact double comparison of the two converted values, so it is true
                // only when both fields convert to the same number.
                driveParameter.IsAtDefault = driveParameter.Value.Equals(driveParameter.DefaultValue);

                driveParameter.ParameterList = new ParameterList();
                if (parameterValueType == DriveParameterType.DiscreteList || parameterValueType == DriveParameterType.Binary)
                {
                    // Only DiscreteList and Binary parameters read the value list in field 9. All
                    // other types keep the empty ParameterList set just above.
                    driveParameter.ParameterList = this.ReadParameterList(driveParameterAsStringArray[9]);
                }

                driveParameter.BitNames = this.ParseBitNames(driveParameterAsStringArray[12]);
                driveParameter.IsLocked = true;
                driveParameter.IsSignal = driveParameter.Group <= 9;

                if (driveParameter.BitNames == null) {
                    driveParameter.BitNames = new List<string>();
                }

                if (driveParameter.ParameterList == null) {
                    driveParameter.ParameterList = new ParameterList();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The drive name is the text before the first ';' on the line after the headers; the
        /// remaining fields are not read.
        /// </summary>
        private DriveProperties ReadDriveProperties(string line) {
            DriveProperties driveProperties = new DriveProperties { SourceType = DataSourceType.File };

            string[] lstContents;
            if (((lstContents = line.Split(';'))).Length < 1) {
                return driveProperties;
            }

            driveProperties.Name = lstContents[0];

            return driveProperties;
        }

        /// <summary>
        /// Gets the parameter group from the first five digits of the group value.
        /// </summary>
        /// <param name="value">The group value.</param>
        /// <returns>The parameter group index.</returns>
        private int GetParameterGroupIndex(string value) {
            // Only the first five characters are parsed, and the result is divided by 100. For
            // example, "12345678" becomes "12345", which gives group 123. Non-numeric text throws
            // InvalidParameterValue.
            int parameterGroupValue;

            if (value.Length > 5) {
                value = value.Remove(5);
            }

            if (int.TryParse(value, out parameterGroupValue)) {
                return parameterGroupValue / 100;
            }
            else {
                throw new ParameterFileException("Cannot convert the parameter group.", ParameterFileException.ErrorCode.InvalidParameterValue);
            }
        }

        /// <summary>
        /// Type code 1 maps formats 0–9 and 40–42 to Decimal, 11–24 to Time and 25–28 to Double,
        /// plus the single codes 34–37. Type codes 2 and 3 ignore the format entirely. Any other
        /// combination, such as type code 1 with format 10, gives Unknown.
        /// </summary>
        private DriveParameterType GetValueType(int valueFormat, int typeCode) {
            if (typeCode == 1) {
                if (valueFormat >= 0 && valueFormat <= 9) {
                    return DriveParameterType.Decimal;
                }
                if (valueFormat >= 25 && valueFormat <= 28) {
                    return DriveParameterType.Double;
                }
                if (valueFormat >= 11 && valueFormat <= 24) {
                    return DriveParameterType.Time;
                }
                switch (valueFormat) {
                    case 34: {
                        return DriveParameterType.Binary; 
                    }
                    case 35: {
                        return DriveParameterType.Date; 
                    }
                    case 36: {
                        return DriveParameterType.StringAscii5; 
                    }
                    case 37: {
                        return DriveParameterType.StringASCII; 
                    }
                    case 40: {
                        return DriveParameterType.Decimal; 
                    }
                    case 41: {
                        return DriveParameterType.Decimal; 
                    }
                    case 42: {
                        return DriveParameterType.Decimal; 
                    }
                }
            }
            if (typeCode == 2) {
                return DriveParameterType.DiscreteList; 
            }
            if (typeCode == 3) {
                return DriveParameterType.Binary; 
            }
            return DriveParameterType.Unknown; 
        }

        /// <summary>
        /// Each tab-separated "value=name" entry becomes one ValueListItem, with the order kept. An
        /// entry without exactly one '=' gets an empty name, and the index -1 is cast to uint as
        /// its value.
        /// </summary>
        private ParameterList ReadParameterList(string line) {
            string[] bitValues = line.Split('\t');
            List<ValueListItem> lstItems = new List<ValueListItem>();
            if (bitValues.Length == 0)
                throw new ParameterFileException("Error occurred while parsing value list.", ParameterFileException.ErrorCode.InvalidParameterValue);

            bitValues[0] = this.ParseBitName(bitValues[0], out int firstValue);
            ValueListItem valueListItem = new ValueListItem { 
                    Name = bitValues[0], 
                    Value = (uint)firstValue };
            lstItems.Add(valueListItem);

            for (int i = 1; i < bitValues.Length; i++)
            {
                bitValues[i] = this.ParseBitName(bitValues[i], out int value);
                valueListItem = new ValueListItem
                {
                    Name = bitValues[i],
                    Value = (uint)value
                };
                lstItems.Add(valueListItem);
            }
            return new ParameterList(lstItems.ToArray());
        }

        /// <summary>
        /// Converts the string to an unsigned integer.
        /// </summary>
        /// <param name="value">The string to be converted.</param>
        /// <returns>The converted unsigned integer.</returns>
        private uint GetPositiveInteger(string value) {
            // Negative or non-numeric text throws InvalidParameterValue; the file name and line
            // number are added later by ReadParameterData.
            uint uintValue;

            if (uint.TryParse(value, out uintValue)) {
                return uintValue;
            }
            else {
                throw new ParameterFileException("Cannot convert " + value, ParameterFileException.ErrorCode.InvalidParameterValue);
            }
        }

        /// <summary>
        /// Converts the string to an integer.
        /// </summary>
        /// <param name="value">The string to be converted.</param>
        /// <returns>The converted integer.</returns>
        private int GetInteger(string value) {
            int intValue;

            if (int.TryParse(value, out intValue)) {
                return intValue;
            }
            else {
                throw new ParameterFileException("Cannot convert " + value, ParameterFileException.ErrorCode.InvalidParameterValue);
            }
        }

        /// <summary>
        /// Checks whether the line is a group definition.
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private bool IsGroupDefinition(string line) {
            string[] lineContents;

            if (string.IsNullOrEmpty(line)) {
                return false;
            }

            // Both marker fields must match exactly and are case-sensitive. The first field is not
            // checked here but is parsed by GetGroupInformation.
            if ((lineContents = line.Split(';')).Length < 3) {
                return false;
            }

            return lineContents[1] == "GroupDefinitionMarker" && lineContents[2] == "GroupDefinitionType";
        }

        /// <summary>
        /// Checks weather the lines contains any xml date, starting with "<?xml version" 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private bool IsXMLData(string line) {
            // The match is case-insensitive and can be anywhere in the line, so a parameter line
            // containing this text would also end the read.
            return line.ToLowerInvariant().Contains("<?xml version");
        }

        /// <summary>
        /// Extracts the valid date for the group definition.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="groupIndex"></param>
        /// <param name="groupName"></param>
        /// <returns></returns>
        private bool GetGroupInformation(string line, out int groupIndex, out string groupName) {
            string[] groupDefinitionStrings;
            // Field 3 holds the group name and field 0 the numeric group id. Failure resets both
            // outputs to String.Empty and -1.
            if ((groupDefinitionStrings = line.Split(';')).Length >= 4)
            {
                groupName = groupDefinitionStrings[3];

                if (int.TryParse(groupDefinitionStrings[0], out groupIndex)) {
                    return true;
                }
            }

            groupName = String.Empty;
            groupIndex = -1;

            return false;
        }

        /// <summary>
        /// Parse the bit name removing the decimal values and the equals sign 
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private string ParseBitName(string parameter, out int index) {
            string item = string.Empty;
            index = -1;

            // "3=Fault" gives index 3 and name "Fault". With no '=', or more than one, the name is
            // empty and the index stays -1. A non-numeric left side such as "x=Name" gives index
            // 0, because int.TryParse sets its output to 0 when it fails.
            string[] parameterValue = parameter.Split('=');
            if (parameterValue.Length == 2) {

                item = parameterValue[1];
                int.TryParse(parameterValue[0], out index);
            }

            return item;
        }
        #endregion private methods
    }
}
