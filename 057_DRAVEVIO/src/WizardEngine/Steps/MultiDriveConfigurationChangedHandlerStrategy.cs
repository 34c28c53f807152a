/*
 * Logs an informational message on a visible, applied step that is not displayed when another
 * owner changes an item that one of the step's write-mode components binds to.
 */
using System.Linq;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Steps
{
  public class MultiDriveConfigurationChangedHandlerStrategy : IConfigurationChangedHandlerStrategy
  {
    public void Apply(ConfigurationChangedEventArgs e, IWizardStep step)
    {
      if (!step.IsDisplayed && step.Visible &&
        step.State == WizardStepState.Applied &&
        step.ConfigurableComponents.Any(c => c.Mode == ControlMode.Write && c.DataBinding == e.Item.Name) &&
        e.Item.Owner != step)
      {
        // The template gets the item name as argument 0 and the step's display name as argument 1.
        var message = string.Format(Translator.Translate("DriveConfigurationChanged"), e.Item.Name, step.TranslatedDisplayName);
        step.MessageLogger.AddInformation(message);
      }
    }
  }
}
