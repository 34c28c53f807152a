namespace DRAVEVIO.DriveStartup.Components
{
    // Report element names the components name through constants; the other components write them as text.

    internal static class WizardReportConstants
    {
        public const string Line = "Line";
        public const string Paragraph = "Paragraph";
    }

    internal static class Constants
    {
        internal static class ReportingXmlConstants
        {
            public const string ImageElement = "Image";
            public const string ParagraphElement = "Paragraph";
        }
    }
}
