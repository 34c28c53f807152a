// Stands in for ParserLib, the library of parsers that read older drive parameter files (one parser per drive
// type, found through ParserFactory) and the ACS550 negative-index rules. The parsers and their file formats are
// not in the tree: no file is recognised here, so the converter reports that the file's version was not found.
using Core.Lib.BaseClass;
using Core.Modules.ParameterBrowser.Import;

namespace ParserLib
{
    public class Parser
    {
        public string SoftwareVersion { get; protected set; } = string.Empty;
        public string ProductVersion { get; protected set; } = string.Empty;
        public DriveStudioFileData DriveData { get; protected set; }
        public bool IsFromDriveComposer { get; protected set; }

        /// <summary>True when the file is of this parser's drive type and its versions and parameters were read.</summary>
        public virtual bool HasFoundInformation(string fileName) => false;
    }

    public static class ParserFactory
    {
        /// <summary>The highest drive type index; Get serves 0 up to this one.</summary>
        public static int SupportedDriveTypesCount => 0;

        public static Parser Get(int driveType) => new Parser();
    }

    public static class DwpACS550Parser
    {
        public static object ACS550_UpdateSourceParamIndexforNegativeIndex(string driveName, DriveParameter source, object ruleResult) => ruleResult;

        public static object ACS550_ResetNegativeIndexParam(DriveParameter source, object ruleResult) => ruleResult;
    }
}
