/*
 * Writes a CANopen EDS file: a header built from an XML description, or from a text template when
 * that file is absent, followed by one 0x4000-based object per non-empty parameter group, with one
 * sub-entry per parameter. Export drives the whole process. The header step leaves two markers,
 * %@supportedobjectcount@% and %@manufacturerobjects@%, which AddManufacturerObjectsToHeader fills
 * once the group objects are counted. FixedManufacturerObjectCount carries the number of
 * header-defined manufacturer objects into the numbering step, so it must be set before
 * GetManufacturerObjects runs. GetDescription also sets the values that GetDeviceName and
 * GetOptionName return later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Core.Lib;

using System.Xml.Linq;
using System.Text.RegularExpressions;
namespace EDSExporter
{
    /// <summary>
    /// An instance keeps state across calls: the manufacturer object count is reset at each Export,
    /// but deviceName and optionName keep whatever GetDescription last assigned.
    /// </summary>
    public class CANOpenExporter : IExporter
    {
        /// <summary>
        /// The group object (0x40xx) indexes start at this number and count up based on group index.
        /// So, group index 1 has the group object 0x4001, pg 2 has 0x4002, etc.
        /// </summary>
        private const int ObjectNumberingStart = 0x4000;

        /// <summary>
        /// Number of manufacturer objects that the header itself defines; group objects are
        /// numbered after these in the SupportedObjects list. It is set either by the newline count
        /// in Export or by ParseCANObjectList.
        /// </summary>
        private int FixedManufacturerObjectCount;

        public void Export(string fileName, List<EDSParameterGroup> groupList, EdsHeaderData headerData)
        {
            // StreamWriter creates or truncates the file at once, so an exception while reading
            // templates leaves the file empty.
            using (var writer = new StreamWriter(fileName))
            {
                // Set on the shared header object before any text is filled, as a 12-hour time
                // with an AM/PM designator.
                headerData.TimeFormatString = "hh:mmtt";

                // The field outlives Export, so without this reset a second export on the same
                // instance would number its group objects after the previous file's count.
                FixedManufacturerObjectCount = 0;

                // Defaults are filled in before the drive prefix is tested, so an empty Drive gets
                // the default name, which matches neither prefix below and selects the generic
                // template.
                CheckHeaderFields(headerData);

                string templateFile = "";

                // CheckHeaderFields only replaces an empty name; a short name falls through to the
                // generic template.
                if (headerData.Drive.StartsWith("HES880"))
                {
                    templateFile = "CANOpenHeader_HES880.txt";
                }
                else if (((headerData.Drive.StartsWith("ACS380")) && (string.IsNullOrWhiteSpace(headerData.ProductCode))))
                {
                    templateFile = "CANOpenHeader_ACS380.txt";
                }
                else
                {
                    templateFile = "CANOpenHeader.txt";
                }


                //Get our header data
                string headerLines = "";

                bool oldSchoolHeaderData = false;

                // The XML description wins whenever it exists. Only a missing file
                // (FileNotFoundException) falls back to the text template; malformed XML from
                // XDocument.Parse propagates as an exception.
                try
                {
                    string xmlHeaderData = TemplateFileReader.ReadTemplateFile("CANopenHeaderData.xml");
                    headerLines = ProcessHeaderData(xmlHeaderData, headerData);
                }
                catch (FileNotFoundException)
                {
                    //Fall back to the text template
                    headerLines = TemplateFileReader.ReadTemplateFile(templateFile);
                    // Marks that the manufacturer count must be recovered from the text template,
                    // because ParseCANObjectList did not run.
                    oldSchoolHeaderData = true;
                }
                // Placeholder filling applies to whichever text was produced; the two object
                // markers are replaced later.
                headerLines = headerData.FillHeaderData(headerLines);

                if (oldSchoolHeaderData)
                {
                    // 24 is the length of the count marker, so zIn is the first character after
                    // it; the lines between the two markers are the template's own manufacturer
                    // entries.
                    int zIn = headerLines.IndexOf(@"%@supportedobjectcount@%") + 24; //look after our supportedobjectcount
                    int zOut = headerLines.IndexOf(@"%@manufacturerobjects@%"); //and look before our manufacturerobjects

                    //count the number of new lines between them.
                    if ((zIn > 0) && (zOut > zIn))
                    {
                        for (int zSub = zIn; zSub < zOut; zSub++)
                        {
                            if (headerLines[zSub] == '\n')
                            {
                                FixedManufacturerObjectCount++;
                            }
                        }
                    }

                    // Counting from just after the count marker includes the line break that ends
                    // the marker's own line, so one is subtracted. Example: the marker line, two
                    // entry lines, then the manufacturerobjects marker give three newlines and a
                    // count of 2.
                    if (FixedManufacturerObjectCount > 0)
                    {
                        FixedManufacturerObjectCount--; // remove one too many new lines
                    }
                }
                //Total our objects
                int totalObjects = FixedManufacturerObjectCount;

                // Only groups with parameters become objects, matching the filters in
                // GetManufacturerObjects and in the writing loop below, so the count and the
                // listed entries agree.
                foreach (var grp in groupList)
                {
                    if (grp.Parameters.Count > 0)
                    {
                        totalObjects += 1;
                    }
                }
                // Numbering continues after the fixed objects: with 3 fixed objects and groups 1
                // and 5 non-empty, the entries are 4=0x4001 and 5=0x4005, and totalObjects is 5.
                var extraManObjects = GetManufacturerObjects(groupList, FixedManufacturerObjectCount + 1);

                headerLines = AddManufacturerObjectsToHeader(headerLines, extraManObjects, totalObjects);


                //write out the header
                writer.Write(headerLines);

                foreach (var group in groupList)
                {
                    if (group.Parameters.Count > 0)
                    {
                        // Group index 10 gives object 0x400A, written as [400A].
                        int mainXObjectIndex = ObjectNumberingStart + group.GroupIndex;

                        writer.WriteLine(CreateComment(group));

                        string objectIndex = String.Format("[{0:X4}]", mainXObjectIndex);
                        writer.WriteLine(objectIndex);

                        // The SubNumber line comes first, then the Sub0 count entry, then one
                        // sub-object per parameter.
                        writer.Write(CreateSubGroupEntry(group));
                        writer.Write(CreateNumberOfEntries(group, mainXObjectIndex));

                        foreach (var parameter in group.Parameters)
                        {
                            // The sub-index is the parameter's own Index in unpadded hex, so index
                            // 17 becomes [400ASub11]; the leading newline separates this entry
                            // from the previous one.
                            string parameterObjectIndex = string.Format("{0}[{1:X4}Sub{2:X}]", Environment.NewLine, mainXObjectIndex, parameter.Index);
                            writer.WriteLine(parameterObjectIndex);

                            // The 16-bit form is chosen once per file, not per parameter.
                            string exportFormat = headerData.Use16BitFileName
                                ? CANOpenParameter.Export16bit(parameter)
                                : CANOpenParameter.Export(parameter);

                            writer.Write(exportFormat);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Besides building the text, this assigns deviceName and optionName. Those values stay on
        /// the instance, so what GetDeviceName and GetOptionName return depends on whether this ran
        /// and for which drive.
        /// </summary>
        public string GetDescription(string drive, string optionVersionMajor)
        {
            if ((drive.StartsWith("ACS380")) && (string.IsNullOrWhiteSpace(optionVersionMajor)))
            {
                optionName = "CANopen";
                deviceName = "ACS380";
                return drive + " embedded CANopen";
            }
            // This branch sets only deviceName; optionName keeps its current value.
            if (drive.StartsWith("HES880"))
            {
                deviceName = "HES880";
                return drive;
            }
            else
            {
                // Uses the current optionName, which an earlier call for the embedded variant may
                // have changed.
                return drive + " with " + GetOptionName();
            }
        }

        public string GetDeviceName()
        {
            return deviceName;
        }

        private string deviceName = "FCAN-01";

        public string GetFileExtension()
        {
            return "EDS";
        }

        public string GetOptionName()
        {
            return optionName;
        }

        private string optionName = "FCAN01";

        /// <summary>
        /// Strip off leading and trailing whitespace of each line
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string trimLines(string str)
        {
            // Splitting on '\n' and trimming also strips '\r', so CRLF text comes out with bare
            // '\n' line ends and no indentation; blank lines remain as empty lines.
            return string.Join("\n", str.Split('\n').Select(l => l.Trim()));
        }


        private static string CreateComment(EDSParameterGroup edsParameterGroup)
        {
            var result = new StringBuilder();

            // The leading empty line separates the banner from the previous object's entries.
            result.AppendLine();
            result.AppendLine(";******************************************************");
            result.AppendFormat("; Drive Parameter Group {0} {1}", edsParameterGroup.GroupIndex, edsParameterGroup.Name)
                   .AppendLine();
            result.AppendLine(";******************************************************");

            return result.ToString();
        }

        /// <summary>
        /// Builds the Sub0 entry. HighLimit and DefaultValue come from the last parameter's Index,
        /// not from the count. Example: a last Index of 12 gives HighLimit=0xD and
        /// DefaultValue=0xC.
        /// </summary>
        private static string CreateNumberOfEntries(EDSParameterGroup edsParameterGroup, int objectIndex)
        {
            int count = edsParameterGroup.Parameters.Count;

            var result = new StringBuilder();
            result.AppendLine()
                  .AppendFormat("[{0:X4}Sub0]", objectIndex).AppendLine();
            result.AppendLine("ParameterName=Number Of Entries");
            result.AppendLine("ObjectType=0x007");
            result.AppendLine("DataType=0x005");
            result.AppendLine("LowLimit=0x002");

            // LastOrDefault returns null for an empty list, which takes the fallback that writes
            // HighLimit 0x1 and DefaultValue 0x0.
            if (edsParameterGroup.Parameters.LastOrDefault() != null)
            {
                result.AppendFormat("HighLimit=0x{0:X}", edsParameterGroup.Parameters.LastOrDefault().Index + 1)
                      .AppendLine();
                result.AppendFormat("DefaultValue=0x{0:X}", edsParameterGroup.Parameters.LastOrDefault().Index)
                      .AppendLine();
            }
            else
            {
                result.AppendFormat("HighLimit=0x{0:X}", 1)
                      .AppendLine();
                result.AppendFormat("DefaultValue=0x{0:X}", 0)
                      .AppendLine();
            }

            result.AppendLine("AccessType=RO");
            result.AppendLine("PDOMapping=0");

            return result.ToString();
        }

        private static string CreateSubGroupEntry(EDSParameterGroup edsParameterGroup)
        {
            var result = new StringBuilder();
            // SubNumber counts Sub0 as well, so 5 parameters give SubNumber=0x6.
            result.AppendFormat("SubNumber=0x{0:X}", edsParameterGroup.Parameters.Count + 1).AppendLine();
            result.AppendFormat("ParameterName=Group {0} {1}", edsParameterGroup.GroupIndex, edsParameterGroup.Name)
                  .AppendLine();
            result.AppendLine("ObjectType=0x009");

            return result.ToString();
        }



        /// <summary>
        /// Replaces every occurrence of both markers. If the header has neither, as with XML that
        /// has no ManufacturerObjects list, the text passes through unchanged.
        /// </summary>
        private string AddManufacturerObjectsToHeader(string header, string objects, int objectCount)
        {
            var sb = new StringBuilder(header);
            sb.Replace(@"%@supportedobjectcount@%", objectCount.ToString());
            sb.Replace(@"%@manufacturerobjects@%", objects);
            return sb.ToString();
        }

        /// <summary>
        /// Mutates the caller's object. Drive and Application get their defaults before Description
        /// is built from them, so an all-empty header yields a description naming the default drive
        /// and Speed.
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
                headerData.Description = string.Format("EDS file for FCAN-01 and {0} {1}",
                                                       headerData.Drive, headerData.Application);
            }
        }

        /// <summary>
        /// Writes one line per non-empty group with lowercase hex, e.g. startCount 4 and group 10
        /// give 4=0x400a. startCount is a local copy, so the caller's value is unchanged.
        /// </summary>
        private string GetManufacturerObjects(List<EDSParameterGroup> groupList, int startCount)
        {
            var result = new StringBuilder();

            foreach (var group in groupList)
            {
                if (group.Parameters.Count > 0)
                {
                    int objectIndex = ObjectNumberingStart + group.GroupIndex;
                    result.AppendFormat("{0}=0x{1:x4}", startCount++, objectIndex).AppendLine();
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Produces a SupportedObjects list numbered from 1, plus one "[index]" section per object
        /// holding its trimmed element text. For the manufacturer list the count stays a marker and
        /// the manufacturerobjects marker follows the entries, so group objects added later join
        /// the same list. Other lists get their final count in hex, e.g. 3 objects give 0x3.
        /// </summary>
        private string ParseCANObjectList(IEnumerable<XElement> objects, bool bManufacturer)
        {
            int count = 0;
            StringBuilder sbHeader = new StringBuilder();
            StringBuilder sbList = new StringBuilder();

            foreach (XElement obj in objects)
            {
                // An empty non-manufacturer list writes no SupportedObjects line, but the section
                // header has already been written by the caller.
                if(count == 0)
                {
                    sbHeader.AppendFormat("SupportedObjects=%count%").AppendLine();
                }
                count++;
                // Attribute returns null when "index" is missing, so such an element throws
                // NullReferenceException here; the attribute text is written after "0x" unchanged.
                sbHeader.AppendFormat("{0}=0x{1}", count, obj.Attribute("index").Value).AppendLine();

                sbList.AppendFormat("[{0}]", obj.Attribute("index").Value);
                sbList.Append(trimLines(obj.Value));
                sbList.AppendLine();
            }

            if (bManufacturer)
            {
                // The manufacturer list needs the count line and both markers even when empty,
                // because Export replaces them.
                if (count == 0)
                {
                    sbHeader.AppendLine("SupportedObjects=%count%");
                }
                sbHeader.Replace(@"%count%", @"%@supportedobjectcount@%");
                sbHeader.AppendLine("%@manufacturerobjects@%");
                // Overwrites the field so that Export's group numbering continues after these
                // entries.
                FixedManufacturerObjectCount = count;
            }
            else
            {
                sbHeader.Replace(@"%count%", string.Format("0x{0:X}", count));
            }
            sbHeader.AppendLine();
            sbHeader.Append(sbList);

            return sbHeader.ToString();
        }

        /// <summary>
        /// Appends every matching "direct" element first and then every "CANobjectList" element, so
        /// direct text always precedes the object lists whatever their order in the XML.
        /// attributeCheck filters both the top-level elements and each CANopenObject descendant.
        /// </summary>
        private string ProcessHeaderData(string xmlHeaderData, EdsHeaderData headerData)
        {
            StringBuilder header = new StringBuilder();
            var xmlHeaderDataRoot = XDocument.Parse(xmlHeaderData).Root;

            foreach (var direct in xmlHeaderDataRoot.Elements().Where(
                (XElement el) => ((string)el.Attribute("Type") == "direct") && (headerData.attributeCheck(el))))
            {
                header.Append(trimLines(direct.Value));
                header.AppendLine();
            }

            foreach (XElement objectList in xmlHeaderDataRoot.Elements().Where(
                (el) => (((string)el.Attribute("Type") == "CANobjectList") && (headerData.attributeCheck(el)))))
            {
                var objects = objectList.Descendants().Where(el => el.Name == "CANopenObject" && (headerData.attributeCheck(el)));
                // The element name becomes the section name, e.g. <ManufacturerObjects> gives
                // [ManufacturerObjects]; only that exact name gets the markers.
                header.AppendFormat("[{0}]", objectList.Name);
                header.AppendLine();
                if (objectList.Name == "ManufacturerObjects")
                {
                    header.Append(ParseCANObjectList(objects, true));
                }
                else
                {
                    header.Append(ParseCANObjectList(objects, false));
                }
            }
            return header.ToString();
        }
    }
}
