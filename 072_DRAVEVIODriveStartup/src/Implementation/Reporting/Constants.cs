/*
 * Collects the fixed strings the Word report formatter uses: path separators, and regular
 * expressions that turn file links under the report folder into relative ones. It also holds the
 * Open XML attribute and relationship names used to find hyperlinks and drawings, and the progress
 * and error messages it reports.
 */
namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{
    /// <summary>
    /// Texts, patterns and Open XML names the advanced Word formatter works with.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// A backslash; PathSeparatorReplacement gives the forward slash that stands for it.
        /// </summary>
        public const string PathSeparator = @"\";
        public const string PathSeparatorReplacement = "/";
        public const string AltPathSeparator = "/";
        public const string UriPathSeparator = "/";
        /// <summary>Either separator, as a regular expression.</summary>
        public const string UriPathSeparatorReplacement = @"[\\/]";
        public const string RelativePathGroupName = "relativePath";
        /// <summary>file:///folder/relative-path; {0} is the report folder.</summary>
        public const string AbsoluteFileRegxPattern = "^file:///{0}/?(?<relativePath>.*)$";
        /// <summary>file://folder/relative-path; {0} is the report folder.</summary>
        public const string NonSlashAbsoluteFileRegxPattern = "^file://{0}/?(?<relativePath>.*)$";
        /// <summary>The ids the formatters give the hyperlinks they add (an underscore, then the path).</summary>
        public const string HyperlinkRegxPattern = "^_";
        public const string HyperlinkAttribute = "Id";
        public const string TargetAttribute = "Target";
        public const string TypeAttribute = "Type";
        /// <summary>
        /// Relationship type that marks a hyperlink relationship among a document part's
        /// relationships.
        /// </summary>
        public const string RelationshipHyperlink = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";
        public const string imageString = "drawing";

        /// <summary>
        /// Progress and error texts of report generation and link conversion;
        /// LockedReportErrorFormat takes the report file name as {0}.
        /// </summary>
        public const string GenerateWordReport = "Generating the Word report.";
        public const string GenerateWordReportComplete = "The Word report is generated.";
        public const string GenerateWordReportError = "The Word report could not be generated.";
        public const string GenerateReportTerminatedMessage = "Report generation was terminated.";
        public const string ConvertingToRelativePathMessage = "Converting the report's file links to relative paths.";
        public const string ConvertingToRelativePathSuccessMessage = "The report's file links are relative.";
        public const string ConvertToRelativeError = "The report's file links could not be made relative.";
        public const string FailedToOpenTheResultantReport = "The generated report could not be opened.";
        public const string WaitingForLockedReportMessage = "Waiting for the report file to be released.";
        public const string convertToRelativeLockedReportMessage = "The report file stays locked.";
        public const string LockedReportErrorFormat = "The report file {0} is locked.";
    }
}
