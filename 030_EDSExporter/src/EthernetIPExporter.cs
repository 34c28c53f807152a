/*
 * Writes four EtherNet/IP EDS text files from one parameter list: DRAVEVIO and ODVA variants, each
 * built from FENA11 and FENA21 templates. Export stores the header data and builds the parameter
 * and group sections into fields. Each Read method then fills its template and inserts those
 * sections, the fixed-parameter numbers and the product type, plus the DLR section for FENA21.
 * SaveFiles derives four file names from the given path and writes each builder. Path checks and
 * name building go through the IFileSystem field.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Text;
using System.Text.RegularExpressions;

namespace EDSExporter
{
    public class EthernetIPExporter : IExporter
    {
        /// <summary>
        /// Used for both the DC and the AC product type in the DRAVEVIO templates, so only the type
        /// string differs there.
        /// </summary>
        private const string DravevioProductTypeId = "100";
        private const string FileExtension = "EDS";
        /// <summary>
        /// The number of fixed parameters in each template kind; they are numbered after the
        /// exported ones in UpdateParameters.
        /// </summary>
        private const int FixedParameterCountDRAVEVIO = 35;
        private const int FixedParameterCountODVA = 27;
        private const string OptionName = "FENA";

        /// <summary>
        /// Shared state set by Export and read by the template methods: the header data, the built
        /// sections and the next free parameter number.
        /// </summary>
        private EdsHeaderData edsHeaderData;
        private IFileSystem fileSystem;
        private string groups = string.Empty;
        /// <summary>
        /// One past the last exported parameter number; for example, it is 11 after 10 parameters.
        /// </summary>
        private int paramIndex;
        private string parameters = string.Empty;
        /// <summary>
        /// Matches "FENA_", digits, any one character, digits and "_", for example "FENA_1.2_".
        /// </summary>
        private Regex pattern1 = new Regex(@"FENA_\d*.\d*_", RegexOptions.Compiled);
        private Regex pattern2 = new Regex(@"_filerev", RegexOptions.Compiled);
        /// <summary>
        /// Matches a trailing ".EDS" in any case.
        /// </summary>
        private Regex pattern3 = new Regex(@"(?i)\.EDS$", RegexOptions.Compiled);

        /// <summary>
        /// Uses the real file system and empty header data. The protected internal constructor lets
        /// both be supplied instead.
        /// </summary>
        public EthernetIPExporter() : this(new FileSystem(), new EdsHeaderData())
        {
        }

        protected internal EthernetIPExporter(IFileSystem fileSystem, EdsHeaderData edsHeaderData)
        {
            this.fileSystem = fileSystem;
            this.edsHeaderData = edsHeaderData;
        }

        public void Export(string fileName, List<EDSParameterGroup> groupList, EdsHeaderData headerData)
        {
            // Null or empty inputs, or a path whose directory does not exist, end the export
            // without writing any file.
            if (string.IsNullOrEmpty(fileName) || groupList == null || headerData == null)    return;

            if (!IsFileNameCorrect(fileName))   return;

            // Replaces the stored header data. CheckHeaderFields then fills blank fields in this
            // same object, so the caller's object gets the defaults.
            edsHeaderData = headerData;
            CheckHeaderFields();

            // The sections must be built before the Read calls, which insert the parameters,
            // groups and paramIndex fields into each template.
            parameters = CreateParameterSection(groupList, out paramIndex);
            groups = CreateGroupSection(groupList);

            // All four templates are filled before any file is written.
            SaveFiles(fileName,
                      ReadDravevioFena11(),
                      ReadOdvaFena11(),
                      ReadDravevioFena21(),
                      ReadOdvaFena21());
        }

        public string GetDescription(string drive, string optionVersionMajor)
        {
            return $"{drive} with {GetOptionName()}";
        }

        public string GetDeviceName()
        {
            return OptionName;
        }

        public string GetFileExtension()
        {
            return FileExtension;
        }

        public string GetOptionName()
        {
            return OptionName;
        }

        /// <summary>
        /// Inserts the DLR text for option versions 3.16 and up, with an unparsable part counting
        /// as 0. For example, 3.15 or 2.20 clear the placeholder, while 3.16 or 4.0 fill it. "3.9"
        /// has minor 9, which is below 16, so it is cleared.
        /// </summary>
        protected internal void AddDlrSectionWhenFena21(StringBuilder template, string fileHeaderDlr)
        {
            if (template == null)   return;

            if (!Int16.TryParse(edsHeaderData.OptionVersionMajor, out Int16 versionMajor))
                versionMajor = 0;

            if (!Int16.TryParse(edsHeaderData.OptionVersionMinor, out Int16 versionMinor))
                versionMinor = 0;

            if (versionMajor > 3 || (versionMajor == 3 && versionMinor >= 16))
                template.Replace("%@DLR@%", fileHeaderDlr);
            else
                template.Replace("%@DLR@%", "");
        }

        /// <summary>
        /// The FENA-21 names also have "FENA" replaced by "FENA21"; e.g. "FENA_1.2_x.EDS" becomes
        /// "FENA21_1.2_DRAVEVIO_Drives_x.EDS".
        /// </summary>
        protected internal string PrepareDravevioFena21FileToSave(string path)
        {
            return PrepareFileToSave(path, fileName =>
           {
               if (!fileName.EndsWith(FileExtension, StringComparison.OrdinalIgnoreCase))
                   fileName += ".EDS";
               if (pattern1.IsMatch(fileName))
               {
                   fileName = ReplaceByPattern(fileName, pattern1, string.Empty, "DRAVEVIO_Drives_");
                   fileName = ReplaceForFENA_ODVA_21(fileName);
               }
               else if (pattern2.IsMatch(fileName))
               {
                   fileName = ReplaceByPattern(fileName, pattern2, "FENAABB_Drives_");
                   fileName = ReplaceForFENA_ODVA_21(fileName);
               }
               else
               {
                   // Here the suffix goes just before the extension; e.g. "x.eds" becomes
                   // "x_FENA21DRAVEVIO_Drives_.eds", keeping the original extension case.
                   fileName = ReplaceByPattern(fileName, pattern3, "_FENA21DRAVEVIO_Drives_");
               }
               return fileName;
           });
        }

        /// <summary>
        /// For example, "FENA_1.2_x.EDS" becomes "FENA_1.2_DRAVEVIO_Drives_x.EDS", "x_filerev.EDS"
        /// becomes "xFENAABB_Drives__filerev.EDS", and "x.eds" becomes "x_FENAABB_Drives_.eds".
        /// </summary>
        protected internal string PrepareDravevioFenaFileToSave(string path)
        {
            return PrepareFileToSave(path, fileName =>
           {
               // A name that does not end in EDS, in any case, gets ".EDS" added, so "x" becomes
               // "x.EDS" and pattern3 can match it.
               if (!fileName.EndsWith(FileExtension, StringComparison.OrdinalIgnoreCase))
                   fileName += ".EDS";
               if (pattern1.IsMatch(fileName))
               {
                   fileName = ReplaceByPattern(fileName, pattern1, string.Empty, "DRAVEVIO_Drives_");
               }
               else if (pattern2.IsMatch(fileName))
               {
                   fileName = ReplaceByPattern(fileName, pattern2, "FENAABB_Drives_");
               }
               else
               {
                   fileName = ReplaceByPattern(fileName, pattern3, "_FENAABB_Drives_");
               }
               return fileName;
           });
        }

        /// <summary>
        /// Works like the DRAVEVIO FENA21 method but with ODVA text. For example, "FENA_1.2_x.EDS"
        /// becomes "FENA21_1.2_ODVA_x.EDS", and "x_filerev.EDS" becomes "xFENA21ODVA__filerev.EDS".
        /// </summary>
        protected internal string PrepareOdvaFena21FileToSave(string path)
        {
            return PrepareFileToSave(path, fileName =>
            {
                if (!fileName.EndsWith(FileExtension, StringComparison.OrdinalIgnoreCase))
                    fileName += ".EDS";
                if (pattern1.IsMatch(fileName))
                {
                    fileName = ReplaceByPattern(fileName, pattern1, string.Empty, "ODVA_");
                    fileName = ReplaceForFENA_ODVA_21(fileName);
                }
                else if (pattern2.IsMatch(fileName))
                {
                    fileName = ReplaceByPattern(fileName, pattern2, "FENAODVA_");
                    fileName = ReplaceForFENA_ODVA_21(fileName);
                }
                else
                {
                    fileName = ReplaceByPattern(fileName, pattern3, "_FENA21ODVA_");
                }
                return fileName;
            });
        }

        /// <summary>
        /// For example, "x_filerev.EDS" becomes "xFENAODVA__filerev.EDS" and "x.EDS" becomes
        /// "x_FENAODVA_.EDS".
        /// </summary>
        protected internal string PrepareOdvaFenaFileToSave(string path)
        {
            return PrepareFileToSave(path, fileName =>
            {
                if (!fileName.EndsWith(FileExtension, StringComparison.OrdinalIgnoreCase))
                    fileName += ".EDS";
                if (pattern1.IsMatch(fileName))
                {
                    fileName = ReplaceByPattern(fileName, pattern1, string.Empty, "ODVA_");
                }
                else if (pattern2.IsMatch(fileName))
                {
                    fileName = ReplaceByPattern(fileName, pattern2, "FENAODVA_");
                }
                else
                {
                    fileName = ReplaceByPattern(fileName, pattern3, "_FENAODVA_");
                }
                return fileName;
            });
        }

        /// <summary>
        /// Fixed parameters are numbered after the exported ones. For example, with 10 exported
        /// parameters paramIndex is 11, DRAVEVIO's 35 fixed parameters get 11 to 45, and the total
        /// is 11 + 35 - 1 = 45.
        /// </summary>
        protected internal void UpdateParameters(StringBuilder template, int fixedParameterCount)
        {
            if (template == null)   return;

            template.Replace("%@parameters@%", parameters);
            template.Replace("%@groups@%", groups);
            AdjustFixedGroupIndexes(template, paramIndex, fixedParameterCount);            
            string paramCount = (paramIndex + fixedParameterCount - 1).ToString();
            template.Replace("%@totalparametercount@%", paramCount);
        }

        /// <summary>
        /// Uses the DC values when Drive starts with "DC", case-sensitive, and the AC values
        /// otherwise, including when Drive is one character long. Drive must be non-null, which
        /// CheckHeaderFields ensures on the Export path.
        /// </summary>
        protected internal void UpdateProductType(StringBuilder template, string dcProductType, string acProductType)
        {
            if (template == null)   return;
            
            string driveType = "";
            if (edsHeaderData.Drive.Length >= 2)
            {
                driveType = edsHeaderData.Drive.Substring(0, 2);
            }
            
            if (driveType == "DC")
            {
                template.Replace("%@producttype@%", dcProductType);
                template.Replace("%@producttypestr@%", "DC Drive");
            }
            else
            {
                template.Replace("%@producttype@%", acProductType);
                template.Replace("%@producttypestr@%", "AC Drive");
            }
        }
        
        /// <summary>
        /// Replaces every match with the prefix, the first match's text and the postfix. For
        /// example, "x_filerev.EDS" with prefix "FENAABB_Drives_" gives
        /// "xFENAABB_Drives__filerev.EDS". With no match, the name is returned unchanged.
        /// </summary>
        private static string ReplaceByPattern(string fileName, Regex pattern, string prefix, string postfix = null)
        {
            string part = pattern.Match(fileName).Value;
            string replacement = prefix + part + postfix;
            return pattern.Replace(fileName, replacement);
        }

        /// <summary>
        /// Replaces every "FENA", including one inside a prefix just added; for example,
        /// "FENAODVA_" becomes "FENA21ODVA_".
        /// </summary>
        private static string ReplaceForFENA_ODVA_21(string fileName)
        {
            return Regex.Replace(fileName, OptionName, "FENA21");
        }

        private void AdjustFixedGroupIndexes(StringBuilder sb, int currentIndex, int count)
        {
            for (int i = 1; i <= count; i++)
            {
                string pattern = $"%@paramindex {i}@%";
                string replacementString = currentIndex.ToString();
                sb.Replace(pattern, replacementString);
                currentIndex++;
            }
        }

        /// <summary>
        /// Only null or empty counts as blank here, so a Drive made only of whitespace is kept.
        /// </summary>
        private void CheckHeaderFields()
        {
            if (string.IsNullOrEmpty(edsHeaderData.Drive))
            {
                edsHeaderData.Drive = "ACS880";
            }

            if (string.IsNullOrEmpty(edsHeaderData.Application))
            {
                edsHeaderData.Application = "Speed";
            }

            if (string.IsNullOrEmpty(edsHeaderData.Description))
            {
                edsHeaderData.Description = $"EDS file for FENA and {edsHeaderData.Drive} {edsHeaderData.Application}";
            }
        }

        /// <summary>
        /// Each line gives a group's number, its index and name, its parameter count and the
        /// numbers of its parameters. Numbering continues across groups in the same order as
        /// CreateParameterSection; for example, groups of 2 and 3 parameters end in ",2,1,2;" and
        /// ",3,3,4,5;".
        /// </summary>
        private string CreateGroupSection(List<EDSParameterGroup> groupList)
        {
            StringBuilder stringBuilder = new StringBuilder();

            int indexCounter = 1;
            int paramCounter = 1;
            foreach (EDSParameterGroup edsParameterGroup in groupList)
            {
                stringBuilder.AppendFormat("    Group{0} = \"{1} {2}\",{3}",
                    indexCounter++,
                    edsParameterGroup.GroupIndex,
                    edsParameterGroup.Name,
                    edsParameterGroup.Parameters.Count);
                for (int pCounter = 0; pCounter < edsParameterGroup.Parameters.Count; pCounter++)
                    stringBuilder.AppendFormat(",{0}", paramCounter++);
                stringBuilder.AppendLine(";");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Numbers parameters from 1 in group order and returns one past the last as maxParamIndex,
        /// so an empty list gives 1.
        /// </summary>
        private string CreateParameterSection(List<EDSParameterGroup> groupList, out int maxParamIndex)
        {
            StringBuilder stringBuilder = new StringBuilder();

            int parameterIndex = 1;
            foreach (EDSParameterGroup group in groupList)
            {
                foreach (EDSDriveParameter parameter in group.Parameters)
                {
                    string txt = DeviceNetParameter.Export(parameter, group.GroupIndex, parameterIndex);
                    stringBuilder.Append(txt);
                    parameterIndex++;
                }
            }

            maxParamIndex = parameterIndex;

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns true only when the directory part exists and a file name is present. Any
        /// exception from the path methods gives false.
        /// </summary>
        private bool IsFileNameCorrect(string path)
        {
            if (string.IsNullOrEmpty(path))   return false;

            try
            {
                string directory = fileSystem.Path.GetDirectoryName(path);
                string fileName = fileSystem.Path.GetFileName(path);
                return fileSystem.Directory.Exists(directory) && !string.IsNullOrEmpty(fileName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only the file name part is changed; the directory is kept and recombined with it.
        /// </summary>
        private string PrepareFileToSave(string path, Func<string, string> fileNameModifier)
        {
            string directory = fileSystem.Path.GetDirectoryName(path);
            string fileName = fileSystem.Path.GetFileName(path);

            fileName = fileNameModifier?.Invoke(fileName);

            path = fileSystem.Path.Combine(directory, fileName);
            return path;
        }

        private StringBuilder ReadDravevioFena11()
        {
            string template = TemplateFileReader.ReadTemplateFile("EthernetIPHeader_DRAVEVIO_FENA11.txt");

            StringBuilder sb = new StringBuilder(edsHeaderData.FillHeaderData(template));
            UpdateParameters(sb, FixedParameterCountDRAVEVIO);
            UpdateProductType(sb, DravevioProductTypeId, DravevioProductTypeId);
            return sb;
        }

        private StringBuilder ReadDravevioFena21()
        {
            string template = TemplateFileReader.ReadTemplateFile("EthernetIPHeader_DRAVEVIO_FENA21.txt");
            
            StringBuilder sb = new StringBuilder(edsHeaderData.FillHeaderData(template));
            UpdateParameters(sb, FixedParameterCountDRAVEVIO);
            UpdateProductType(sb, DravevioProductTypeId, DravevioProductTypeId);
            AddDlrSectionWhenFena21(sb, TemplateFileReader.ReadTemplateFile("EthernetIPHeader_DLR.txt"));
            return sb;
        }

        private StringBuilder ReadOdvaFena11()
        {
            string template = TemplateFileReader.ReadTemplateFile("EthernetIPHeader_ODVA_FENA11.txt");

            StringBuilder sb = new StringBuilder(edsHeaderData.FillHeaderData(template));
            UpdateParameters(sb, FixedParameterCountODVA);
            // ODVA templates use product type 19 for DC drives and 2 for AC drives.
            UpdateProductType(sb, "19", "2");
            return sb;
        }

        private StringBuilder ReadOdvaFena21()
        {
            string template = TemplateFileReader.ReadTemplateFile("EthernetIPHeader_ODVA_FENA21.txt");

            StringBuilder sb = new StringBuilder(edsHeaderData.FillHeaderData(template));
            UpdateParameters(sb, FixedParameterCountODVA);
            UpdateProductType(sb, "19", "2");
            AddDlrSectionWhenFena21(sb, TemplateFileReader.ReadTemplateFile("EthernetIPHeader_DLR.txt"));
            return sb;
        }

        private void SaveFiles(string fileName,
                               StringBuilder sbDravevioFena,
                               StringBuilder sbOdvaFena,
                               StringBuilder sbDravevioFena21,
                               StringBuilder sbOdvaFena21)
        {
            // Each variant derives its own name from the same input path.
            string pathDravevioFena = PrepareDravevioFenaFileToSave(fileName);
            string pathDravevioFena21 = PrepareDravevioFena21FileToSave(fileName);
            string pathOdvaFena = PrepareOdvaFenaFileToSave(fileName);
            string pathOdvaFena21 = PrepareOdvaFena21FileToSave(fileName);

            WriteFile(pathDravevioFena, sbDravevioFena);
            WriteFile(pathOdvaFena, sbOdvaFena);
            WriteFile(pathDravevioFena21, sbDravevioFena21);
            WriteFile(pathOdvaFena21, sbOdvaFena21);
        }

        /// <summary>
        /// An empty builder writes nothing. Otherwise the file is created or overwritten through
        /// System.IO directly, not through the IFileSystem field.
        /// </summary>
        private void WriteFile(string fileName, StringBuilder configFile)
        {
            if (string.IsNullOrEmpty(fileName) && configFile == null || configFile.Length == 0)   return;
                   
            using (var Sw = new System.IO.StreamWriter(fileName))
            {
                Sw.Write(configFile);
            }
        }
    }
}
