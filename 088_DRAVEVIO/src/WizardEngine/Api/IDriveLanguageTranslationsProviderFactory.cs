/*
 * Contract that yields the translations provider for a given package version string.
 */
namespace DRAVEVIO.WizardEngine.Api
{
    public interface IDriveLanguageTranslationsProviderFactory
    {
        IDriveLanguageTranslationsProvider Get(string pkgVersion);
    }
}
