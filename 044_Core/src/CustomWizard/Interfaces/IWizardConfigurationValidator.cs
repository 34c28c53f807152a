using Core.CustomWizard.Models;

namespace Core.CustomWizard.Interfaces
{
  public interface IWizardConfigurationValidator
  {
    /// <summary>
    ///   Corrects known issues on the wizard configuration.
    /// </summary>
    void Fix(WizardConfiguration configuration);

    /// <summary>
    /// Fix can be run before IsValid to correct known issues first.
    /// </summary>
    bool IsValid(WizardConfiguration configuration);
  }
}
