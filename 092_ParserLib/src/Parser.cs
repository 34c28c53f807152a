using Core.Modules.ParameterBrowser.Import;

namespace ParserLib
{
    /// <summary>
    /// Reads the parameter file of one older drive type: what it found (versions, parameters) stays on the parser
    /// after <see cref="HasFoundInformation"/> returned true.
    /// </summary>
    public abstract class Parser
    {
        /// <summary>The drive's software version that the file names.</summary>
        public string SoftwareVersion { get; protected set; } = string.Empty;

        /// <summary>The drive's product (family) that the file names, at least as long as the drive type's name,
        /// which it starts with (the converter matches its first six characters).</summary>
        public string ProductVersion { get; protected set; } = string.Empty;

        /// <summary>The parameter groups read, each parameter with group, index, name, value, type and value names.</summary>
        public DriveStudioFileData DriveData { get; protected set; }

        /// <summary>True when the file was written by this suite rather than by the drive's own tool.</summary>
        public bool IsFromDriveComposer { get; protected set; }

        /// <summary>True when the file is of this parser's drive type and its versions and parameters were read;
        /// any other file, or one that cannot be read, gives false (never an exception).</summary>
        public abstract bool HasFoundInformation(string fileName);
    }

    /// <summary>The parsers, one per drive type; the converter tries each in turn.</summary>
    public static class ParserFactory
    {
        /// <summary>The highest drive type index; Get serves 0 up to this one.</summary>
        public static int SupportedDriveTypesCount => 1;

        public static Parser Get(int driveType)
        {
            switch (driveType)
            {
                case 0:
                    return new DwpParser(DwpParser.ACS800);
                case 1:
                    return new DwpACS550Parser();
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(driveType), driveType, "No parser for this drive type.");
            }
        }
    }
}
