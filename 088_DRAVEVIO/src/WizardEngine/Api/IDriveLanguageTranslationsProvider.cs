/*
 * Contract for looking up translated texts and parameter source items by data binding. A
 * translation is found by binding, translation id and drive language, optionally narrowed by a
 * parameter version string; the ForAllLanguages variants return a sequence across languages
 * instead of a single match, for both translation entries and parameter items.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System.Collections.Generic;

namespace DRAVEVIO.WizardEngine.Api
{
    public interface IDriveLanguageTranslationsProvider
    {
        ITranslationEntry Get(string dataBinding, string translationId, DriveLanguageEnum driveLanguage);
        ITranslationEntry Get(string dataBinding, string translationId, DriveLanguageEnum driveLanguage, string parameterVersion);
        IEnumerable<ITranslationEntry> GetForAllLanguages(string dataBinding, string translationId);

        IParameterSourceItem GetParameterItem(string dataBinding, DriveLanguageEnum driveLanguage);
        IEnumerable<IParameterSourceItem> GetParameterItemForAllLanguages(string dataBinding);
    }
}
