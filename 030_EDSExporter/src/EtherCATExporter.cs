/*
 * Writes an EtherCAT XML description for the FECA-01 option. It fills the EtherCATHeader.xml
 * template with header data, strips the nodes and attributes the header data flags, then appends
 * one DataType and one Object for each parameter group. Each group is numbered 0x4000 plus its
 * group index, and the DataType name, the Object Index and the Object Type all carry that number
 * so the entries match. The per-parameter SubItems and their bit sizes come from
 * EtherCATParameter. Both BitSize values for a group come from CalculateBitSize, so they agree.
 * For FECA-01, template entries for 6081, 6091, 6092, 6098 and 6099 are kept only for certain
 * drive and application pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace EDSExporter
{
    public class EtherCATExporter : IExporter
    {
        /// <summary>
        /// For example, group index 12 gives object 0x400C, which is written as "#x400C" with type
        /// "DT400C".
        /// </summary>
        private const int ObjectNumberingStart = 0x4000;

        /// <summary>
        /// The order matters. Defaults go into headerData, in place, before anything else, because
        /// DeviceName, the template fill and the later removal checks all read Drive and
        /// Application.
        /// </summary>
        public void Export(string fileName, List<EDSParameterGroup> groupList, EdsHeaderData headerData)
        {
            CheckHeaderFields(headerData);
            string headerXml = TemplateFileReader.ReadTemplateFile("EtherCATHeader.xml");            
            // For example, Option "FECA-01", Drive "ACS880" and Application "Speed" give "FECA-01
            // and ACS880 Speed".
            headerData.DeviceName = $"{headerData.Option} and {headerData.Drive} {headerData.Application ?? ""}".Trim();
            headerXml = headerData.FillHeaderData(headerXml);

            var doc = new XmlDocument();
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);

            // Nodes are collected first and removed afterwards, so the tree is not changed while
            // checkHeaderNodes walks it.
            var nodesToRemove = new List<XElement>();
            XElement root = XDocument.Parse(headerXml).Root;
            headerData.checkHeaderNodes(root, nodesToRemove);

            foreach (XElement nodeToRemove in nodesToRemove)
                nodeToRemove.Remove();

            foreach (XElement el in root.Descendants().Where(el => headerData.containsHeaderAttributes(el)))
                headerData.removeHeaderAttributes(el);

            // The filtered LINQ to XML tree is copied into the XmlDocument through a reader,
            // because the rest of the method builds nodes with the XmlDocument API.
            using (XmlReader xmlReader = new XDocument(root).CreateReader())
            {
                doc.Load(xmlReader);
            }

            XmlNode docNode = doc.DocumentElement;
            // Puts the UTF-8 declaration ahead of the root so the saved file starts with it.
            doc.InsertBefore(xmldecl, docNode);

            // Takes the first DataTypes element anywhere in the document. The template must
            // contain one for the filtering and appends below.
            XmlNode objects = doc.SelectSingleNode("//DataTypes");
            RemoveDataTypesSpecificToMotionAndPositionDrives(headerData, objects);

            var sb = new StringBuilder();

            foreach (EDSParameterGroup edsParameterGroup in groupList)
            {
                // The offset restarts at 16 in each group, because bits 0 to 15 are reserved for
                // the entry count, matching the 16 that CalculateBitSize adds. For example, an
                // Int32 followed by a UInt16 get offsets 16 and 48.
                int bitOffset = 16;
                sb.Length = 0;

                XmlNode child = doc.CreateNode(XmlNodeType.Element, "DataType", null);
                CreateGroupHeader(child, edsParameterGroup, ObjectNumberingStart, headerData.Use16BitFileName);

                foreach (EDSDriveParameter parameter in edsParameterGroup.Parameters)
                {
                    // Returns the SubItem and advances bitOffset by the parameter's bit size, so
                    // the next parameter follows directly after it.
                    XmlNode sub = EtherCATParameter.Export(doc,
                                                           edsParameterGroup.GroupIndex,
                                                           parameter,
                                                           ref bitOffset,
                                                           headerData.Use16BitFileName);
                    child.AppendChild(sub);
                }

                objects.AppendChild(child);
            }
            
            // Group objects are appended after the template's own Objects children, which are
            // first filtered for the drive.
            XmlNode values = doc.SelectSingleNode("//Objects");
            RemoveItemsSpecificToMotionAndPositionDrives(headerData, values);

            foreach (EDSParameterGroup edsParameterGroup in groupList)
            {
                XmlNode child = doc.CreateNode(XmlNodeType.Element, "Object", null);

                //ObjectNumberingStart + edsParameterGroup.GroupIndex = 0x4000 + indexnumber
                //This is done to avoid conflicting ethercat objects have same index as other EtherCAT parameters
                
                XmlNode index = doc.CreateNode(XmlNodeType.Element, "Index", null);
                index.InnerText = $"#x{ObjectNumberingStart + edsParameterGroup.GroupIndex:X4}";
                child.AppendChild(index);

                index = doc.CreateNode(XmlNodeType.Element, "Name", null);
                // The Name pairs the decimal group index with the group name, for example "12
                // Limits", while Index and Type use hex.
                index.InnerText = $"{edsParameterGroup.GroupIndex} {edsParameterGroup.Name}";
                child.AppendChild(index);

                //ObjectNumberingStart + edsParameterGroup.GroupIndex = 0x4000 + indexnumber
                //This is done to avoid conflicting ethercat objects have same index as other EtherCAT parameters

                index = doc.CreateNode(XmlNodeType.Element, "Type", null);
                // This must equal the DataType Name written by CreateGroupHeader so the object
                // refers to its own type.
                index.InnerText = $"DT{ObjectNumberingStart + edsParameterGroup.GroupIndex:X4}"; ;
                child.AppendChild(index);

                index = doc.CreateNode(XmlNodeType.Element, "BitSize", null);
                // Computed with the same rule as the DataType's BitSize, so the two values match.
                index.InnerText = $"{CalculateBitSize(edsParameterGroup, headerData.Use16BitFileName)}";
                child.AppendChild(index);

                // Every group object is flagged "ro" whatever its parameters' access is;
                // per-parameter access is set on the SubItems.
                XmlNode flags = doc.CreateNode(XmlNodeType.Element, "Flags", null);
                index = doc.CreateNode(XmlNodeType.Element, "Access", null);
                index.InnerText = "ro";
                flags.AppendChild(index);
                index = doc.CreateNode(XmlNodeType.Element, "Category", null);
                index.InnerText = "o";
                flags.AppendChild(index);
                child.AppendChild(flags);

                values.AppendChild(child);
            }

            // XmlDocument.Save replaces an existing file at this path.
            doc.Save(fileName);
        }

        /// <summary>
        /// Drops template DataTypes tied to motion or position drives, matched by their Name child.
        /// This happens only when Option equals FECA-01 in any case, and Option must be non-null
        /// because Equals is called on it.
        /// </summary>
        private static void RemoveDataTypesSpecificToMotionAndPositionDrives(EdsHeaderData headerData, XmlNode objects)
        {
            List<XmlNode> nodesToDelete = new List<XmlNode>();
            // For example, Drive "ACS880" and Application "Position" give "ACS880 Position", which
            // keeps DT6081, DT6091 and DT6092 but drops DT6098 and DT6099.
            var driveAndApplication = $"{headerData.Drive} {headerData.Application}";

            if (headerData.Option.Equals("FECA-01", StringComparison.OrdinalIgnoreCase))
            {
                for (int i = 0; i < objects.ChildNodes?.Count; i++)
                {
                    var child = objects.ChildNodes[i];
                    XmlNode nameNode = null;

                    // Finds the first child named Name. A DataType without one gives null, which
                    // matches no case, so that DataType is kept.
                    for (var j = 0; j < child.ChildNodes?.Count; j++)
                    {
                        if (child.ChildNodes[j]?.Name != "Name") continue;
                        nameNode = child.ChildNodes[j];
                        break;
                    }

                    var nameValue = nameNode?.InnerText;

                    switch (nameValue)
                    {
                        case "DT6081":
                        case "DT6091":
                        case "DT6092":
                            if (!driveAndApplication.Equals("ACSM1 Motion", StringComparison.OrdinalIgnoreCase) && !driveAndApplication.Equals("ACS880 Position", StringComparison.OrdinalIgnoreCase)) nodesToDelete.Add(child);
                            break;
                        case "DT6098":
                        case "DT6099":
                            if (!driveAndApplication.Equals("ACSM1 Motion", StringComparison.OrdinalIgnoreCase)) nodesToDelete.Add(child);
                            break;
                    }
                }

                // Removal waits until the scan ends, because removing from ChildNodes during the
                // indexed loop would shift later nodes and skip some of them.
                if (nodesToDelete.Any())
                {
                    foreach (var node in nodesToDelete)
                    {
                        objects.RemoveChild(node);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same filter to template Objects, matched by the text of the Index child such
        /// as "#x6081". The index set mirrors the DataType names above, so an object and its type
        /// are kept or dropped together.
        /// </summary>
        private static void RemoveItemsSpecificToMotionAndPositionDrives(EdsHeaderData headerData, XmlNode objects)
        {
            List<XmlNode> nodesToDelete = new List<XmlNode>();
            var driveAndApplication = $"{headerData.Drive} {headerData.Application}";

            if (headerData.Option.Equals("FECA-01", StringComparison.OrdinalIgnoreCase))
            {
                for (int i = 0; i < objects.ChildNodes?.Count; i++)
                {
                    var child = objects.ChildNodes[i];
                    XmlNode indexNode = null;

                    for (var j = 0; j < child.ChildNodes?.Count; j++)
                    {
                        if (child.ChildNodes[j]?.Name != "Index") continue;
                        indexNode = child.ChildNodes[j];
                        break;
                    }

                    var indexValue = indexNode?.InnerText;

                    switch (indexValue)
                    {
                        case "#x6081":
                        case "#x6091":
                        case "#x6092":
                            if (!driveAndApplication.Equals("ACSM1 Motion", StringComparison.OrdinalIgnoreCase) && !driveAndApplication.Equals("ACS880 Position", StringComparison.OrdinalIgnoreCase)) nodesToDelete.Add(child);
                            break;
                        case "#x6098":
                        case "#x6099":
                            if (!driveAndApplication.Equals("ACSM1 Motion", StringComparison.OrdinalIgnoreCase)) nodesToDelete.Add(child);
                            break;
                    }
                }

                if (nodesToDelete.Any())
                {
                    foreach (var node in nodesToDelete)
                    {
                        objects.RemoveChild(node);
                    }
                }
            }
        }
        
        /// <summary>
        /// The text depends only on drive; for example, "ACS880" gives "ACS880 with FECA-01".
        /// </summary>
        public string GetDescription(string drive, string optionVersionMajor)
        {
            return $"{drive} with {GetOptionName()}";
        }

        public string GetDeviceName() => "FECA-01";

        public string GetFileExtension()
        {
            return "xml";
        }

        public string GetOptionName()
        {
            return "FECA-01";
        }

        /// <summary>
        /// Adds up each parameter's bit size and then 16 for the entry count. For example, an Int32
        /// plus a UInt16 give 32 + 16 + 16 = 64, and an empty group gives 16.
        /// </summary>
        private int CalculateBitSize(EDSParameterGroup edsParameterGroup, bool use16BitDataTypes)
        {
            int totalSize = edsParameterGroup.Parameters.Sum(parameter => EtherCATParameter.BitSize(parameter, use16BitDataTypes));

            totalSize += 16; // For the number of Entries
            return totalSize;
        }

        /// <summary>
        /// Fills a blank or whitespace-only Drive and Application with defaults before Description
        /// is built from them. If all three were blank, the description reads "EDS file for FECA
        /// and ACS880 Speed".
        /// </summary>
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
                headerData.Description = $"EDS file for FECA and {headerData.Drive} {headerData.Application}";
            }
        }

        /// <summary>
        /// Starts a DataType with its name, its total bit size and subindex 0, which is the 8-bit
        /// USINT entry count at offset 0. The caller appends the parameter SubItems afterwards.
        /// </summary>
        private void CreateGroupHeader(XmlNode node, EDSParameterGroup edsParameterGroup, int baseIndex, bool use16bit)
        {
            int indexNumber = baseIndex + edsParameterGroup.GroupIndex;
            int totalBitSize = CalculateBitSize(edsParameterGroup, use16bit);

            XmlDocument doc = node.OwnerDocument;
            XmlNode child = doc.CreateNode(XmlNodeType.Element, "Name", null);
            // X4 pads the number to four hex digits; for example, 0x4000 + 5 gives "DT4005".
            child.InnerText = $"DT{indexNumber:X4}";
            node.AppendChild(child);

            child = doc.CreateNode(XmlNodeType.Element, "BitSize", null);
            child.InnerText = $"{totalBitSize}";
            node.AppendChild(child);

            XmlNode sub = doc.CreateNode(XmlNodeType.Element, "SubItem", null);
            child = doc.CreateNode(XmlNodeType.Element, "SubIdx", null);
            child.InnerText = "0";
            sub.AppendChild(child);
            child = doc.CreateNode(XmlNodeType.Element, "Name", null);
            child.InnerText = "Number of Entries";
            sub.AppendChild(child);
            child = doc.CreateNode(XmlNodeType.Element, "Type", null);
            child.InnerText = "USINT";
            sub.AppendChild(child);
            child = doc.CreateNode(XmlNodeType.Element, "BitSize", null);
            child.InnerText = "8";
            sub.AppendChild(child);
            child = doc.CreateNode(XmlNodeType.Element, "BitOffs", null);
            child.InnerText = "0";
            sub.AppendChild(child);
            node.AppendChild(sub);
        }
    }
}
