/*
 * Declares how a given step handles a configuration change event.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IConfigurationChangedHandlerStrategy
    {
        void Apply(ConfigurationChangedEventArgs e, IWizardStep step);
    }
}
