/*
 * Declares immediate and lazy configuration of a wizard component with loosely typed arguments,
 * plus refreshing its translations and adding English ones.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Api;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IWizardComponentConfigurator
    {
        void Configure(IWizardComponent component, params object[] args);

        void ConfigureLazy(IWizardComponent component, params object[] args);

        void UpdateTranslations(IWizardComponent component);

        void AddEnglishTranslations(IWizardComponent component);
    }
}
