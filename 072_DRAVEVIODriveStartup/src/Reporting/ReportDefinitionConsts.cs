using System;

namespace DRAVEVIO.DriveStartup.Reporting
{
    /// <summary>
    /// Fixed names for reading report definitions and templates. The values are compared with names
    /// in the definition files, so changing a string breaks matching for any file that uses the old
    /// name.
    /// </summary>
    public class ReportDefinitionConsts
    {
        /// <summary>
        /// Contains the attributes for Startup/Reporting/ReportDefinition
        /// </summary>
        public class Attributes
        {
            /// <summary>
            /// The data binding attribute
            /// </summary>
            public const string DataBinding = "dataBinding";
            /// <summary>
            /// The document template attribute
            /// </summary>
            public const string DocumentTemplate = "documentTemplate";
            /// <summary>
            /// The format attribute.
            /// </summary>
            public const string Format = "format";
            /// <summary>
            /// The identifier attribute
            /// </summary>
            public const string Id = "id";
            /// <summary>
            /// The name attribute
            /// </summary>
            public const string Name = "name";
            /// <summary>
            /// The path attribute
            /// </summary>
            public const string Path = "path";
            /// <summary>
            /// The type attribute
            /// </summary>
            public const string Type = "type";
        }

        /// <summary>
        /// Contains the keywords for Startup/Reporting/ReportTemplates elements
        /// </summary>
        public class Keywords
        {
            /// <summary>
            /// The after content keyword
            /// </summary>
            public const string AfterContent = "AfterContent";
            /// <summary>
            /// The before content keyword
            /// </summary>
            public const string BeforeContent = "BeforeContent";
            /// <summary>
            /// The component keyword
            /// </summary>
            public const string Component = "Component";
            /// <summary>
            /// The custom step keyword
            /// </summary>
            public const string CustomStep = "CustomStep";
            /// <summary>
            /// The dynamic content
            /// </summary>
            public const string DynamicContent = "DynamicContent";
            /// <summary>
            /// The exclude keyword
            /// </summary>
            public const string Exclude = "Exclude";
            /// <summary>
            /// The first page footer
            /// </summary>
            public const string FirstPageFooter = "FirstPageFooter";
            /// <summary>
            /// The left footer keyword
            /// </summary>
            public const string LeftFooter = "LeftFooter";
            /// <summary>
            /// The report definition
            /// </summary>
            public const string ReportDefinition = "ReportDefinition";
            /// <summary>
            /// The report template
            /// </summary>
            public const string ReportTemplate = "ReportTemplate";
            /// <summary>
            /// The report template files
            /// </summary>
            public const string ReportTemplateFiles = "ReportTemplateFiles";
            /// <summary>
            /// The report templates
            /// </summary>
            public const string ReportTemplates = "ReportTemplates";
            /// <summary>
            /// The right footer keyword
            /// </summary>
            public const string RightFooter = "RightFooter";
            /// <summary>
            /// The static content
            /// </summary>
            public const string StaticContent = "StaticContent";
            /// <summary>
            /// The step keyword
            /// </summary>
            public const string Step = "Step";
            /// <summary>
            /// The title page keyword
            /// </summary>
            public const string TitlePage = "TitlePage";
        }
    }
}
