using System.Collections.Generic;
using System.Xml;

namespace EDSExporter
{
    /// <summary>
    ///     Exporter class to create an XDD based on a template for the module FEPL-02
    /// </summary>
    public class PowerLinkExporter : IExporter
    {
        private const int ObjectNumberingStart = 0x4000;
        private const string PowerLinkNamespace = "http://www.ethernet-powerlink.org";

        /// <summary>
        ///     Exports the specified drive to an XDD file
        /// </summary>
        /// <param name="fileName">The filename.</param>
        /// <param name="groupList">The group structure to export</param>
        /// <param name="headerData">The header data.</param>
        public void Export(string fileName, List<EDSParameterGroup> groupList, EdsHeaderData headerData)
        {
            CheckHeaderFields(headerData);

            //Read template from file and populate the header data
            var template = TemplateFileReader.ReadTemplateFile("PowerLinkTemplate.xml");
            // Set before FillHeaderData so that the PowerLink dates use this format. It stays set
            // on the shared header object afterwards.
            headerData.DateFormatString = "yyyy-MM-dd";
            template = headerData.FillHeaderData(template);

            var doc = new XmlDocument();
            doc.LoadXml(template);
            var namespaceManager = new XmlNamespaceManager(doc.NameTable);
            namespaceManager.AddNamespace("w", PowerLinkNamespace);
            // The template must define an ObjectList element in the PowerLink namespace, or
            // objectList is null and appending to it fails.
            var objectList = doc.SelectSingleNode("//w:ObjectList", namespaceManager);

            //One object per group with the parameters as subobjects
            foreach (var group in groupList)
            {
                // Empty groups still produce an Object, with subNumber 0.
                var groupNode = doc.CreateNode(XmlNodeType.Element, "Object", PowerLinkNamespace);
                // Object index is 0x4000 plus the group index. Example: group 12 gives 400C.
                AddGroupAttributes(groupNode, group, ObjectNumberingStart);
                foreach (var param in group.Parameters)
                {
                    var paramNode = PowerLinkParameter.Export(doc, group.GroupIndex, param, PowerLinkNamespace,
                        headerData.Use16BitFileName);
                    groupNode.AppendChild(paramNode);
                }

                objectList.AppendChild(groupNode);
            }

            doc.Save(fileName);
        }

        /// <summary>
        ///     Gets the regular description of the file exported if used against a specified drive and option version
        /// </summary>
        /// <param name="drive">The regular drive identification</param>
        /// <param name="optionVersionMajor">The major revision of the option</param>
        /// <returns>Regular Devicename in form of DriveType with OptionName</returns>
        public string GetDescription(string drive, string optionVersionMajor)
        {
            return drive + " with " + GetOptionName();
        }

        /// <summary>
        ///     Gets the name of the device.
        /// </summary>
        /// <returns>FEPL-02</returns>
        public string GetDeviceName()
        {
            return "FEPL-02";
        }

        /// <summary>
        ///     Returns the fileextension without leading dot
        /// </summary>
        /// <returns>Returns the fileextension without dot</returns>
        public string GetFileExtension()
        {
            return "xdd";
        }

        /// <summary>
        ///     Gets a generic name of option.
        /// </summary>
        /// <returns>FEPL-02</returns>
        public string GetOptionName()
        {
            return "FEPL-02";
        }

        /// <summary>
        ///     Adds the attributes of a group object to the node.
        /// </summary>
        /// <param name="node">The object node.</param>
        /// <param name="edsParameterGroup">The parameter group.</param>
        /// <param name="baseIndex">The index the object numbering starts at.</param>
        private void AddGroupAttributes(XmlNode node, EDSParameterGroup edsParameterGroup, int baseIndex)
        {
            var index = string.Format("{0:X4}", baseIndex + edsParameterGroup.GroupIndex);
            var name = string.Format("{0} {1}", edsParameterGroup.GroupIndex,
                edsParameterGroup.Name.Replace('&', ' '));
            name = name.Replace(' ', '_');

            var attr = node.OwnerDocument.CreateAttribute("index");
            attr.Value = index;
            node.Attributes.Append(attr);
            attr = node.OwnerDocument.CreateAttribute("name");
            attr.Value = name;
            node.Attributes.Append(attr);
            attr = node.OwnerDocument.CreateAttribute("objectType");
            attr.Value = "9";
            node.Attributes.Append(attr);
            attr = node.OwnerDocument.CreateAttribute("subNumber");
            attr.Value = edsParameterGroup.Parameters.Count.ToString();
            node.Attributes.Append(attr);
        }

        /// <summary>
        ///     Checks the header fields and populates empty fields.
        /// </summary>
        /// <param name="headerData">The header data.</param>
        private void CheckHeaderFields(EdsHeaderData headerData)
        {
            if (string.IsNullOrWhiteSpace(headerData.Drive))
            {
                headerData.Drive = "ACS880";
            }

            if (string.IsNullOrWhiteSpace(headerData.Application))
            {
                headerData.Application = "Speed";
            }

            if (string.IsNullOrWhiteSpace(headerData.Description))
            {
                headerData.Description = string.Format("EDS file for FEPL and {0} {1}", headerData.Drive,
                    headerData.Application);
            }
        }
    }
}
