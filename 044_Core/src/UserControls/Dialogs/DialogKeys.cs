namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Translation keys of the parameter naming window.
    /// </summary>
    internal static class Localization
    {
        public const string ReportParameterNameQuestion = "ReportParameterNameQuestion";
        public const string ReportParameterNameOk = "ReportParameterNameOk";
        public const string ParameterNameOk = "ParameterNameOk";
    }

    /// <summary>
    /// Translation keys that follow a dialog's namespace.
    /// </summary>
    internal static class TranslationKeys
    {
        public const string FileDialogPdtFilter = ".FileDialogPdtFilter";
    }
}
