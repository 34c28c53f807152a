using System;
using System.Collections.Generic;
using System.IO;
using Core.Lib.BaseClass;
using Core.Modules.ParameterBrowser.Import;

namespace ParserLib
{
    /// <summary>
    /// A drive's parameter file saved by DriveWindow (.dwp), read through Core's DriveWindow reader: the control board
    /// section gives the product family and the system software version, the groups give the parameters. The file
    /// belongs to this parser when its product family starts with the parser's drive type.
    /// </summary>
    public class DwpParser : Parser
    {
        public const string ACS800 = "ACS800";
        public const string ACS550 = "ACS550";

        private readonly string driveType;

        public DwpParser(string driveType)
        {
            this.driveType = driveType;
        }

        public override bool HasFoundInformation(string fileName)
        {
            SoftwareVersion = string.Empty;
            ProductVersion = string.Empty;
            DriveData = null;
            // The DriveWindow reader reads only files that DriveWindow wrote.
            IsFromDriveComposer = false;

            DriveStudioFileData data;
            try
            {
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    return false;
                }

                data = new DriveWindowParameterFileReader().ReadParameterData(File.OpenText(fileName), fileName);
            }
            catch (Exception e)
            {
                // Not a DriveWindow file, or unreadable: another parser may take it.
                Logger.Instance?.Debug("ParserLib: " + fileName + " is no " + driveType + " DriveWindow file: " + e.Message);
                return false;
            }

            DriveProperties properties = data.DriveProperties;
            string family = properties?.ProductFamily?.Trim();
            string software = properties?.SystemSoftwareVersion?.Trim();
            if (string.IsNullOrEmpty(family) || string.IsNullOrEmpty(software)
                || !family.StartsWith(driveType, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The reader keeps a selection parameter's names in its ParameterList (numbered by position); the
            // converter reads them as value names.
            foreach (var group in data.ParameterGroupList)
            {
                foreach (var item in group.ParameterList)
                {
                    if (item?.Parameter is DriveParameter parameter && (parameter.ValueNames == null || parameter.ValueNames.Count == 0)
                        && parameter.ParameterList != null && parameter.ParameterList.Count > 0)
                    {
                        parameter.ValueNames = new List<ValueListItem>(parameter.ParameterList.Values);
                    }
                }
            }

            ProductVersion = family;
            SoftwareVersion = software;
            DriveData = data;
            return true;
        }
    }
}
