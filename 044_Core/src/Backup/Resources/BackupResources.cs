/*
 * Constant texts for writing parameters as tab-separated lines, for the backup's error messages
 * and for its binary file name.
 */
namespace Core.Backup.Resources
{
    /// <summary>
    /// Texts of the tab-separated parameter export: its heading cells and its log messages.
    /// </summary>
    internal static class Resource
    {
        /// <summary>
        /// Every heading cell but Unit ends in a tab, so concatenating them in order gives one
        /// tab-separated heading row. Unit has no tab, so placed last it closes the row without an
        /// empty cell.
        /// </summary>
        public const string DriveName = "Drive name\t";
        public const string DriveType = "Drive type\t";
        public const string SoftwareVersion = "Software version\t";
        public const string GroupNumber = "Group\t";
        public const string GroupName = "Group name\t";
        public const string IndexNumber = "Index\t";
        public const string IndexName = "Name\t";
        public const string Value = "Value\t";
        public const string ValueName = "Value name\t";
        public const string Minimum = "Minimum\t";
        public const string Maximum = "Maximum\t";
        public const string Unit = "Unit";
        public const string Colon = ": ";
        /// <summary>
        /// Ends with a space so the export target can be appended straight after it.
        /// </summary>
        public const string FailedToExportParameters = "Failed to export the parameters to ";
        public const string FailedToExportParametersToStream = "Failed to export the parameters: no stream to write to.";
        public const string ParametersAreNull = "Failed to export the parameters: there are none.";
    }

    internal static class ExecutionResources
    {
        /// <summary>The extension of the binary backup file inside a backup archive.</summary>
        public const string FileExtension_BinaryFile = ".bin";
    }

    internal static class ErrorMessages
    {
        /// <summary>
        /// A composite format string: {0} takes the reason the read failed.
        /// </summary>
        public const string BackupParsingErrorFileMessage = "The backup file could not be read: {0}";
    }
}
