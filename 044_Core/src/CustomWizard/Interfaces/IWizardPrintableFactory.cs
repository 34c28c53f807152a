/*
 * Combines a wizard configuration, printing parameters and the stored wizard values into one
 * IPrintable.
 */
using Core.CustomWizard.Models;
using Core.Lib.Interface;

namespace Core.CustomWizard.Interfaces
{
  /// <summary>
  ///   Prepares printable wizard.
  /// </summary>
  public interface IWizardPrintableFactory
  {
    IPrintable Create(WizardConfiguration configuration, PrintingParameters parameters,
        IWizardComponentValueProvider provider);
  }
}
