using DRAVEVIO.DriveStartup.WizardEngine.Api;
using Core.CustomWizard.Models;

namespace DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Interface
{
  /// <summary>Converter of table data binding configuration to Wizard Builder table configuration.</summary>
  public interface IWizardTableConfigurationConverter
  {
    /// <summary>Creates instance of Wizard Builder table configuration from given table component</summary>
    /// <param name="component">Source table component.</param>
    /// <param name="converter">Converter from C1 data-binding to native Wizard Builder format.</param>
    /// <returns>Configured Wizard Builder table configuration instance or <code>null</code> if table configuration creating failed.</returns>
    WizardTableConfiguration Create(IWizardComponent component, ICustomWizardDataBindingConverter converter);
  }
}
