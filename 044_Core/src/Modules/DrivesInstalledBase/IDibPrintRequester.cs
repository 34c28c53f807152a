/*
 * Sends a print request built from a wizard configuration, a drive structure and the stored wizard
 * values.
 */
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.Modules.DrivesInstalledBase.Models;

namespace Core.Modules.DrivesInstalledBase
{
  public interface IDibPrintRequester
  {
    void SendPrintRequest(WizardConfiguration configuration,
        DIBDriveStructure driveStructure,
        IWizardComponentValueProvider provider);
  }
}
