using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge
{
    /// <summary>
    /// Builds and parses the ids under which configuration package translations are kept.
    /// </summary>
    public interface ITranslationIdProvider
    {
        string FetchGlobalTranslationId(ITranslationEntry translation);

        string FetchTranslationId(ITranslationEntry translation);

        bool TryParseTranslationId(string translationId, ref string step, ref string component, ref string property);
    }
}
