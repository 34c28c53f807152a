/*
 * Renders one drive parameter as a ControlNet EDS "Param" entry, plus an "Enum" entry when the
 * parameter is a value list. The three private type helpers resolve the same type from EDSDataType
 * or NativeDataType and map it to a size, a code and a type name. GetDescriptor builds the flag
 * word. Min, max and default text come from EDSParameterFormatter, so a null value becomes an
 * empty field.
 */
using System.Text;

using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace EDSExporter
{
    public class ControlNetParameter
    {
        #region Public Methods and Operators

        /// <summary>
        /// objectIndex numbers both the Param and the Enum entry; group and parameter.Index fill
        /// the path bytes and the display name.
        /// </summary>
        public static string Export(EDSDriveParameter parameter, int group, int objectIndex)
        {
            uint descriptor = GetDescriptor(parameter);
            int dataType = GetDataType(parameter);
            int dataSize = GetDataSize(parameter);
            string dataTypeString = GetDataTypeString(parameter);
            string min = EDSParameterFormatter.Format(parameter.Min, parameter);
            string max = EDSParameterFormatter.Format(parameter.Max, parameter);
            string defaultValue = EDSParameterFormatter.Format(parameter.DefaultValue, parameter);

            var result = new StringBuilder();

            result.AppendFormat("$$$$     {0:d2}.{1:d2} {2}", group, parameter.Index, parameter.Name).AppendLine();

            result.AppendFormat("Param{0} =", objectIndex).AppendLine();

            result.AppendLine("    0,\t\t\t$ data slot - don't care");

            result.AppendLine("    6,\t\t\t$ path length");
            // Group and index appear as two-digit hex bytes, so group 3, index 12 gives "20 90 24
            // 03 30 0C".
            result.AppendFormat("    \"20 90 24 {0:X2} 30 {1:X2}\",\t$ path (class, instance, attribute)", group,
                                parameter.Index).AppendLine();

            result.AppendFormat("    0x{0:X4},\t\t\t$ descriptor", descriptor).AppendLine();
            result.AppendFormat("    0x{0:X2},\t\t\t$ data type {1}", dataType, dataTypeString).AppendLine();
            result.AppendFormat("    {0},\t\t\t$ data size", dataSize).AppendLine();

            result.AppendFormat("    \"{0:d2}.{1:d2} {2}\",", group, parameter.Index, parameter.Name).AppendLine();
            result.AppendFormat("    \"{0}\",", parameter.Unit).AppendLine();
            result.AppendFormat("    \"See Firmware Manual, {0}\",", parameter.Name).AppendLine();

            // Null values format as empty text, which leaves consecutive commas on this line.
            result.AppendFormat("    {0},{1},{2},", min, max, defaultValue).AppendLine();

            // Scaling is fixed at 1; the decimal places below come from DisplayFormat.
            result.AppendLine("    1,1,1,1,\t\t$ mult, div, base, offset scaling,");
            result.AppendLine("    ,,,,\t\t\t$ mult, div, base, offset links not used");
            result.AppendFormat("    {0};\t\t\t$ decimal places", parameter.DisplayFormat).AppendLine();

            if (parameter.IsList)
            {
                result.AppendFormat("Enum{0} =", objectIndex).AppendLine();

                result.Append("   ");
                // Each item appends ' value, "name",' on the same line.
                foreach (ValueListItem item in parameter.ParameterList.Values)
                {
                    result.AppendFormat(" {0}, \"{1}\",", item.Value, item.Name);
                }
                // Turns the final comma into the terminating ';'. With no items, the last
                // character is the final space of the indent, so the line becomes two spaces and
                // ';'.
                result[result.Length - 1] = ';'; // replaces ',' with ';'
                result.AppendLine();
            }

            result.AppendLine();
            result.AppendLine();

            return result.ToString();
        }

        #endregion

        #region Methods

        /// <summary>
        /// All three helpers resolve the type the same way: -1 takes the native type, 32768 becomes
        /// 32768/4096 = 8 before the cast, and other values are cast directly. Sizes are in bytes.
        /// </summary>
        private static int GetDataSize(EDSDriveParameter parameter)
        {
            ParameterNativeDataType nativeDataType;
            if (parameter.EDSDataType == -1)
            {
                nativeDataType = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == 32768)
            {
                nativeDataType = (ParameterNativeDataType)(parameter.EDSDataType / 4096);
            }
            else
            {
                nativeDataType = (ParameterNativeDataType)parameter.EDSDataType;
            }

            switch (nativeDataType)
            {
                case ParameterNativeDataType.Int16:
                    return 2;
                case ParameterNativeDataType.Int32:
                    return 4;
                case ParameterNativeDataType.UInt16:
                    return 2;
                case ParameterNativeDataType.UInt32:
                    return 4;
                case ParameterNativeDataType.Float:
                    return 4;
                default:
                    return 0;
            }
        }

        private static int GetDataType(EDSDriveParameter parameter)
        {
            ParameterNativeDataType nativeDataType;
            if (parameter.EDSDataType == -1)
            {
                nativeDataType = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == 32768)
            {
                nativeDataType = (ParameterNativeDataType)(parameter.EDSDataType / 4096);

            }
            else
            {
                nativeDataType = (ParameterNativeDataType)parameter.EDSDataType;
            }

            // Float shares the code 0xC4 with Int32, as GetDataTypeString gives both DINT;
            // unmatched types give 0 here and an empty name there.
            switch (nativeDataType)
            {
                case ParameterNativeDataType.Int16:
                    return 0xC3;
                case ParameterNativeDataType.Int32:
                    return 0xC4;
                case ParameterNativeDataType.UInt16:
                    return 0xC7;
                case ParameterNativeDataType.UInt32:
                    return 0xC8;
                case ParameterNativeDataType.Float:
                    return 0xC4;
                default:
                    return 0;
            }
        }

        private static string GetDataTypeString(EDSDriveParameter parameter)
        {
            ParameterNativeDataType nativeDataType;
            if (parameter.EDSDataType == -1)
            {
                nativeDataType = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == 32768)
            {
                nativeDataType = (ParameterNativeDataType)(parameter.EDSDataType / 4096);
            }
            else
            {
                nativeDataType = (ParameterNativeDataType)parameter.EDSDataType;
            }

            switch (nativeDataType)
            {
                case ParameterNativeDataType.Int16:
                    return "INT";
                case ParameterNativeDataType.Int32:
                    return "DINT";
                case ParameterNativeDataType.UInt16:
                    return "UINT";
                case ParameterNativeDataType.UInt32:
                    return "UDINT";
                case ParameterNativeDataType.Float:
                    return "DINT";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The flags are ORed together: a read-only list gives 0x0002|0x0004|0x0010 = 0x0016, and a
        /// writable plain parameter gives 0x0004.
        /// </summary>
        private static uint GetDescriptor(EDSDriveParameter parameter)
        {
            uint descriptor = 0x0000;

            if (parameter.IsList)
            {
                descriptor |= 0x0002;
            }

            descriptor |= 0x0004; // all parameters have full name and symbol

            if (parameter.IsReadOnly)
            {
                descriptor |= 0x0010;
            }

            return descriptor;
        }

        #endregion
    }
}
