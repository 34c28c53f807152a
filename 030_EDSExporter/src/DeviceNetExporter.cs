using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Text.RegularExpressions;

namespace EDSExporter
{
    /// <summary>
    ///     Exporter class to create EDS based on a template for the module FDNA-01
    /// </summary>
    public class DeviceNetExporter : IExporter
    {
        private const int FixedGroupCount = 30;

        /// <summary>
        ///     Exports the specified drive to an EDS file
        /// </summary>
        /// <param name="fileName">The filename.</param>
        /// <param name="groupList">The group structure to export</param>
        /// <param name="headerData">The header data.</param>
        public void Export(string fileName, List<EDSParameterGroup> groupList, EdsHeaderData headerData)
        {
            // Must run before the templates are filled so that empty Drive, Application and
            // Description are defaulted before they are substituted.
            CheckHeaderFields(headerData);

            //Read templates from file
            var headerTemplateFilename = "DeviceNetHeader.txt";
            var headerTemplate = TemplateFileReader.ReadTemplateFile(headerTemplateFilename);
            // The same template is read twice because the two outputs are built separately: the
            // EDI variant keeps everything, the build variant has its parameter block cut out.
            var headerTemplateFileBuild = TemplateFileReader.ReadTemplateFile(headerTemplateFilename);

            //Populate the entire header data
            headerTemplate = headerData.FillHeaderData(headerTemplate);
            headerTemplateFileBuild = headerData.FillHeaderData(headerTemplateFileBuild);

            //Create the header for the files
            var ediHeader = new StringBuilder(headerTemplate);
            var buildHeader = new StringBuilder(headerTemplateFileBuild);

            //Get positions of tags in the template that will be replaced.
            var paramTag = "%@parameters@%";
            // This is a regex pattern, so the square brackets are escaped. The paramTag above
            // contains no regex metacharacters, so it works as both a regex and a literal.
            var groupTag = @"\[Groups\]";

            //Remove the parameter list from the template for the build file
            var parametersTagIndex = 0;
            var groupTagIndex = 0;
            if (Regex.IsMatch(headerTemplateFileBuild, paramTag))
            {
                // The index points just past the parameter tag. The removal below keeps the tag
                // itself, so the later Replace still finds it.
                parametersTagIndex = Regex.Match(headerTemplateFileBuild, paramTag).Index + paramTag.Length;
            }

            if (Regex.IsMatch(headerTemplateFileBuild, groupTag))
            {
                groupTagIndex = Regex.Match(headerTemplateFileBuild, groupTag).Index;
            }

            // The block is only cut when both tags are present and [Groups] follows the parameter
            // tag. Otherwise the build header keeps the full template text.
            if (parametersTagIndex > 0 && groupTagIndex > parametersTagIndex)
            {
                // Keeps one character after the tag and everything from [Groups] onward. Example:
                // tag ends at 100 and [Groups] is at 150, so 49 characters from 101 are removed.
                buildHeader.Remove(parametersTagIndex + 1, groupTagIndex - parametersTagIndex - 1);
            }

            //Create the parameter list for EDI and BUILD
            var totalParameterCount = CreateParameterSection(groupList, out var maxParamIndex);
            // The same parameter text goes into both headers. In the build header it lands in the
            // spot left after the block removal.
            ediHeader.Replace("%@parameters@%", totalParameterCount);
            buildHeader.Replace("%@parameters@%", totalParameterCount);

            //Create the group list for EDI and BUILD
            var groupDeclaration = CreateGroupSection(groupList, true);
            ediHeader.Replace("%@groups@%", groupDeclaration);
            var groupDeclarationEds = CreateGroupSection(groupList, false);
            buildHeader.Replace("%@groups@%", groupDeclarationEds);

            //Adjust the value of the fixed groups
            AdjustFixedGroupIndexes(ediHeader, maxParamIndex);

            //Set the parameter count inn EDI and ED files
            var totalParameterCountString = (maxParamIndex + FixedGroupCount - 1).ToString();
            var totalParameterCountStringBuild = (maxParamIndex - 1).ToString();
            ediHeader.Replace("%@totalparametercount@%", totalParameterCountString);
            buildHeader.Replace("%@totalparametercount@%", totalParameterCountStringBuild);

            //Replace Producttype depending on drive type.
            var shortDriveType = "";

            // Drive names shorter than two characters fall through to the AC branch.
            if (headerData.Drive.Length >= 2)
            {
                shortDriveType = headerData.Drive.Substring(0, 2);
            }

            if (shortDriveType == "DC")
            {
                ediHeader.Replace("%@producttype@%", "19");
                ediHeader.Replace("%@producttypestr@%", "DC Drive");
                buildHeader.Replace("%@producttypestr@%", "DC Drive");
            }
            else
            {
                ediHeader.Replace("%@producttype@%", "2");
                ediHeader.Replace("%@producttypestr@%", "AC Drive");
                buildHeader.Replace("%@producttypestr@%", "AC Drive");
            }

            // The build header always gets product type 100, whatever the drive type.
            buildHeader.Replace("%@producttype@%", "100");

            //Create the filenames and save the files.
            var optionRevRegEx = GetOptionName() + "_\\d*.\\d*_";
            var fileRevRegEx = "_filerev";
            var fileEndingRegEx = ".EDS";
            var deviceNetFileName = fileName;
            var buildFileName = fileName;
            // Checked in order: the option version, then "_filerev", then the ".EDS" ending. Only
            // the first rule that matches is applied.
            if (Regex.IsMatch(fileName, optionRevRegEx))
            {
                /*Filename + option version
                 * ie. ACS355_RefAppXY_FDNA01_2.11.EDS
                 */
                var match = Regex.Match(fileName, optionRevRegEx);
                var ediReplaceString = match.Value + "DRAVEVIO_Drives_";
                var buildReplaceString = match.Value + "ODVA_";
                deviceNetFileName = Regex.Replace(deviceNetFileName, optionRevRegEx, ediReplaceString);
                buildFileName = Regex.Replace(buildFileName, optionRevRegEx, buildReplaceString);
            }
            else if (Regex.IsMatch(fileName, fileRevRegEx))
            {
                /*Filname + filerev
                 * ie. ACS355_RefAppXY_FDNA01_filerev3.5.EDS
                 */
                var match = Regex.Match(fileName, fileRevRegEx);
                var ediReplaceString = "DRAVEVIO_Drives_" + match.Value;
                var buildReplaceString = "ODVA_" + match.Value;
                deviceNetFileName = Regex.Replace(deviceNetFileName, fileRevRegEx, ediReplaceString);
                buildFileName = Regex.Replace(buildFileName, fileRevRegEx, buildReplaceString);
            }
            else
            {
                /*Filename only
                 * ie. ACS355_RefAppXY_FDNA01.EDS
                 */
                var match = Regex.Match(fileName, fileEndingRegEx);
                var ediReplaceString = "DRAVEVIO_Drives_" + match.Value;
                var buildReplaceString = "ODVA_" + match.Value;
                deviceNetFileName = Regex.Replace(deviceNetFileName, fileEndingRegEx, ediReplaceString);
                buildFileName = Regex.Replace(buildFileName, fileEndingRegEx, buildReplaceString);
            }

            // Note the crossing: the build header goes to the name with the DRAVEVIO_Drives_
            // marker and the EDI header goes to the ODVA_ name.
            using (var buildWriter = new StreamWriter(deviceNetFileName))
            {
                buildWriter.Write(buildHeader);
            }

            using (var devicenetWriter = new StreamWriter(buildFileName))
            {
                devicenetWriter.Write(ediHeader);
            }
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
        /// <returns>FDNA-01</returns>
        public string GetDeviceName()
        {
            return "FDNA-01";
        }

        /// <summary>
        ///     Returns the fileextension without leading dot
        /// </summary>
        /// <returns>Returns the fileextension without dot</returns>
        public string GetFileExtension()
        {
            return "EDS";
        }

        /// <summary>
        ///     Gets a generic name of option.
        /// </summary>
        /// <returns>FDNA01</returns>
        public string GetOptionName()
        {
            return "FDNA01";
        }

        /// <summary>
        ///     Adjusts the fixed group indexes depending on the currentindex.
        /// </summary>
        /// <param name="sb">The StringBuilder</param>
        /// <param name="currentIndex">Start of the last parameter.</param>
        private void AdjustFixedGroupIndexes(StringBuilder sb, int currentIndex)
        {
            for (var i = 1; i <= FixedGroupCount; i++)
            {
                var searchStr = string.Format("%@paramindex {0}@%", i);
                var destStr = currentIndex.ToString();
                sb.Replace(searchStr, destStr);
                ++currentIndex;
            }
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
                headerData.Description = string.Format("EDS file for FDNA01 and {0} {1}", headerData.Drive,
                    headerData.Application);
            }
        }

        /// <summary>
        ///     Creates a grouplisting based on the parameter list.
        /// </summary>
        /// <param name="groupList">The group list.</param>
        /// <param name="bFixedGroup">if set to <c>true</c> [b fixed group].</param>
        /// <returns>A string containing a DeviceNet defintion of groups.</returns>
        private string CreateGroupSection(List<EDSParameterGroup> groupList, bool bFixedGroup)
        {
            var result = new StringBuilder();
            var groupCount = 1;
            var paramCount = 1;
            foreach (var group in groupList)
            {
                // Empty groups are skipped, so group numbers stay contiguous.
                if (group.Parameters.Count > 0)
                {
                    result.AppendFormat("    Group{0} = \"{1} {2}\",{3}", groupCount++, group.GroupIndex, group.Name,
                        group.Parameters.Count);
                    for (var i = 0; i < group.Parameters.Count; i++)
                    {
                        result.AppendFormat(",{0}", paramCount++);
                    }

                    result.AppendLine(";");
                }
            }

            if (bFixedGroup)
            {
                result.AppendFormat("    Group{0} = \"{1}\",{2}", groupCount, "values", FixedGroupCount);
                for (var i = 0; i < FixedGroupCount; i++)
                {
                    result.AppendFormat(",{0}", paramCount++);
                }

                result.AppendLine(";");
            }

            return result.ToString();
        }

        /// <summary>
        ///     Creates the parameter section.
        /// </summary>
        /// <param name="groupList">The group list.</param>
        /// <param name="maxParamIndex">Returns the total number of parameters.</param>
        /// <returns>A string containing a DeviceNet defintion of parameters.</returns>
        private string CreateParameterSection(List<EDSParameterGroup> groupList, out int maxParamIndex)
        {
            var result = new StringBuilder();
            var objectIndex = 1;
            foreach (var group in groupList)
            {
                foreach (var param in group.Parameters)
                {
                    var parameterEntry = DeviceNetParameter.Export(param, group.GroupIndex, objectIndex);
                    result.Append(parameterEntry);
                    objectIndex++;
                }
            }

            maxParamIndex = objectIndex;
            return result.ToString();
        }
    }
}
