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

        // Element names and paths of a plot's data items and start/stop conditions.
        internal static class EElements
        {
            public const string DataItems = Configurators.XmlConsts.DataItemList;
            public const string DataItem = Configurators.XmlConsts.DataItem;
            public const string DataItemOnDemandConfig = Configurators.XmlConsts.DataItemDataPath;
            public const string StartConditionsElm = "ns:StartConditions/ns:Condition";
            public const string StopConditionsElm = "ns:StopConditions/ns:Condition";
        }

        internal static class PlotSerializationConstants
        {
            // File name of a step's plot.
            public const string RooPlotExtension = "Root";
        }
    }
}
