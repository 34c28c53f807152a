/*
 * Turns one drive parameter into an EtherCAT SubItem and supplies the matching bit size and type
 * name. The type is resolved from EDSDataType, falling back to NativeDataType when that value is
 * -1. In 16-bit mode, a parameter with 16-bit support is always sized 16 and typed INT or UINT.
 * GetBitSize and GetDataTypeString share this resolution, so a SubItem's Type and BitSize agree,
 * and EtherCATExporter uses BitSize for its group totals.
 */
using Core.Lib.Interface;
using System.Xml;

namespace EDSExporter
{
    public class EtherCATParameter
    {
        /// <summary>
        /// This is the public entry to the size rule, so EtherCATExporter's group totals use the
        /// same sizes as the SubItems.
        /// </summary>
        public static int BitSize(EDSDriveParameter parameter, bool use16bit)
        {
            return GetBitSize(parameter, use16bit);
        }
        /// <summary>
        /// bitOffset is written as this SubItem's offset and then advanced by its size. The caller
        /// sets the starting value for each group.
        /// </summary>
        public static XmlNode Export(XmlDocument doc, int groupIndex, EDSDriveParameter parameter, ref int bitOffset, bool use16bitTypes)
        {
            string dataTypeString = GetDataTypeString(parameter, use16bitTypes);
            int bitSize = GetBitSize(parameter, use16bitTypes);

            string access = (parameter.IsReadOnly || parameter.IsSignal) ? "ro" : "rw";
            // PDO mapping is stricter than access: a parameter that is read-only only while start
            // is active stays "rw" but maps only as "T".
            string pdo = (parameter.IsReadOnly || parameter.IsReadOnlyWhenStartActive || parameter.IsSignal) ? "T" : "RT";

            XmlNode node = doc.CreateNode(XmlNodeType.Element, "SubItem", null);
            XmlNode child = doc.CreateNode(XmlNodeType.Element, "SubIdx", null);
            child.InnerText = $"{parameter.Index}";
            node.AppendChild(child);

            child = doc.CreateNode(XmlNodeType.Element, "Name", null);
            // The name is the two-digit group index and parameter index followed by the name with
            // '<' turned into spaces. For example, group 1, index 5 and "A<B" give "01.05 A B".
            child.InnerText = $"{groupIndex.ToString("d2")}.{parameter.Index.ToString("d2")} {parameter.Name.Replace('<', ' ')}";
            node.AppendChild(child);

            child = doc.CreateNode(XmlNodeType.Element, "Type", null);
            child.InnerText = $"{dataTypeString}";
            node.AppendChild(child);

            child = doc.CreateNode(XmlNodeType.Element, "BitSize", null);
            child.InnerText = $"{bitSize}";
            node.AppendChild(child);

            child = doc.CreateNode(XmlNodeType.Element, "BitOffs", null);
            child.InnerText = $"{bitOffset}";
            node.AppendChild(child);

            XmlNode flags = doc.CreateNode(XmlNodeType.Element, "Flags", null);
            child = doc.CreateNode(XmlNodeType.Element, "Access", null);
            child.InnerText = $"{access}";
            flags.AppendChild(child);
            child = doc.CreateNode(XmlNodeType.Element, "Category", null);
            child.InnerText = "o";
            flags.AppendChild(child);
            child = doc.CreateNode(XmlNodeType.Element, "PdoMapping", null);
            child.InnerText = pdo;
            flags.AppendChild(child);
            node.AppendChild(flags);

            // A type the switch does not handle has size 0, so the offset does not move.
            bitOffset += bitSize;

            return node;
        }

        /// <summary>
        /// Returns 16 only when 16-bit mode is on and the formatter reports 16-bit support.
        /// Otherwise it returns the size of the resolved type.
        /// </summary>
        private static int GetBitSize(EDSDriveParameter parameter, bool use16bit)
        {            
            if (!use16bit)
                return GetOrigBitSize(parameter);
            if (!EDSParameterFormatter.Has16BitSupport(parameter, out _))
                return GetOrigBitSize(parameter);
            return 16;
        }

        private static string GetDataTypeString(EDSDriveParameter parameter, bool use16Bit)
        {
            // Uses the same condition as GetBitSize, so every 16-bit SubItem is typed INT or UINT.
            if (use16Bit && EDSParameterFormatter.Has16BitSupport(parameter, out _))
            {
                if (EDSParameterFormatter.IsSigned16Bit(parameter))
                    return "INT";
                else
                    return "UINT";
            }

            ParameterNativeDataType dataType;
            // A value of -1 means NativeDataType is used. 0x8000 / 4096 is 8, so that value is
            // read as enum value 8. Any other value is cast directly.
            if (parameter.EDSDataType == -1)
                dataType = parameter.NativeDataType;
            else if (parameter.EDSDataType == 0x8000)
                dataType = (ParameterNativeDataType)(parameter.EDSDataType / 4096);
            else
                dataType = (ParameterNativeDataType)parameter.EDSDataType;

            switch (dataType)
            {
                case ParameterNativeDataType.Int16: return "INT";
                case ParameterNativeDataType.Int32: return "DINT";
                case ParameterNativeDataType.UInt16: return "UINT";
                case ParameterNativeDataType.UInt32: return "UDINT";
                // Float is written as DINT, which matches the 32 bits GetOrigBitSize gives Float.
                case ParameterNativeDataType.Float: return "DINT";
                // Types the switch does not handle give an empty Type text.
                default: return string.Empty;
            }
        }
        /// <summary>
        /// Resolves the type exactly as GetDataTypeString does. Types the switch does not handle
        /// give 0 bits.
        /// </summary>
        private static int GetOrigBitSize(EDSDriveParameter parameter)
        {            
            ParameterNativeDataType dataType;

            if (parameter.EDSDataType == -1)
                dataType = parameter.NativeDataType;
            else if (parameter.EDSDataType == 0x8000)
                dataType = (ParameterNativeDataType)(parameter.EDSDataType / 4096);
            else
                dataType = (ParameterNativeDataType)parameter.EDSDataType;

            switch (dataType)
            {
                case ParameterNativeDataType.Int16: return 16;
                case ParameterNativeDataType.Int32: return 32;
                case ParameterNativeDataType.UInt16: return 16;
                case ParameterNativeDataType.UInt32: return 32;
                case ParameterNativeDataType.Float: return 32;
                default: return 0;
            }
        }
    }
}
