/*
 * Declares immediate and lazy configuration of a translation entry, with loosely typed extra
 * arguments.
 */
using DRAVEVIO.WizardEngine.Api;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface ITranslationEntryConfigurator
    {
        void Configure(ITranslationEntry component, params object[] args);

        void ConfigureLazy(ITranslationEntry component, params object[] args);
    }
}
