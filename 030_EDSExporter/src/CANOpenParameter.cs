/*
 * Renders one drive parameter as the body of a CANopen EDS sub-object. The full form picks the
 * data type from the parameter's type info; the 16-bit form forces a 16-bit signed or unsigned
 * type. Both write the same keys in the same order and leave the sub-object header line to the
 * caller, and limits come from EDSParameterFormatter.
 */
using System;
using System.Text;

using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace EDSExporter
{
    public class CANOpenParameter
    {
        public static string Export(EDSDriveParameter parameter)
        {
            var result = new StringBuilder();

            // Group and Index are zero-padded to two digits, so group 3, index 7 gives "03.07
            // Name".
            result.AppendFormat("ParameterName={0:d2}.{1:d2} {2}", parameter.Group, parameter.Index, parameter.Name)
                          .AppendLine();
            result.AppendLine("ObjectType=0x7");
            result.AppendFormat("DataType=0x{0:x}", GetDataType(parameter)).AppendLine();
            result.AppendFormat("LowLimit={0}", EDSParameterFormatter.Format(parameter.Min, parameter)).AppendLine();
            result.AppendFormat("HighLimit={0}", EDSParameterFormatter.Format(parameter.Max, parameter)).AppendLine();

            string access = parameter.IsReadOnly ? "RO" : "RW";
            result.Append("AccessType=").AppendLine(access);

            // Read-only parameters and those without a default still get a DefaultValue line, but
            // it is empty.
            string defaultValue = parameter.DefaultValue == null || parameter.IsReadOnly
                                      ? string.Empty
                                      : EDSParameterFormatter.Format(parameter.DefaultValue, parameter);

            result.Append("DefaultValue=").AppendLine(defaultValue);
            result.AppendLine("PDOMapping=1");

            return result.ToString();
        }

        private enum DatatypeCode16bit
        {
            signedCode = 0x3,
            unsignedCode = 0x6
        }

        /// <summary>
        /// Gets a parameter export string in the 16bit format.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static string Export16bit(EDSDriveParameter parameter)
        {
            bool isSigned = EDSParameterFormatter.IsSigned16Bit(parameter);
            // These codes match the Int16 and UInt16 results of GetDataType.
            DatatypeCode16bit code = isSigned ? CANOpenParameter.DatatypeCode16bit.signedCode : CANOpenParameter.DatatypeCode16bit.unsignedCode;

            var result = new StringBuilder();

            result.AppendFormat("ParameterName={0:d2}.{1:d2} {2}", parameter.Group, parameter.Index, parameter.Name)
                  .AppendLine();
            result.AppendLine("ObjectType=0x7");
            // Formatting an enum with "x" pads its hex value to the width of the underlying int,
            // so this line reads DataType=0x00000003 or DataType=0x00000006.
            result.AppendFormat("DataType=0x{0:x}", code).AppendLine();
            result.AppendFormat("LowLimit={0}", EDSParameterFormatter.Format16bit(parameter.Min, parameter, isSigned)).AppendLine();
            result.AppendFormat("HighLimit={0}", EDSParameterFormatter.Format16bit(parameter.Max, parameter, isSigned)).AppendLine();

            string access = parameter.IsReadOnly ? "RO" : "RW";
            result.Append("AccessType=").AppendLine(access);

            // The 16-bit form always leaves DefaultValue empty, whatever the parameter's default.
            result.Append("DefaultValue=").AppendLine(string.Empty);

            result.AppendLine("PDOMapping=1");

            return result.ToString();
        }

        private static int GetDataType(EDSDriveParameter parameter)
        {
            // An EDSDataType of -1 means use the native type; 32768 is divided by 4096, giving 8,
            // before the cast; any other value is cast as is.
            ParameterNativeDataType datatype = parameter.EDSDataType == -1 ? parameter.NativeDataType : parameter.EDSDataType == 32768 ? (ParameterNativeDataType)(parameter.EDSDataType / 4096) : (ParameterNativeDataType)parameter.EDSDataType;

            switch (datatype)
            {
                case ParameterNativeDataType.Int16:
                    return 0x3;

                case ParameterNativeDataType.Int32:
                    return 0x4;

                case ParameterNativeDataType.UInt16:
                    return 0x6;

                case ParameterNativeDataType.UInt32:
                    return 0x7;

                // Float reports the same code as Int32; unmatched types give 0.
                case ParameterNativeDataType.Float:
                    return 0x4;

                default:
                    return 0;
            }
        }
    }
}
