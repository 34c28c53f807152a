/*
 * Searches a wizard configuration for a component by its control type and caption.
 */
using Core.CustomWizard.Models;

namespace Core.CustomWizard.Providers
{
  public interface IWizardConfigurationTraverser
  {
    WizardComponentConfiguration FindComponent(WizardConfiguration configuration,
        WizardControlTypes expectedType, string expectedCaption);
  }
}
