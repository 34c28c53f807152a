/*
 * Turns one drive parameter into a Point XML element. The Type child says whether the parameter is
 * shown or set, and whether it is a value or an enum. The Address child gives a holding-register
 * index and an S16/S32/U16/U32 format. An Enum child is added for lists with entries, and a
 * Calculate child when the formatter reports the parameter as scaled. GetFormat and GetIndex
 * resolve the data type with the same steps, so the format and the address stride stay in
 * agreement.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace EDSExporter
{
    public class SREAParameter
    {
        public static XmlNode Export(XmlDocument doc, int groupIndex, EDSDriveParameter parameter)
        {
            var dataNode = doc.CreateNode(XmlNodeType.Element, "Point", null);
            // Create the id attribute 
            var name = doc.CreateAttribute("id");
            name.Value = parameter.Index.ToString();
            dataNode.Attributes.Append(name);

            // Create the name attribute 
            name = doc.CreateAttribute("name");
            // Group 3 and parameter index 7 named Speed give "03.07 Speed".
            name.Value = $"{groupIndex:d2}.{parameter.Index:d2} {parameter.Name}";
            dataNode.Attributes.Append(name);

            var item = doc.CreateNode(XmlNodeType.Element, "Type", null);
            item.InnerText = GetType(parameter, out var attribute, out var attribValue);
            // Only a non-blank Presentation yields an attribute; otherwise the Type element has
            // none.
            if (!string.IsNullOrWhiteSpace(attribute))
            {
                name = doc.CreateAttribute(attribute);
                name.Value = attribValue;
                item.Attributes.Append(name);
            }

            dataNode.AppendChild(item);

            // Create a new Address node for each data item.
            item = doc.CreateNode(XmlNodeType.Element, "Address", null);
            name = doc.CreateAttribute("type");
            name.Value = "holding";
            item.Attributes.Append(name);
            name = doc.CreateAttribute("index");
            name.Value = GetIndex(parameter);
            item.Attributes.Append(name);
            name = doc.CreateAttribute("format");
            name.Value = GetFormat(parameter);
            item.Attributes.Append(name);
            dataNode.AppendChild(item);

            // Requiring at least one entry keeps GetEnumValues from running on an empty sequence,
            // where trimming the last character would fail.
            if(parameter.IsList && parameter.ParameterList.Values.Count > 0)
            {
                item = doc.CreateNode(XmlNodeType.Element, "Enum", null);
                item.InnerText = GetEnumValues(parameter.ParameterList.Values);

                dataNode.AppendChild(item);
            }

            if (EDSParameterFormatter.IsScaled(parameter))
            {
                item = doc.CreateNode(XmlNodeType.Element, "Calculate", null);
                name = doc.CreateAttribute("Scaling");
                name.Value = parameter.DisplayFormat.ToString();
                item.Attributes.Append(name);

                dataNode.AppendChild(item);
            }

            return dataNode;
        }

        private static string GetEnumValues(IEnumerable<ValueListItem> enumValues)
        {
            var sb = new StringBuilder();
            foreach (var item in enumValues)
            {
                sb.Append(item.Value);
                sb.Append("=");
                sb.Append(item.Name);
                sb.Append(";");
            }

            var length = sb.Length;
            // Drops the trailing semicolon, so entries 0 Off and 1 On become "0=Off;1=On"; an
            // empty sequence would make this Remove(-1, 1) and throw.
            sb.Remove(length - 1, 1);
            return sb.ToString();
        }

        private static string GetFormat(EDSDriveParameter parameter)
        {
            ParameterNativeDataType type;
            // EDSDataType -1 means fall back to the native type; 32768 divided by 4096 gives 8,
            // which is cast; any other value is cast to the native type directly.
            if (parameter.EDSDataType == -1)
            {
                type = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == 32768)
            {
                type = (ParameterNativeDataType)(parameter.EDSDataType / 4096);
            }
            else
            {
                type = (ParameterNativeDataType)parameter.EDSDataType;
            }

            switch (type)
            {
                case ParameterNativeDataType.Int16:
                    return "S16";

                case ParameterNativeDataType.Int32:
                    return "S32";

                case ParameterNativeDataType.UInt16:
                    return "U16";

                case ParameterNativeDataType.UInt32:
                    return "U32";

                // Float is reported with the 32-bit signed format.
                case ParameterNativeDataType.Float:
                    return "S32";

                // Unmatched types give an empty format attribute.
                default:
                    return string.Empty;
            }
        }

        private static string GetIndex(EDSDriveParameter parameter)
        {
            var param = 0;
            ParameterNativeDataType type;
            if (parameter.EDSDataType == -1)
            {
                type = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == 32768)
            {
                type = (ParameterNativeDataType)(parameter.EDSDataType / 4096);
            }
            else
            {
                type = (ParameterNativeDataType)parameter.EDSDataType;
            }

            // 16-bit types pack 100 per group and 1 per index, so group 2, index 5 gives 205.
            switch (type)
            {
                case ParameterNativeDataType.Int16:
                case ParameterNativeDataType.UInt16:
                    param = (100 * parameter.Group) + parameter.Index;
                    break;

                default:
                    // All other types, including unmatched ones, start at 20000 and step 200 per
                    // group and 2 per index, so group 2, index 5 gives 20410.
                    param = 20000 + (200 * parameter.Group) + (2 * parameter.Index);
                    break;
            }

            return param.ToString();
        }

        private static string GetType(EDSDriveParameter parameter, out string attrib, out string attrVal)
        {
            // The presentation attribute does not depend on the returned kind; both out values
            // stay empty when Presentation is blank.
            attrib = string.Empty;
            attrVal = string.Empty;
            if (!string.IsNullOrWhiteSpace(parameter.Presentation))
            {
                attrib = "presentation";
                attrVal = parameter.Presentation;
            }

            // Lists become SetEnum or ShowEnum and other parameters SetValue or ShowValue, with
            // writability choosing Set over Show.
            if (parameter.IsList)
            {
                if (!parameter.IsReadOnly)
                {
                    return "SetEnum";
                }

                return "ShowEnum";
            }

            if (!parameter.IsReadOnly)
            {
                return "SetValue";
            }

            return "ShowValue";
        }
    }
}
