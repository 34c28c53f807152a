/*
 * Holds the print wizard's texts as constants, so each use is compiled into the calling code and
 * no lookup by culture takes place.
 */
namespace SafetySetting2.Properties
{
    // The print wizard's texts in their plainest working form.
    internal static class Resources
    {
        /// <summary>
        /// A file dialog filter: the display text and the file pattern are separated by '|'.
        /// </summary>
        public const string SafePrint_TemplateFileExtensions = "Template files (*.xml)|*.xml";
        public const string SafePrint_WizardSelectDialog_DialogTitle = "Print safety settings";
        public const string SafePrint_WizardSelectDialog_OfflineSelect_Header = "Select the offline file";
        public const string SafePrint_WizardSelectDialog_OfflineSelect_Footer = "The settings are read from this file.";
        public const string SafePrint_WizardSelectDialog_TemplateSelect_Header = "Select the template";
        public const string SafePrint_WizardSelectDialog_TemplateSelect_Footer = "The report is laid out after this template.";
        public const string UsageAnalytics_PrintTemplateTextName = "PrintTemplate";
    }
}
