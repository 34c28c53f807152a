/*
 * Gives each element and attribute name of a report definition file one spelling, in the case the
 * file uses: capitalized names such as TitlePage and lowercase ones such as id and path.
 */
namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{
    /// <summary>
    /// Element and attribute names of a report definition file (see ReportDefinitionConsts).
    /// </summary>
    internal static class ReportElementNames
    {
        public const string TitlePage = "TitlePage";
        public const string FirstPageFooter = "FirstPageFooter";
        public const string LeftFooter = "LeftFooter";
        public const string RightFooter = "RightFooter";
        /// <summary>
        /// Constant and element names differ here, in StaticContentAfter and in TemplateFiles.
        /// Search a definition file for the string values, for example BeforeContent, AfterContent
        /// and ReportTemplateFiles.
        /// </summary>
        public const string StaticContentBefore = "BeforeContent";
        public const string StaticContent = "StaticContent";
        public const string StaticContentAfter = "AfterContent";
        public const string CustomSteps = "CustomSteps";
        public const string CustomStep = "CustomStep";
        public const string DynamicContent = "DynamicContent";
        public const string ExcludeStep = "ExcludeStep";
        public const string ExcludeComponent = "ExcludeComponent";
        public const string ReportTemplates = "ReportTemplates";
        public const string TemplateFiles = "ReportTemplateFiles";
        public const string StepId = "StepId";
        public const string Text = "text";
        public const string Id = "id";
        public const string Path = "path";
        public const string Format = "format";
        public const string Type = "type";
        public const string DocumentTemplate = "documentTemplate";
    }
}
