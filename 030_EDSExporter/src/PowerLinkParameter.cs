/*
 * Builds one Powerlink SubObject element for a drive parameter inside the caller's XmlDocument.
 * PowerLinkExporter.Export calls Export for each parameter of a group and appends the returned
 * node under that group's Object, whose index is 0x4000 plus the group index, so the subIndex here
 * only needs to be unique within its group. The use16Bit flag comes from the header's
 * Use16BitFileName. It switches both the data type and the limit formatting to 16-bit forms, keyed
 * on the same IsSigned16Bit test, so type and limits agree.
 */
using System;
using System.Xml;

namespace EDSExporter
{
    /// <summary>
    ///     Class to handle export of parameters to xml representation of Powerlink
    /// </summary>
    public class PowerLinkParameter
    {
        /// <summary>
        ///     Exports the specified powerlink paramter via supplied XmlDocument
        /// </summary>
        /// <param name="doc">The xml document</param>
        /// <param name="group">The group.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="nameSpace">The name space.</param>
        /// <param name="use16Bit">if set to <c>true</c> [use16 bit].</param>
        /// <returns>An xmlnode object that is a part of the xmldocument.</returns>
        public static XmlNode Export(XmlDocument doc, int group, EDSDriveParameter parameter, string nameSpace,
            bool use16Bit)
        {
            // The node is created but not attached; the caller appends it.
            var node = doc.CreateNode(XmlNodeType.Element, "SubObject", nameSpace);
            // Parameter index as at least two hex digits, e.g. index 10 gives "0A".
            var subIndex = string.Format("{0:X2}", parameter.Index);
            var name = CreateName(group, parameter.Index, parameter.Name);
            var dataType = GetDataType(parameter, use16Bit);
            // Read-only here means the wrapped parameter is locked.
            var accessType = parameter.IsReadOnly ? "ro" : "rw";

            // Attributes are added only when both are non-null, which holds for an element made by
            // CreateNode; otherwise the node goes back without attributes.
            if (node.OwnerDocument != null && node.Attributes != null)
            {
                var attr = node.OwnerDocument.CreateAttribute("subIndex");
                attr.Value = subIndex;
                node.Attributes.Append(attr);
                attr = node.OwnerDocument.CreateAttribute("name");
                attr.Value = name;
                node.Attributes.Append(attr);
                attr = node.OwnerDocument.CreateAttribute("objectType");
                // objectType 7 is fixed for every subobject, while group objects get 9 in
                // PowerLinkExporter.
                attr.Value = "7";
                node.Attributes.Append(attr);
                attr = node.OwnerDocument.CreateAttribute("dataType");
                attr.Value = dataType;
                node.Attributes.Append(attr);
                attr = node.OwnerDocument.CreateAttribute("accessType");
                attr.Value = accessType;
                node.Attributes.Append(attr);
                attr = node.OwnerDocument.CreateAttribute("defaultValue");
                // defaultValue is always written empty, unlike the DeviceNet entry, which exports
                // a default.
                attr.Value = string.Empty;
                node.Attributes.Append(attr);
                attr = node.OwnerDocument.CreateAttribute("lowLimit");
                attr.Value = use16Bit
                    ? EDSParameterFormatter.Format16bit(parameter.Min, parameter,
                        EDSParameterFormatter.IsSigned16Bit(parameter))
                    : EDSParameterFormatter.Format(parameter.Min, parameter);
                node.Attributes.Append(attr);
                attr = node.OwnerDocument.CreateAttribute("highLimit");
                attr.Value = use16Bit
                    ? EDSParameterFormatter.Format16bit(parameter.Max, parameter,
                        EDSParameterFormatter.IsSigned16Bit(parameter))
                    : EDSParameterFormatter.Format(parameter.Max, parameter);
                node.Attributes.Append(attr);
                attr = node.OwnerDocument.CreateAttribute("PDOmapping");
                // Read-only parameters are offered only for transmit mapping; writable ones are
                // left optional.
                if (parameter.IsReadOnly)
                {
                    attr.Value = "TPDO";
                }
                else
                {
                    attr.Value = "optional";
                }

                node.Attributes.Append(attr);
            }

            return node;
        }

        /// <summary>
        ///     Creates the name of the parameter.
        /// </summary>
        /// <param name="group">The parameter group.</param>
        /// <param name="index">The parameter index.</param>
        /// <param name="name">The name.</param>
        /// <returns>A correct string</returns>
        private static string CreateName(int group, int index, string name)
        {
            //Powerlink disallows spaces and & so we remove both.
            name = name.Replace('&', ' ');
            // Example: group 3, index 7 and name "Speed & ref" become "0307_Speed___ref", since &
            // turns into a space and every space into an underscore.
            return string.Format("{0:d2}{1:d2} {2}", group, index, name).Replace(' ', '_');
        }

        /// <summary>
        ///     Gets the type of the data as a 4 char string.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The string for the parameter.</returns>
        private static string GetDataType(EDSDriveParameter parameter, bool use16bitTypes)
        {
            if (use16bitTypes)
            {
                // In 16-bit mode the native type is ignored and the code is one of the two the
                // switch below uses for Int16 and UInt16.
                return EDSParameterFormatter.IsSigned16Bit(parameter) ? "0003" : "0006";
            }

            Core.Lib.Interface.ParameterNativeDataType dataType;
            // Same three-way type resolution as DeviceNetParameter: NotLimited uses the native
            // type, EnumeratorInteger32Bit is divided by 0x1000 before the cast, and other values
            // are cast directly.
            if (parameter.EDSDataType == (int) DataInfoLimitation.NotLimited)
            {
                dataType = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == (int) DataInfoLimitation.EnumeratorInteger32Bit)
            {
                var enuNativeVal = parameter.EDSDataType/0x1000;
                dataType = (Core.Lib.Interface.ParameterNativeDataType) enuNativeVal;
            }
            else
            {
                dataType = (Core.Lib.Interface.ParameterNativeDataType) parameter.EDSDataType;
            }

            switch (dataType)
            {
                case Core.Lib.Interface.ParameterNativeDataType.Int16:
                    return "0003";
                case Core.Lib.Interface.ParameterNativeDataType.Int32:
                    return "0004";
                case Core.Lib.Interface.ParameterNativeDataType.UInt16:
                    return "0006";
                case Core.Lib.Interface.ParameterNativeDataType.UInt32:
                    return "0007";
                case Core.Lib.Interface.ParameterNativeDataType.Float:
                    return "0004";
                default:
                    // Types outside the five listed get "0000".
                    return "0000";
            }
        }
    }
}
