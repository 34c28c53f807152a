/*
 * Writes two ControlNet EDS files from one template. Both get the same parameter list, group list
 * and fixed-parameter indexes, but they differ in product type and file name. The parameter
 * section is built first because the next free index it returns numbers the four fixed parameters
 * and the total count. The group section numbers parameters in the same order, so its references
 * match. The two file names are derived from the target name by inserting one of two tags.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace EDSExporter
{
    public class ControlNetExporter : IExporter
    {
        private const int FixedParameterCount = 4;

        public void Export(string fileName, List<EDSParameterGroup> groupList, EdsHeaderData headerData)
        {
            // Defaults are applied before the drive name is tested below, so an empty Drive falls
            // into the AC branch.
            CheckHeaderFields(headerData);

            int currentIndex;

            string headerLines = TemplateFileReader.ReadTemplateFile("ControlNetHeader.txt");

            // Read a second time so each builder starts from its own unfilled text.
            string headerLines2 = TemplateFileReader.ReadTemplateFile("ControlNetHeader.txt");


            headerLines = headerData.FillHeaderData(headerLines);
            headerLines2 = headerData.FillHeaderData(headerLines2);

            var headerBuilder = new StringBuilder(headerLines);
            var headerBuilder2 = new StringBuilder(headerLines2);


            string parameters = CreateParameterSection(groupList, out currentIndex);

            headerBuilder.Replace("%@parameters@%", parameters);
            headerBuilder2.Replace("%@parameters@%", parameters);

            string groups = CreateGroupSection(groupList);
            headerBuilder.Replace("%@groups@%", groups);
            headerBuilder2.Replace("%@groups@%", groups);

            // Both builders get the same starting index; AdjustFixedParameterIndexes receives it
            // by value, so the first call does not shift the second.
            AdjustFixedParameterIndexes(headerBuilder, currentIndex);
            AdjustFixedParameterIndexes(headerBuilder2, currentIndex);

            // currentIndex is already one past the last exported parameter. With 10 parameters it
            // is 11, the fixed parameters take 11 to 14, and the total is 14.
            string totalParametercount = ((currentIndex + FixedParameterCount) - 1).ToString();
            headerBuilder.Replace("%@totalparametercount@%", totalParametercount);
            headerBuilder2.Replace("%@totalparametercount@%", totalParametercount);

            //Update the Firmware name in the drive after import to device library. New Format "DC_880_3.11.0"
            string devicetype = "";
            // Names shorter than two characters skip the prefix test and get the AC values.
            if(headerData.Drive.Length >= 2)
                devicetype = headerData.Drive.Substring(0, 2);
            if (devicetype == "DC")
            {
                headerBuilder.Replace("%@producttype@%", 0x13.ToString()); // DC = 0x13= 19
                headerBuilder.Replace("%@producttypestr@%", "DC Drive"); // DC = 0x13= 19
                headerBuilder2.Replace("%@producttypestr@%", "DC Drive"); // DC = 0x13= 19
            }
            else
            {
                headerBuilder.Replace("%@producttype@%", 0x2.ToString()); // AC = 0x2
                headerBuilder.Replace("%@producttypestr@%", "AC Drive"); // AC = 0x2
                headerBuilder2.Replace("%@producttypestr@%", "AC Drive"); // AC = 0x2
            }

            // Runs after both branches, so the firmware-import copy always gets product type 100,
            // while the distributed copy gets 19 or 2.
            headerBuilder2.Replace("%@producttype@%", 0x64.ToString());

            // Matches the option name, an underscore, digits, any single character, digits and an
            // underscore; the unescaped '.' accepts any character, not only a dot.
            string pattern = this.GetOptionName() + "_\\d*.\\d*_";
            string patternMat = "_filerev";
            string patternRes = ".EDS";

            // what you should keep in firmware import
            string nameInFW = fileName;
            // what you will distribute
            string nameInEDS5 = fileName;

            // Regex.Replace rewrites every match in the name, not just the first.
            if (Regex.IsMatch(fileName, pattern))
            {
                // pick the match for the pattern, like "FCNA01_6.87_"
                Match m = Regex.Match(fileName, pattern);
                // new filename for Firmware binary, maybe "FCNA01_6.87_DRAVEVIO_Drives_"
                string newFW = m.Value + "DRAVEVIO_Drives_";
                // new filename for EDS File "FCNA01-6.87_ODVA_"
                string newEDS = m.Value + "ODVA_";
                // we change the names now
                nameInFW = Regex.Replace(nameInFW, pattern, newFW);
                nameInEDS5 = Regex.Replace(nameInEDS5, pattern, newEDS);
            }
            else if (Regex.IsMatch(fileName, patternMat))
            {
                // pick the match for the pattern, like "_filerev"
                Match m = Regex.Match(fileName, patternMat);
                // new filename for Firmware binary, maybe "DRAVEVIO_Drives_" + "_filerev"
                string newFW = "DRAVEVIO_Drives_" + m.Value;
                // new filename for EDS File "ODVA_" + "_filerev"
                string newEDS = "ODVA_" + m.Value;
                // we change the names now
                nameInFW = Regex.Replace(nameInFW, patternMat, newFW);
                nameInEDS5 = Regex.Replace(nameInEDS5, patternMat, newEDS);
            }
            else
            {
                // some other possibilities
                // pick the match for the ending, like '.EDS'
                Match m = Regex.Match(fileName, patternRes);
                // new filename for Firmware binary, maybe "FCNA01_" + "DRAVEVIO_Drives_.EDS"
                string newFW = "DRAVEVIO_Drives_" + m.Value;
                // new filename for EDS File "FCNA01-" + "ODVA_.EDS"
                string newEDS = "ODVA_" + m.Value;
                // we change the names now
                nameInFW = Regex.Replace(nameInFW, patternRes, newFW);
                nameInEDS5 = Regex.Replace(nameInEDS5, patternRes, newEDS);
            }

            // The firmware-import name gets headerBuilder2; the distributed name gets
            // headerBuilder.
            using (var writer1 = new StreamWriter(nameInFW))
            {
                writer1.Write(headerBuilder2);
            }

            using (var writer2 = new StreamWriter(nameInEDS5))
            {
                writer2.Write(headerBuilder);
            }
        }

        public string GetDescription(string drive, string optionVersionMajor)
        {
            return drive + " with " + GetOptionName();
        }

        public string GetDeviceName()
        {
            return "FCNA-01";
        }

        public string GetFileExtension()
        {
            return "EDS";
        }

        public string GetOptionName()
        {
            return "FCNA01";
        }

        /// <summary>
        /// Replaces markers 1 to 4 with consecutive indexes starting at currentIndex, e.g. 11, 12,
        /// 13 and 14; the increments stay local.
        /// </summary>
        private void AdjustFixedParameterIndexes(StringBuilder sb, int currentIndex)
        {
            for (int i = 1; i <= FixedParameterCount; ++i)
            {
                string key = string.Format("%@paramindex {0}@%", i);
                string replace = currentIndex.ToString();

                sb.Replace(key, replace);

                ++currentIndex;
            }
        }

        /// <summary>
        /// Same default rules as the CANopen exporter, with a different description text.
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
                headerData.Description = string.Format("EDS file for FCNA and {0} {1}", headerData.Drive,
                                                       headerData.Application);
            }
        }

        /// <summary>
        /// Lists every group, including empty ones, which get a count of 0 and no references.
        /// parameterCount runs on across groups so it matches the Param numbers. Example: groups
        /// with 2 and 3 parameters end in ",2,1,2;" and ",3,3,4,5;".
        /// </summary>
        private string CreateGroupSection(List<EDSParameterGroup> groupList)
        {
            var result = new StringBuilder();

            int groupCount = 1;
            int parameterCount = 1;

            foreach (var group in groupList)
            {
                result.AppendFormat("    Group{0} = \"{1} {2}\",{3}", groupCount++, group.GroupIndex, group.Name,
                                    group.Parameters.Count);

                for (int i = 0; i < group.Parameters.Count; ++i)
                {
                    result.AppendFormat(",{0}", parameterCount++);
                }
                result.AppendLine(";");
            }

            return result.ToString();
        }

        /// <summary>
        /// maxParamIndex is one past the last number used: no parameters give 1, and 10 parameters
        /// give 11.
        /// </summary>
        private string CreateParameterSection(List<EDSParameterGroup> groupList, out int maxParamIndex)
        {
            var result = new StringBuilder();

            int currentIndex = 1;


            foreach (var group in groupList)
            {
                foreach (var parameter in group.Parameters)
                {
                    // Each call receives the group index and the running index; the running index
                    // advances once per parameter across all groups.
                    string param = DeviceNetParameter.Export(parameter, group.GroupIndex, currentIndex);
                    result.Append(param);

                    ++currentIndex;
                }
            }

            maxParamIndex = currentIndex;

            return result.ToString();
        }
    }
}
