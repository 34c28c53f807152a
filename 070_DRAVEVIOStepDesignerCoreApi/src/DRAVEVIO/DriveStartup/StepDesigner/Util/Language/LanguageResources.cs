using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.StepDesigner.Util.Language
{
    /// <summary>
    /// The step designer's texts, looked up by key through the start-up translator.
    /// </summary>
    public static class LanguageResources
    {
        /// <summary>Format of a component's description: {0} display name, {1} identifier.</summary>
        public static string LOCALIZED_WIZARDSTEPCOMPONENTDESCRIPTOR => Translator.Translate("LOCALIZED_WIZARDSTEPCOMPONENTDESCRIPTOR");
    }
}
