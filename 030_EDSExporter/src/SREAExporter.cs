/*
 * Builds an XML controller template file for an SREA option. Export reads a template named after
 * SREAType and fills its name and version placeholders from the header data. It then parses the
 * text and appends one Group element per parameter group under ControllerTemplate, each holding
 * Point elements from SREAParameter.Export. DriveName and Version are set as a side effect of
 * Export and must be assigned before placeholder substitution, because GetItems reads them. The
 * remaining IExporter members derive their strings from SREAType.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using EDSExporter;

namespace EDSExporter
{
    public class SREAExporter : IExporter
    {
        public string DriveName { get; set; }
        public ExporterType SREAType { get; set; }
        public string Version { get; set; }

        public void Export(string fileName, List<EDSParameterGroup> groupList, EdsHeaderData headerData)
        {
            // Read the blank header file
            var header = TemplateFileReader.ReadTemplateFile(SREAType.ToString().ToUpper() + "." + GetFileExtension());
            DriveName = headerData.Drive;
            // Major 2 and minor 1 give "2.1", which replaces the version placeholder.
            Version = $"{headerData.OptionVersionMajor}.{headerData.OptionVersionMinor}";

            header = UpdateControllerTemplateAttributeData(header);

            // create an xml document to hold all of the data and append all of the nodes.
            var doc = new XmlDocument();
            doc.LoadXml(header);
            // If the template has no ControllerTemplate element, root is null and the groups are
            // built but never attached, so the saved file holds only the template.
            var root = doc.SelectSingleNode("//ControllerTemplate");
            var data = new StringBuilder();

            foreach (var group in groupList)
            {
                data.Length = 0;

                var groupNode = doc.CreateNode(XmlNodeType.Element, "Group", null);
                CreateGroupHeader(ref groupNode, group);
                foreach (var param in group.Parameters)
                {
                    var item = SREAParameter.Export(doc, group.GroupIndex, param);
                    groupNode.AppendChild(item);
                }

                root?.AppendChild(groupNode);
            }

            // Write the complete xml to the specified file
            doc.Save(fileName);
        }

        public string GetDescription(string drive, string optionVersionMajor)
        {
            return drive + " with " + GetOptionName();
        }

        public string GetDeviceName()
        {
            return SREAType.ToString();
        }

        public string GetFileExtension()
        {
            return "xml";
        }

        public string GetOptionName()
        {
            return SREAType.ToString();
        }

        private void CreateGroupHeader(ref XmlNode node, EDSParameterGroup edsParameterGroup)
        {
            var doc = node.OwnerDocument;
            if (doc != null)
            {
                var name = doc.CreateAttribute("id");
                name.Value = edsParameterGroup.GroupIndex.ToString();
                node.Attributes.Append(name);
                name = doc.CreateAttribute("uid");
                name.Value = "201";
                node.Attributes.Append(name);
                name = doc.CreateAttribute("name");
                // Group index 5 named Speed gives "Group 05: Speed"; d2 pads the index to at least
                // two digits.
                name.Value = $"Group {edsParameterGroup.GroupIndex:d2}: {edsParameterGroup.Name}";
                node.Attributes.Append(name);
                name = doc.CreateAttribute("display");
                name.Value = GetDisplayAttrValue(edsParameterGroup);
                node.Attributes.Append(name);
            }
        }

        private string GetDisplayAttrValue(EDSParameterGroup group)
        {
            // Indexes below 10, including negative ones, are marked "actual"; all higher indexes
            // are marked "parameter".
            if (group.GroupIndex < 10)
            {
                return "actual";
            }

            return "parameter";
        }

        private Dictionary<string, string> GetItems()
        {
            var items = new Dictionary<string, string>
            {
                { "%@name@%", DriveName },
                { "%@version@%", Version }
            };

            return items;
        }

        /// <summary>
        /// Replaces every occurrence of each placeholder key in the raw template text before it is
        /// parsed as XML.
        /// </summary>
        private string UpdateControllerTemplateAttributeData(string header)
        {
            var items = GetItems();
            var iniFile = new StringBuilder(header);
            foreach (var item in items)
            {
                var name = item.Key;
                var value = item.Value;
                iniFile.Replace(name, value);
            }

            return iniFile.ToString();
        }
    }
}
