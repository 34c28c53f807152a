/*
 * Adds an information message when a configuration item changes while a step is visible and active
 * but not displayed. The message is only added if one of the step's read-mode components is bound
 * to that item. Changes owned by the step itself produce no message.
 */
using System.Linq;

using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Api;

using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.WizardEngine.Steps
{
    public class SingleDriveConfigurationChangedHandlerStrategy : IConfigurationChangedHandlerStrategy
    {
      
        public void Apply(ConfigurationChangedEventArgs e, IWizardStep step)
        {
            if (!step.IsDisplayed)
            {
                if (step.Visible)
                {
                    if (step.State == WizardStepState.Active)
                    {
                        // Matching casts each DataBinding and the item name to string, and string
                        // == compares their contents, not references.
                        if (step.ConfigurableComponents.Any(c => c.Mode == ControlMode.Read && (string)c.DataBinding == (string)e.Item.Name))
                        {
                            if (e.Item.Owner != step)
                            {
                                // The translated NO_REFRESH text is used as a format string:
                                // argument 0 is the item name and argument 1 is the step's
                                // translated display name.
                                string message = string.Format(Translator.Translate(Translation.NO_REFRESH), e.Item.Name, step.TranslatedDisplayName);
                                // log user-friendly information
                                step.MessageLogger.AddInformation(message);
                            }
                        }
                    }
                }
            }
        }
    }
}
