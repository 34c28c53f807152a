/*
 * Turns one drive parameter into the text of a DeviceNet EDS Param entry, plus an Enum entry for
 * list parameters that have values. DeviceNetExporter.CreateParameterSection calls Export once per
 * parameter, with an object index counted from 1 in group order, and joins the results into the
 * %@parameters@% place of the header. Export takes its coded fields from GetDescriptor,
 * GetDataType, GetDataSize and GetDataTypeString. The last three resolve the parameter's type by
 * the same three-way rule on EDSDataType, so code, size and type name always agree.
 */
using System.Text;
using Core.Lib.Interface;

namespace EDSExporter
{
    /// <summary>
    ///     Class for display and descriptions according to chapter 2-20 of DeviceNet Specifications.
    /// </summary>
    public class DeviceNetParameter
    {
        /// <summary>
        ///     Creates the string for the parameters
        /// </summary>
        /// <param name="parameter">The parameter to export.</param>
        /// <param name="group">The group to use.</param>
        /// <param name="objectIndex">The index inside the instance.</param>
        /// <returns></returns>
        public static string Export(EDSDriveParameter parameter, int group, int objectIndex)
        {
            // The zero is overwritten through GetDescriptor's out argument on the next line.
            var decimalPrecicion = 0;
            var descriptor = GetDescriptor(parameter, out decimalPrecicion);
            var dataType = GetDataType(parameter);
            var dataSize = GetDataSize(parameter);
            var dataTypeString = GetDataTypeString(parameter);
            // Min, max and default go through the same formatter; DefaultValue is the raw default
            // for read-only parameters and the current value otherwise.
            var minVal = EDSParameterFormatter.Format(parameter.Min, parameter);
            var maxVal = EDSParameterFormatter.Format(parameter.Max, parameter);
            var defVal = EDSParameterFormatter.Format(parameter.DefaultValue, parameter);
            var result = new StringBuilder();
            // Comment line with zero-padded group and index, e.g. group 3, index 7 gives "$$$$
            // 03.07 Name"; the same label is repeated as the entry's name further down.
            result.AppendFormat("$$$$     {0:d2}.{1:d2} {2}", group, parameter.Index, parameter.Name).AppendLine();
            // The Enum entry below reuses objectIndex so the two entries pair up.
            result.AppendFormat("Param{0} =", objectIndex).AppendLine();
            result.AppendLine("    0,\t\t\t$ data slot - don't care");
            result.AppendLine("    6,\t\t\t$ path length");
            // Six-byte path in which the group becomes the instance and the parameter index the
            // attribute, each as two hex digits, e.g. group 12, index 5 gives "20 90 24 0C 30 05".
            result.AppendFormat("    \"20 90 24 {0:X2} 30 {1:X2}\",\t$ path (class, instance, attribute)", group,
                parameter.Index).AppendLine();
            // Printed as four hex digits, e.g. 0x0156 for a read-only list parameter with two
            // decimals.
            result.AppendFormat("    0x{0:X4},\t\t\t$ descriptor", descriptor).AppendLine();
            result.AppendFormat("    0x{0:X2},\t\t\t$ data type {1}", dataType, dataTypeString).AppendLine();
            result.AppendFormat("    {0},\t\t\t$ data size", dataSize).AppendLine();
            result.AppendFormat("    \"{0:d2}.{1:d2} {2}\",", group, parameter.Index, parameter.Name).AppendLine();
            result.AppendFormat("    \"{0}\",", parameter.Unit).AppendLine();
            result.AppendFormat("    \"See Firmware Manual, {0}\",", parameter.Name).AppendLine();
            result.AppendFormat("    {0},{1},{2},   $ min, max, default", minVal, maxVal, defVal).AppendLine();
            // Scaling is fixed at multiplier 1, divisor 1, base 1 and offset 0, so the min, max
            // and default above are taken unscaled.
            result.AppendFormat("    1,{0},1,{1},\t\t$ mult, div, base, offset scaling,", 1, "0").AppendLine();
            result.AppendLine("    ,,,,\t\t\t$ mult, div, base, offset links not used");
            result.AppendFormat("    {0};\t\t\t$ decimal places", decimalPrecicion).AppendLine();
            // An Enum entry is written only for list parameters that have values; the guard also
            // keeps the trailing-comma swap below pointed at a comma written in this block.
            if (parameter.IsList && parameter.ParameterList.Values.Count > 0)
            {
                result.AppendFormat("Enum{0} =", objectIndex).AppendLine();
                result.Append("   ");
                foreach (var value in parameter.ParameterList.Values)
                {
                    // Each value is appended as ' value, "name",', so after the loop the text ends
                    // in a comma.
                    result.AppendFormat(" {0}, \"{1}\",", value.Value, value.Name);
                }

                // Swaps that final comma for the semicolon that closes the entry, e.g. values 0
                // Off and 1 On give ' 0, "Off", 1, "On";'.
                result[result.Length - 1] = ';';
                result.AppendLine();
            }

            // Two blank lines separate this entry from the next when the exporter concatenates the
            // entries.
            result.AppendLine();
            result.AppendLine();
            return result.ToString();
        }

        /// <summary>
        ///     Gets the size of the data of the parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Length in bytes of the datatype</returns>
        private static int GetDataSize(EDSDriveParameter parameter)
        {
            ParameterNativeDataType dataType;
            // Type resolution: NotLimited falls back to the native type, EnumeratorInteger32Bit is
            // divided by 0x1000 before the cast, and any other value is cast straight to
            // ParameterNativeDataType.
            if (parameter.EDSDataType == (int) DataInfoLimitation.NotLimited)
            {
                dataType = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == (int) DataInfoLimitation.EnumeratorInteger32Bit)
            {
                var enuNativeVal = parameter.EDSDataType/0x1000;
                dataType = (ParameterNativeDataType) enuNativeVal;
            }
            else
            {
                dataType = (ParameterNativeDataType) parameter.EDSDataType;
            }

            // Size in bytes; types outside the five listed yield 0.
            switch (dataType)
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

        /// <summary>
        ///     Gets the type of the data.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private static int GetDataType(EDSDriveParameter parameter)
        {
            ParameterNativeDataType dataType;
            if (parameter.EDSDataType == (int) DataInfoLimitation.NotLimited)
            {
                dataType = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == (int) DataInfoLimitation.EnumeratorInteger32Bit)
            {
                var enuNativeVal = parameter.EDSDataType/0x1000;
                dataType = (ParameterNativeDataType) enuNativeVal;
            }
            else
            {
                dataType = (ParameterNativeDataType) parameter.EDSDataType;
            }

            // Numeric type code paired with the name GetDataTypeString returns for the same case;
            // unlisted types yield 0.
            switch (dataType)
            {
                case ParameterNativeDataType.Int16:
                    return 195;
                case ParameterNativeDataType.Int32:
                    return 196;
                case ParameterNativeDataType.UInt16:
                    return 199;
                case ParameterNativeDataType.UInt32:
                    return 200;
                case ParameterNativeDataType.Float:
                    return 196;
                default:
                    return 0;
            }
        }

        /// <summary>
        ///     Gets the datatype as a string.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private static string GetDataTypeString(EDSDriveParameter parameter)
        {
            ParameterNativeDataType dataType;
            if (parameter.EDSDataType == (int) DataInfoLimitation.NotLimited)
            {
                dataType = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == (int) DataInfoLimitation.EnumeratorInteger32Bit)
            {
                var enuNativeVal = parameter.EDSDataType/0x1000;
                dataType = (ParameterNativeDataType) enuNativeVal;
            }
            else
            {
                dataType = (ParameterNativeDataType) parameter.EDSDataType;
            }

            // Text printed after the type code on the data type line; unlisted types give an empty
            // string.
            switch (dataType)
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
        ///     Gets the descriptor.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="decimalPrecicion">The decimalprecicion.</param>
        /// <returns></returns>
        private static uint GetDescriptor(EDSDriveParameter parameter, out int decimalPrecicion)
        {
            // Flags are OR'd together, so their order doesn't matter; e.g. a read-only list with
            // DisplayFormat 2 gives 0x02|0x100|0x04|0x10|0x40 = 0x156.
            uint result = 0;
            if (parameter.IsList)
            {
                result |= 0x02; //Enumerate bit
                result |= 0x0100; //Single conversion only
            }

            // The settable bit is set for every parameter, read-only ones included.
            result |= 0x04; //Settable
            if (parameter.IsReadOnly)
            {
                result |= 0x10; //Read only
            }

            decimalPrecicion = 0;
            // Only a DisplayFormat from 0 to 9 sets the precision flag and becomes the decimal
            // places; any other value leaves precision at 0 and the flag clear.
            if (parameter.DisplayFormat >= 0 && parameter.DisplayFormat <= 9)
            {
                result |= 0x40; //Decimal precicion supported
                decimalPrecicion = parameter.DisplayFormat;
            }

            return result;
        }
    }
}
