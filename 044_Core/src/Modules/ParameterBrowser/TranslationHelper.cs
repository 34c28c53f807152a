namespace Core.Utils
{
    /// <summary>The shown texts of the pointer kinds that name no parameter.</summary>
    public static class TranslationHelper
    {
        /// <summary>Text of a pointer into the application program.</summary>
        public static string ApplicationPtr() => InstanceContainer.Localization?.GetTranslation("ApplicationPointer") ?? "Application";

        /// <summary>Text of a pointer into the adaptive program.</summary>
        public static string AdaptivePtr() => InstanceContainer.Localization?.GetTranslation("AdaptivePointer") ?? "Adaptive program";
    }
}
