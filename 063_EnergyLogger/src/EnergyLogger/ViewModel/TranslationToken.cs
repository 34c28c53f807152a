namespace EnergyLogger.EndCaseViewModel.ParameterDescProvider
{
    /// <summary>Texts of the energy logger's printed page (its progress text is looked up for translation).</summary>
    internal static class TranslationToken
    {
        public const string Resources_PrepareForPrinting = "Resources_PrepareForPrinting";
        public const string Resources_NotDefined = "Not defined";
        public const string Resources_UserVersion = "Version ";
        public const string EndCaseEditorController_CaseSummary = "Energy logger";
    }
}
