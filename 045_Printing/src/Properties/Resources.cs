namespace Printing.Properties
{
    /// <summary>
    /// The module's texts (the translation keys its menu entries and dialogs look up), automation ids of its menu
    /// entries, and the ids of its dialogs.
    /// </summary>
    internal static class Resources
    {
        public const string printMenuPointText = "$Core.MenuBar.Edit.Print";
        public const string printPreviewMenuPointText = "$Core.MenuBar.Edit.PrintPreview";
        public const string MB_Edit = "MB_Edit";
        public const string MB_EditPreview = "MB_EditPreview";
        public const string PrintTitle = "$Printing.PrintTitle";
        public const string PrintPreviewTitle = "$Printing.PrintPreviewTitle";
        public const string PrintReportNotVisible = "$Printing.PrintReportNotVisible";
        public const string PrintModuleCouldNotBeChosen = "$Printing.PrintModuleCouldNotBeChosen";
        public const string PrintMoudleCantBeDetermined = "$Printing.PrintModuleCantBeDetermined";
        public const string ReportNotVisibleId = "a0ad8e5b-622a-4381-aa0b-6d56c6f7c5f6";
        public const string ModuleCouldNotBeChosenId = "10df5ac6-6b45-4131-a081-5d6c07f95296";
        public const string CantBeDeterminedId = "15442033-da7c-4f68-97e3-d117bc8aacc0";
    }
}
